/*
 * Reads a throwaway geo-reference database through the repository: each point layer returns only
 * its own points, and a point's description joins its names, its height and height type, and its
 * text where they exist. xUnit makes a new instance for each test, so every test gets a fresh
 * database file, deleted in Dispose.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using TrigLevelling.DAL;
using Xunit;

namespace TrigLevelling.Tests
{
    public class GeoReferenceRepositoryTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps tests from sharing one database file.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "geo_ref_" + Guid.NewGuid() + ".sqlite");
        private readonly SQLiteConnection _connection;
        private readonly GeoReferenceRepository _repository;

        public GeoReferenceRepositoryTests()
        {
            GeoReferenceTestDatabase.Create(_path);
            _connection = new SQLiteConnection("Data Source = " + _path);
            _connection.Open();
            _repository = new GeoReferenceRepository(_connection);
        }

        public void Dispose()
        {
            // The connection is closed first; the database file cannot be deleted while it is held
            // open.
            _connection.Dispose();
            File.Delete(_path);
        }

        [Fact]
        public void EachLayerReadsItsOwnPoints()
        {
            var gps = _repository.GetGpsPoints().Single();
            Assert.Equal(("1", "G1", 500100.25, 6206000.5), (gps.Id, gps.Name, gps.Easting, gps.Northing));

            var gmgi = _repository.GetGmgiPoints().Single();
            Assert.Equal(("2", "GM2", 500200.0, 6206100.0), (gmgi.Id, gmgi.Name, gmgi.Easting, gmgi.Northing));

            // Points 1 and 2 are not marked lost; the lost points 3 and 4 are not among them.
            Assert.Equal(new[] { ("1", "1234567890", 1L), ("2", "HS2", 2L) },
                _repository.GetHsPoints().Select(p => (p.Id, p.Name, p.Kvalitet)));

            // Of the two lost points only point 3, with Kvalitet 1, is returned; point 4, with
            // Kvalitet 2, is left out.
            var lost = _repository.GetHsLostPoints().Single();
            Assert.Equal(("3", "HS3", 500300.0, 6206200.0, 1L), (lost.Id, lost.Name, lost.Easting, lost.Northing, lost.Kvalitet));
        }

        [Fact]
        public void PointDescriptionTakesHeightAndDescriptionWhereTheyExist()
        {
            var described = _repository.GetPointDescription(1);
            // Point 1 gets its height from kote and the height type "DVR90" through typeinfo code
            // 1; its GM/GI name was stored as "". The height is compared in the current culture's
            // format.
            Assert.Equal(("1234567890", "G1", "", 12.345.ToString(), "DVR90", "Bolt i mur"),
                (described.HsName, described.GpsName, described.GmgiName, described.Elevation, described.ElevationType, described.Description));

            var bare = _repository.GetPointDescription(2);
            // Point 2 has no kote row, so its height and height type are null, while its missing
            // description comes back as "".
            Assert.Equal(("HS2", "GM2", null, null, ""),
                (bare.HsName, bare.GmgiName, bare.Elevation, bare.ElevationType, bare.Description));
            Assert.Equal("Punkt: HS2  GM2 Højde: Ikke koteret", bare.GetDisplayText());

            // An id with no row gives null rather than an empty description.
            Assert.Null(_repository.GetPointDescription(99));
        }
    }
}
