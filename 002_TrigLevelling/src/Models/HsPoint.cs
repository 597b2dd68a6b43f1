namespace TrigLevelling.Models
{
    /// <summary>
    /// An HS (height) point, which also carries its quality class.
    /// </summary>
    public class HsPoint : GeoPoint
    {
        public long Kvalitet { get; set; }
    }
}
