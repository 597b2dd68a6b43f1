namespace Brimeto.Vce.Geometry
{
    /// <summary>
    /// A rotation vector: the rotation axis times the angle in radians. f, g, h and X, Y, Z read the
    /// same three numbers.
    /// </summary>
    internal struct BiVector3D
    {
        public readonly double f;
        public readonly double g;
        public readonly double h;

        public BiVector3D(double f, double g, double h)
        {
            this.f = f;
            this.g = g;
            this.h = h;
        }

        public double X => f;
        public double Y => g;
        public double Z => h;
    }
}
