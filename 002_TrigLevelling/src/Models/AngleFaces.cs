using System.Collections.Generic;

namespace TrigLevelling.Models
{
    /// <summary>
    /// The vertical (or horizontal) angles one van has read, in gon, listed per face.
    /// </summary>
    public class AngleFaces
    {
        public List<double> Face1 { get; set; } = new List<double>();

        public List<double> Face2 { get; set; } = new List<double>();
    }

    /// <summary>
    /// One face 1 reading and its face 2 reading from the same round.
    /// </summary>
    public class AnglePair
    {
        public double Face1 { get; private set; }

        public double Face2 { get; private set; }

        public AnglePair(double face1, double face2)
        {
            Face1 = face1;
            Face2 = face2;
        }
    }
}
