/*
 * A mutable pair of float coordinates, which ArcBall uses to rescale a mouse point.
 */
using System;
namespace FenleLio.Graphics3d
{
    [Serializable()]
    public class Point2f
    {
        public float x;
        public float y;

        public Point2f(float x, float y)
        {
            this.x = x; 
            this.y = y;
        }
    }
}
