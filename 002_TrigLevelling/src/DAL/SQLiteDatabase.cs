/*
 * Runs a SQL text on a connection the caller opened and returns every result row loaded into a new
 * DataTable. The command and reader are disposed after loading, and the connection stays open.
 */
using System.Data;
using System.Data.SQLite;

namespace TrigLevelling.DAL
{
    /// <summary>
    /// Runs queries on a connection that the caller opened and owns.
    /// </summary>
    public class SQLiteDatabase
    {
        private readonly SQLiteConnection _connection;

        public SQLiteDatabase(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public DataTable GetDataTable(string sql)
        {
            var table = new DataTable();
            using (var command = new SQLiteCommand(sql, _connection))
            using (var reader = command.ExecuteReader())
            {
                // Load reads the reader to its end and builds the columns from its schema.
                table.Load(reader);
            }
            return table;
        }
    }
}
