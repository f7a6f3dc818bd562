// Stand-in replacement of the third-party Ragnarok library, written from the project's callers.
namespace Ragnarok.Utility
{
    public struct Pointd
    {
        public Pointd(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
