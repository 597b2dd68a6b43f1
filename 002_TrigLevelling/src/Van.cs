/*
 * Holds one instrument's settings: its ID, target ID, target height and serial string. Temperature
 * and Pressure stay at 0 until set.
 */
namespace TrigLevelling
{
    public class Van
    {
        public int TargetID { get; set; }
        public int ID { get; set; }
        public double Temperature { get; set; }
        public double Pressure { get; set; }
        public double TargetHeight { get; set; }
        public string Serial { get; set; }

        public Van(int id, int targetID, double targetHeight, string serial)
        {
            ID = id;
            TargetID = targetID;
            TargetHeight = targetHeight;
            Serial = serial;
        }
    }
}
