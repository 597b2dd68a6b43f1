/*
 * Holds one total-station pointing: horizontal and vertical angles, the instrument face, an
 * optional distance and the Van it came from. The parameterless constructor leaves every member at
 * its default.
 */
using Brimeto.Ssi.Interfaces.TotalStation;

namespace TrigLevelling
{
    public class Measure
    {
        public Van van;
        public double distance { get; set; }
        public double horizontalAngle { get; set; }
        public double verticalAngle { get; set; }
        public InstrumentFace face { get; set; }

        public Measure() { }
        public Measure(Van totalstation, double horizontalAngle, double verticalAngle, InstrumentFace face)
        {
            this.verticalAngle = verticalAngle;
            // Angle-only pointings keep distance at -1.0 until a caller sets it.
            distance = -1.0;
            van = totalstation;
            this.horizontalAngle = horizontalAngle;
            this.face = face;
        }
    }
}
