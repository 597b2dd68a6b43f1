using System;
using System.Globalization;

namespace TrigLevelling.Models
{
    /// <summary>
    /// Helper class for building JavaScript commands
    /// </summary>
    public static class JavaScriptBuilder
    {
        // JavaScript function names
        private const string _jsFunctionSetCenter = "setCenter";
        private const string _jsFunctionSetupGpsLayer = "setupGPSLayer";
        private const string _jsFunctionDrawGpsLayer = "drawGPSLayer";
        private const string _jsFunctionClearGpsLayer = "clearGPSLayer";
        private const string _jsFunctionSetupGmgiLayer = "setupGMGILayer";
        private const string _jsFunctionDrawGmgiLayer = "drawGMGILayer";
        /// <summary>
        /// The page function name differs from the Gmgi pattern used by the setup and draw names;
        /// it must match the function the map page defines.
        /// </summary>
        private const string _jsFunctionClearGmgiLayer = "clearGMLayer";
        private const string _jsFunctionSetupHsLayer = "setupHSLayer";
        private const string _jsFunctionDrawHsLayer = "drawHSLayer";
        private const string _jsFunctionClearHsLayer = "clearHSLayer";
        /// <summary>
        /// Setup and draw for the lost layer use these exact names; changing either breaks the call
        /// on the map page.
        /// </summary>
        private const string _jsFunctionSetupHsLostLayer = "setupHSLayerTabte";
        private const string _jsFunctionDrawHsLostLayer = "drawHsLayerTabte";
        private const string _jsFunctionClearHsLostLayer = "clearLostLayer";
        private const string _jsFunctionZoomIn = "zoomIn";
        private const string _jsFunctionZoomOut = "zoomOut";
        
        /// <summary>
        /// Build JavaScript command to set map center
        /// </summary>
        public static string SetCenterCommand(double longitude, double latitude)
        {
            // Invariant culture keeps the decimal point a dot, so a comma-decimal locale cannot
            // split one number into two JavaScript arguments.
            return $"{_jsFunctionSetCenter}({FormatCoordinate(longitude)},{FormatCoordinate(latitude)});";
        }
        
        /// <summary>
        /// Build JavaScript command to setup GPS layer point
        /// </summary>
        public static string SetupGpsLayerCommand(double easting, double northing, string name, string id)
        {
            string wkt = FormatWktPoint(easting, northing);
            // Name and id are escaped and wrapped in single quotes; the WKT string already carries
            // its own quotes from FormatWktPoint.
            return $"{_jsFunctionSetupGpsLayer}({wkt},'{EscapeJsString(name)}', '{EscapeJsString(id)}');";
        }

        /// <summary>
        /// Build JavaScript command to setup GMGI layer point
        /// </summary>
        public static string SetupGmgiLayerCommand(double easting, double northing, string name, string id)
        {
            string wkt = FormatWktPoint(easting, northing);
            return $"{_jsFunctionSetupGmgiLayer}({wkt},'{EscapeJsString(name)}', '{EscapeJsString(id)}');";
        }
        
        /// <summary>
        /// Build JavaScript command to setup HS layer point
        /// </summary>
        public static string SetupHsLayerCommand(double easting, double northing, string name, string id, long kvalitet)
        {
            string wkt = FormatWktPoint(easting, northing);
            // The quality value is emitted as a bare number, so the JavaScript side receives it
            // unquoted.
            return $"{_jsFunctionSetupHsLayer}({wkt},'{EscapeJsString(name)}', '{EscapeJsString(id)}', {kvalitet});";
        }
        
        /// <summary>
        /// Build JavaScript command to setup lost HS layer point
        /// </summary>
        public static string SetupHsLostLayerCommand(double easting, double northing, string name, string id)
        {
            string wkt = FormatWktPoint(easting, northing);
            return $"{_jsFunctionSetupHsLostLayer}({wkt},'{EscapeJsString(name)}', '{EscapeJsString(id)}');";
        }
        
        /// <summary>
        /// Build JavaScript command to draw GPS layer
        /// </summary>
        public static string DrawGpsLayerCommand()
        {
            return $"{_jsFunctionDrawGpsLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to draw GMGI layer
        /// </summary>
        public static string DrawGmgiLayerCommand()
        {
            return $"{_jsFunctionDrawGmgiLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to draw HS layer
        /// </summary>
        public static string DrawHsLayerCommand()
        {
            return $"{_jsFunctionDrawHsLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to draw lost HS layer
        /// </summary>
        public static string DrawHsLostLayerCommand()
        {
            return $"{_jsFunctionDrawHsLostLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to clear GPS layer
        /// </summary>
        public static string ClearGpsLayerCommand()
        {
            return $"{_jsFunctionClearGpsLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to clear GMGI layer
        /// </summary>
        public static string ClearGmgiLayerCommand()
        {
            return $"{_jsFunctionClearGmgiLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to clear HS layer
        /// </summary>
        public static string ClearHsLayerCommand()
        {
            return $"{_jsFunctionClearHsLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to clear lost HS layer
        /// </summary>
        public static string ClearHsLostLayerCommand()
        {
            return $"{_jsFunctionClearHsLostLayer}();";
        }
        
        /// <summary>
        /// Build JavaScript command to zoom in
        /// </summary>
        public static string ZoomInCommand()
        {
            return $"{_jsFunctionZoomIn}();";
        }
        
        /// <summary>
        /// Build JavaScript command to zoom out
        /// </summary>
        public static string ZoomOutCommand()
        {
            return $"{_jsFunctionZoomOut}();";
        }
        
        /// <summary>
        /// Format coordinate for JavaScript with six decimals
        /// </summary>
        private static string FormatCoordinate(double coordinate)
        {
            // Always six decimals with a dot, for example 12.5 becomes "12.500000".
            return coordinate.ToString("0.000000", CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Format WKT point with proper decimal separator
        /// </summary>
        private static string FormatWktPoint(double easting, double northing)
        {
            // Default interpolation uses the current culture, so a comma-decimal locale yields
            // "POINT(512345,67 6123456,89)"; the replace below turns the commas into dots.
            string wkt = $"'POINT({easting} {northing})'";
            // Only decimal commas can appear here, since the text between the parentheses holds
            // two numbers and a space.
            return wkt.Replace(",", ".");
        }
        
        /// <summary>
        /// Escape backslashes and single quotes in JavaScript strings
        /// </summary>
        private static string EscapeJsString(string value)
        {
            // Backslashes are doubled before quotes are escaped; reversing the order would double
            // the backslash added in front of each quote. Null becomes an empty string.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'") ?? "";
        }
    }
}
