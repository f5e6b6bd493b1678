// Stand-in for Unity.Mathematics.double3 (Unity's maths package): a vector of three doubles.
namespace Unity.Mathematics
{
    public struct double3
    {
        public double x;
        public double y;
        public double z;

        public double3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
