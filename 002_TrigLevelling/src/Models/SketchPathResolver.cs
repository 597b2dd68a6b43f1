using System.IO;

namespace TrigLevelling.Models
{
    /// <summary>
    /// Resolves paths to sketch image files based on point names
    /// </summary>
    public static class SketchPathResolver
    {
        private const string _sketchBasePath = @"C:\TrigLevelling\DB\skitser\";
        
        /// <summary>
        /// Resolve the sketch path for a given point based on its names
        /// </summary>
        /// <param name="hsName">HS (elevation) point name</param>
        /// <param name="gpsName">GPS point name</param>
        /// <param name="gmgiName">GMGI (local grid) point name</param>
        /// <returns>Path to sketch image, or null if no sketch exists</returns>
        public static string ResolveSketchPath(string hsName, string gpsName, string gmgiName)
        {
            string sketchPath = null;
            
            // Priority: HS first, then GPS, then GMGI (last one found wins)
            if (!string.IsNullOrEmpty(hsName))
            {
                string hsSketchPath = GetHsSketchPath(hsName);
                if (!string.IsNullOrEmpty(hsSketchPath))
                {
                    sketchPath = hsSketchPath;
                }
            }
            
            if (!string.IsNullOrEmpty(gpsName))
            {
                string gpsSketchPath = Path.Combine(_sketchBasePath, gpsName + ".png");
                if (File.Exists(gpsSketchPath))
                {
                    sketchPath = gpsSketchPath;
                }
            }
            
            if (!string.IsNullOrEmpty(gmgiName))
            {
                string gmgiSketchPath = Path.Combine(_sketchBasePath, gmgiName + ".png");
                if (File.Exists(gmgiSketchPath))
                {
                    sketchPath = gmgiSketchPath;
                }
            }
            
            return sketchPath;
        }
        
        /// <summary>
        /// Get the sketch path for an HS point, handling numeric name formatting
        /// </summary>
        private static string GetHsSketchPath(string hsName)
        {
            string hsSketchPath = Path.Combine(_sketchBasePath, hsName + ".png");
            
            // If name starts with a number, pad it with leading zeros to 12 characters
            if (!char.IsLetter(hsName[0]))
            {
                switch (hsName.Length)
                {
                    // Names of 10 or 11 characters are left-padded to 12, for example "1234567890"
                    // looks up "001234567890.png".
                    case 10:
                        hsSketchPath = Path.Combine(_sketchBasePath, "00" + hsName + ".png");
                        break;
                    case 11:
                        hsSketchPath = Path.Combine(_sketchBasePath, "0" + hsName + ".png");
                        break;
                    default:
                        hsSketchPath = Path.Combine(_sketchBasePath, hsName + ".png");
                        break;
                }
            }
            
            // Returns null when the file is missing, so the caller keeps its previous result.
            return File.Exists(hsSketchPath) ? hsSketchPath : null;
        }
    }
}
