using System;
using System.Drawing;
namespace FenleLio.Graphics3d
{
    /// <summary>
    /// Maps mouse points onto a unit sphere and turns a click/drag pair into a rotation quaternion.
    /// setBounds must be called whenever the window size changes.
    /// </summary>
    public class ArcBall
    {
        private const float Epsilon = 1.0e-5f;
        private Vector3f StVec;     //      Saved click vector
        private Vector3f EnVec;     //      Saved drag vector
        private float adjustWidth;     //      Mouse bounds width
        private float adjustHeight;     //      Mouse bounds height

        public ArcBall(float NewWidth, float NewHeight)
        {
            StVec = new Vector3f();
            EnVec = new Vector3f();
            setBounds(NewWidth, NewHeight);
        }
        /// <summary>
        /// Writes into the supplied vector rather than returning a new one, so StVec and EnVec are
        /// reused across calls.
        /// </summary>
        void mapToSphere(Point point, Vector3f vector)
        {
            Point2f TempPt = new Point2f(point.X, point.Y);

            //      Adjust point coords and scale down to range of [-1 ... 1]
            TempPt.x = (TempPt.x * this.adjustWidth) - 1.0f;
            // Screen Y grows downward, so it is flipped here to make +Y point up on the sphere.
            TempPt.y = 1.0f - (TempPt.y * this.adjustHeight);

            //      Compute the square of the length of the vector to the point from the center
            float length = (TempPt.x * TempPt.x) + (TempPt.y * TempPt.y);

            //      If the point is mapped outside of the sphere... (length > radius squared)
            if (length > 1.0f)
            {
                // Points outside the unit circle are projected onto the sphere's rim, where z is
                // 0.
                float norm = (float)(1.0 / System.Math.Sqrt(length));

                //      Return the "normalized" vector, a point on the sphere
                vector.x = TempPt.x * norm;
                vector.y = TempPt.y * norm;
                vector.z = 0.0f;
            }
            else    //      Else it's on the inside
            {
                //      Return a vector to a point mapped inside the sphere sqrt(radius squared - length)
                vector.x = TempPt.x;
                vector.y = TempPt.y;
                // Inside the circle, z is chosen so that x*x + y*y + z*z = 1. For example, the
                // center (0,0) gives z = 1.
                vector.z = (float)System.Math.Sqrt(1.0f - length);
            }
        }

        /// <summary>
        /// Scales pixel coordinates to [0, 2] before the -1 offset. For width 101, adjustWidth =
        /// 1/50, so x = 0 maps to -1 and x = 100 maps to +1. A width or height of 1 divides by
        /// zero.
        /// </summary>
        public void setBounds(float NewWidth, float NewHeight)
        {
            //      Set adjustment factor for width/height
            adjustWidth  = 1.0f / ((NewWidth  - 1.0f) * 0.5f);
            adjustHeight = 1.0f / ((NewHeight - 1.0f) * 0.5f);
        }

        public virtual void click(Point NewPt)
        {
            //      Map the point to the sphere
            this.mapToSphere(NewPt, this.StVec);
        }

        /// <summary>
        /// The result is the unnormalized quaternion (StVec x EnVec, StVec . EnVec). Because both
        /// vectors are unit length, it has length 1 and encodes twice the angle between them.
        /// </summary>
        public void drag(Point NewPt, Quat4f NewRot)
        {
            //      Map the point to the sphere
            this.mapToSphere(NewPt, this.EnVec);

            //      Return the quaternion equivalent to the rotation
            if (NewRot != null)
            {
                Vector3f Perp = new Vector3f();

                //      Compute the vector perpendicular to the begin and end vectors
                Vector3f.cross(Perp, this.StVec, this.EnVec);

                //      Compute the length of the perpendicular vector
                if (Perp.length() > ArcBall.Epsilon)    //      if its non-zero
                {
                    //      We're ok, so return the perpendicular vector as the transform after all
                    NewRot.x = Perp.x;
                    NewRot.y = Perp.y;
                    NewRot.z = Perp.z;
                    //      In the quaternion values, w is cosine (theta / 2), where theta is the rotation angle
                    NewRot.w = Vector3f.dot(this.StVec, this.EnVec);
                }
                else  //      if its zero
                {
                    //      The begin and end vectors coincide, so return an identity transform
                    NewRot.x = NewRot.y = NewRot.z = NewRot.w = 0.0f;
                }
            }

        }
    }
}
