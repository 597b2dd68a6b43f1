/*
 * A polar reading of one point: horizontal angle, vertical angle and slope distance. All three are
 * fixed at construction because every setter is private.
 */
namespace TrigLevelling.Models
{
    public class SurveyPoint
    {
        public double HorizontalAngle { get; private set; }

        public double VerticalAngle { get; private set; }

        public double SlopeDistance { get; private set; }

        public SurveyPoint(double horizontalAngle, double verticalAngle, double slopeDistance)
        {
            SlopeDistance = slopeDistance;
            VerticalAngle = verticalAngle;
            HorizontalAngle = horizontalAngle;
        }
    }
}
