/*
 * A plain pair of single-precision X and Y coordinates.
 */
namespace dorriVan
{
    internal struct PointF
    {
        public float X;
        public float Y;
        public PointF(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
