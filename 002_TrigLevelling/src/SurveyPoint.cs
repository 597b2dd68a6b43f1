namespace TrigLevelling
{
	/// <summary>
	/// Class for a surveyed point which contains angles and distance.
	/// </summary>
    public class SurveyPoint
    {
	    /// <summary>
	    /// Setters are private, so values are fixed at construction.
	    /// </summary>
	    public double HorizontalAngle { get; private set; }
	    public double VerticalAngle { get; private set; }
	    public double SlopeDistance { get; private set; }

	    /// <summary>
	    /// Arguments are stored without validation or unit conversion.
	    /// </summary>
	    public SurveyPoint(double horizontalAngle, double verticalAngle, double slopeDistance)
	    {
		    SlopeDistance = slopeDistance;
		    VerticalAngle = verticalAngle;
		    HorizontalAngle = horizontalAngle;
	    }
    }
}
