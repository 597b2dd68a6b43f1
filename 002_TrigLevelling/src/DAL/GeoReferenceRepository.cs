/*
 * Reads survey points and point descriptions from a SQLite database through a wrapper built around
 * the given connection. Each list method runs one SELECT against the main table, filters rows by
 * the tabtgaaet flag, and streams the rows as GeoPoint or HsPoint objects. GetPointDescription
 * runs up to three queries for one id, across main, kote joined with typeinfo, and beskrivelse,
 * and merges the results into one PointDescription.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using TrigLevelling.Models;

namespace TrigLevelling.DAL
{
    public class GeoReferenceRepository
    {
        private readonly SQLiteDatabase _database;

        public GeoReferenceRepository(SQLiteConnection connection)
        {
            _database = new SQLiteDatabase(connection) ?? throw new ArgumentNullException(nameof(connection));
        }

        /// <summary>
        /// Because of yield return, the query runs only when enumeration starts, and runs again on
        /// each new enumeration. In SQL, NULL != '' is not true, so rows with a NULL gpsnavn are
        /// dropped along with the empty ones.
        /// </summary>
        public IEnumerable<GeoPoint> GetGpsPoints()
        {
            System.Data.DataTable table = _database.GetDataTable(
                    "SELECT id, hsnavn, gpsnavn, northing, easting FROM main WHERE gpsnavn != '' AND tabtgaaet = 0");

            foreach (System.Data.DataRow row in table.Rows)
            {
                // These are unboxing casts, so easting and northing must come back as doubles. A
                // DBNull or an integer-typed value throws InvalidCastException during enumeration.
                yield return new GeoPoint
                {
                    Id = row["id"].ToString(),
                    Name = row["gpsnavn"].ToString(),
                    Easting = (double) row["easting"],
                    Northing = (double) row["northing"]
                };
            }
        }

        /// <summary>
        /// Works like GetGpsPoints, but filters on gmginavn and uses it as the point name.
        /// </summary>
        public IEnumerable<GeoPoint> GetGmgiPoints()
        {
            System.Data.DataTable table = _database.GetDataTable(
                "SELECT id, hsnavn, gmginavn, northing, easting FROM main WHERE gmginavn != '' AND tabtgaaet = 0");

            foreach (System.Data.DataRow row in table.Rows)
            {
                yield return new GeoPoint
                {
                    Id = row["id"].ToString(),
                    Name = row["gmginavn"].ToString(),
                    Easting = (double) row["easting"],
                    Northing = (double) row["northing"]
                };
            }
        }

        public IEnumerable<HsPoint> GetHsPoints()
        {
            System.Data.DataTable table = _database.GetDataTable(
                "SELECT id, hsnavn, northing, easting, kvalitet FROM main WHERE tabtgaaet = 0");

            foreach (System.Data.DataRow row in table.Rows)
            {
                // Kvalitet is unboxed as long, so the kvalitet column must arrive as a 64-bit
                // integer and never as null.
                yield return new HsPoint
                {
                    Id = row["id"].ToString(),
                    Name = row["hsnavn"].ToString(),
                    Easting = (double) row["easting"],
                    Northing = (double) row["northing"],
                    Kvalitet = (long) row["kvalitet"]
                };
            }
        }

        public IEnumerable<HsPoint> GetHsLostPoints()
        {
            // Picks rows with tabtgaaet = 1 and kvalitet = 1, so every point returned has Kvalitet
            // 1.
            System.Data.DataTable table = _database.GetDataTable(
                "SELECT id, hsnavn, gmginavn, gpsnavn, northing, easting, kvalitet FROM main WHERE tabtgaaet = 1 AND kvalitet = 1");

            foreach (System.Data.DataRow row in table.Rows)
            {
                yield return new HsPoint
                {
                    Id = row["id"].ToString(),
                    Name = row["hsnavn"].ToString(),
                    Easting = (double) row["easting"],
                    Northing = (double) row["northing"],
                    Kvalitet = (long) row["kvalitet"]
                };
            }
        }

        public PointDescription GetPointDescription(long id)
        {
            string namesString = $"SELECT main.hsnavn, main.gpsnavn, main.gmginavn FROM main WHERE main.id = {id}";

            System.Data.DataTable names = _database.GetDataTable(namesString);

            // An id with no row in main returns null, and the other two queries are skipped.
            if (names.Rows.Count == 0)
            {
                return null;
            }

            System.Data.DataRow namesRow = names.Rows[0];

            // When several kote rows match, only the first one is used. When none match, Elevation
            // and ElevationType are null.
            string heightString =
                $"SELECT kote.z, typeinfo.vaerdi FROM typeinfo, kote WHERE kote.type=typeinfo.kode AND kote.id = {id}";
            System.Data.DataTable heights = _database.GetDataTable(heightString);
            
            string descriptionString = $"SELECT bsk FROM beskrivelse WHERE id = {id}";
            // A missing description becomes an empty string rather than null, unlike the elevation
            // fields.
            System.Data.DataTable descriptions = _database.GetDataTable(descriptionString);
            
            return new PointDescription
            {
                HsName = namesRow["hsnavn"].ToString(),
                GpsName = namesRow["gpsnavn"].ToString(),
                GmgiName = namesRow["gmginavn"].ToString(),
                Elevation = heights.Rows.Count > 0 ? heights.Rows[0]["z"].ToString() : null,
                ElevationType = heights.Rows.Count > 0 ? heights.Rows[0]["vaerdi"].ToString() : null,
                Description = descriptions.Rows.Count > 0 ? descriptions.Rows[0]["bsk"].ToString() : string.Empty
            };
        }
    }
}
