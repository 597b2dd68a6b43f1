namespace TrigLevelling.Models
{
    /// <summary>
    /// A map point from the geo-reference database, in the grid's easting and northing.
    /// </summary>
    public class GeoPoint
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double Easting { get; set; }
        public double Northing { get; set; }
    }
}
