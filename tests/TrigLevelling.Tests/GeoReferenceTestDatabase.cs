/*
 * Builds a throwaway SQLite file from the shipped schema script and fills it with four points, one
 * height type, one height and one description, all through positional parameters.
 * GeoReferenceRepositoryTests reads this data back.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace TrigLevelling.Tests
{
    /// <summary>
    /// A small geo-reference database made from the schema the program ships (geo_ref.sql).
    /// Point 1: HS and GPS; 2: HS and GM/GI; 3: lost, quality 1; 4: lost, quality 2. Only point 1
    /// has a height and a description.
    /// </summary>
    internal static class GeoReferenceTestDatabase
    {
        public static void Create(string path)
        {
            // Removes any old file, so the schema script always runs on an empty database.
            File.Delete(path);
            using (var connection = new SQLiteConnection("Data Source = " + path))
            {
                connection.Open();
                // The schema script is read from the output folder, so it does not depend on the
                // working folder.
                Execute(connection, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "geo_ref.sql")));
                // The ? marks are filled in the order the values are passed to Execute.
                const string insertPoint = "INSERT INTO main (id, hsnavn, gpsnavn, gmginavn, northing, easting, kvalitet, tabtgaaet) VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
                Execute(connection, insertPoint, 1, "1234567890", "G1", "", 6206000.5, 500100.25, 1, 0);
                Execute(connection, insertPoint, 2, "HS2", "", "GM2", 6206100.0, 500200.0, 2, 0);
                Execute(connection, insertPoint, 3, "HS3", "G3", "GM3", 6206200.0, 500300.0, 1, 1);
                // The last two values are kvalitet and tabtgaaet; points 3 and 4 have tabtgaaet 1.
                Execute(connection, insertPoint, 4, "HS4", "", "", 6206300.0, 500400.0, 2, 1);
                Execute(connection, "INSERT INTO typeinfo (kode, vaerdi) VALUES (?, ?)", 1, "DVR90");
                // Type 1 points to the typeinfo row with kode 1 inserted above.
                Execute(connection, "INSERT INTO kote (id, z, type) VALUES (?, ?, ?)", 1, 12.345, 1);
                Execute(connection, "INSERT INTO beskrivelse (id, bsk) VALUES (?, ?)", 1, "Bolt i mur");
            }
        }

        private static void Execute(SQLiteConnection connection, string sql, params object[] values)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                foreach (var value in values)
                {
                    // Unnamed parameters bind to the ? marks by position, so they are added in the
                    // order given.
                    command.Parameters.Add(new SQLiteParameter { Value = value });
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
