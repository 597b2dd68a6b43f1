/*
 * Checks SketchPathResolver.ResolveSketchPath, which turns up to three identifiers into the path
 * of an existing .png in the sketch folder, or null when none exists. Each test creates empty
 * files, since only their existence counts, and deletes them in a finally so later runs start
 * without them.
 */
using System.IO;
using TrigLevelling.Models;
using Xunit;

namespace TrigLevelling.Tests
{
    // The program names the sketch folder C:\TrigLevelling\DB\skitser\; under Mono that is one
    // folder name in the working folder, and Path.Combine joins the files to it the same way here.
    public class SketchPathResolverTests
    {
        private const string _sketchFolder = @"C:\TrigLevelling\DB\skitser\";

        private static string Sketch(string fileName)
        {
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(_sketchFolder);
            var path = Path.Combine(_sketchFolder, fileName);
            File.WriteAllText(path, "");
            return path;
        }

        [Fact]
        public void HsNamesOfTenOrElevenDigitsArePaddedToTwelve()
        {
            // Worked: "9876543210" has ten digits, so two leading zeros make "009876543210".
            var ten = Sketch("009876543210.png");
            // Eleven digits get one leading zero.
            var eleven = Sketch("098765432101.png");
            // A name with a letter is looked up as given.
            var lettered = Sketch("K98765.png");
            try
            {
                Assert.Equal(ten, SketchPathResolver.ResolveSketchPath("9876543210", "", ""));
                Assert.Equal(eleven, SketchPathResolver.ResolveSketchPath("98765432101", "", ""));
                Assert.Equal(lettered, SketchPathResolver.ResolveSketchPath("K98765", "", ""));
                // No file carries this padded name, so the result is null, not a path.
                Assert.Null(SketchPathResolver.ResolveSketchPath("9876543219", "", ""));
            }
            finally
            {
                File.Delete(ten);
                File.Delete(eleven);
                File.Delete(lettered);
            }
        }

        [Fact]
        public void GmgiSketchWinsOverGpsAndGpsOverHs()
        {
            // Same number under three names, one per identifier.
            var hs = Sketch("K98766.png");
            var gps = Sketch("G98766.png");
            var gmgi = Sketch("GM98766.png");
            try
            {
                // The third identifier's file wins when it exists.
                Assert.Equal(gmgi, SketchPathResolver.ResolveSketchPath("K98766", "G98766", "GM98766"));
                // With no file for the third identifier, the second one's file is chosen.
                Assert.Equal(gps, SketchPathResolver.ResolveSketchPath("K98766", "G98766", "GM00000"));
                // With no file for the second and an empty third, the first identifier's file is
                // chosen.
                Assert.Equal(hs, SketchPathResolver.ResolveSketchPath("K98766", "G00000", ""));
            }
            finally
            {
                File.Delete(hs);
                File.Delete(gps);
                File.Delete(gmgi);
            }
        }
    }
}
