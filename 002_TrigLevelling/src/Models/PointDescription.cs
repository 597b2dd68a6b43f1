/*
 * Holds a point's names, elevation and description, and builds a single display line from them.
 */
namespace TrigLevelling.Models
{
    public class PointDescription
    {
        public string HsName { get; set; }
        public string GpsName { get; set; }
        public string GmgiName { get; set; }
        public string Elevation { get; set; }
        public string ElevationType { get; set; }
        public string Description { get; set; }
        
        public string GetDisplayText()
        {
            string text = "Punkt: " + HsName + " " + GpsName + " " + GmgiName;
            // A null or empty elevation produces "Ikke koteret" instead of a value; null names are
            // joined in as empty text.
            if (!string.IsNullOrEmpty(Elevation))
            {
                text += " Højde: " + Elevation + " (" + ElevationType + ")";
            }
            else
            {
                text += " Højde: Ikke koteret";
            }
            return text;
        }
    }
}
