/*
 * Holds a 4 × 4 float matrix for building a scaled, panned rotation from a quaternion and for
 * applying it to points. The scale and pan are stored first and only folded in when Rotation is
 * assigned. The matrix moves to and from flat 16-element arrays in column-major order. Products
 * are taken with column vectors, so TransformPoint returns M·(x, y, z, 1).
 */
namespace FenleLio.Graphics3d
{
    public class Matrix4f
    {
        /// <summary>
        /// Indexed [row, column]: MatrixMultiply and the Rotation setter read it that way, and the
        /// float[] constructor fills it column by column.
        /// </summary>
        private float[,] M=null;
        private float scl=1;
        private Vector3f pan=new Vector3f();

        /// <summary>
        /// Create a new identity (1.0) diagonal Matrix of M{4,4}
        /// </summary>
        public Matrix4f() 
        {
            this.SetIdentity();
        }

        /// <summary>
        /// Create a new Matrix from a one dimensional float array
        /// </summary>
        public Matrix4f(float[] src) 
        {
            this.M = new float[4, 4];

            int count = 0;

            for (int j = 0; j <= 3; j++) 
            {
                for (int i = 0; i <= 3; i++) 
                {
                    // Element src[4·j + i] goes to row i, column j, so src is read in column-major
                    // order and needs at least 16 values.
                    this.M[i, j] = src[count];
                    count++;
                }
            }
        }

        public void get_Renamed(float[] dest) 
        {
            int count = 0;

            for (int j = 0; j <= 3; j++) 
            {
                for (int i = 0; i <= 3; i++) 
                {
                    // Writes in the same column-major order the array constructor reads, so new
                    // Matrix4f(a).Renamed returns a copy of a.
                    dest[count] = this.M[i, j];
                    count++;
                }
            }
        }

        public float[] Renamed 
        {
            get 
            {
                // Each read returns a fresh array, so callers can change it without touching M.
                float[] fd1 = new float[16];
                this.get_Renamed(fd1);
                return fd1;
            }
        }

        public void TransformPoint(ref float x, ref float y, ref float z) 
        {
            Matrix4f m = new Matrix4f();
            // m starts as the identity, and its column 0 is replaced with the homogeneous point
            // (x, y, z, 1).
            m.M[0, 0] = x;
            m.M[1, 0] = y;
            m.M[2, 0] = z;
            m.M[3, 0] = 1.0f;

            // A copy of this is multiplied by m, so column 0 of the result holds this * point.
            Matrix4f t = new Matrix4f(this.Renamed);
            t.MatrixMultiply(t, m);

            // Only the first three rows are read back; w is dropped and no perspective divide is
            // done.
            x = t.M[0, 0];
            y = t.M[1, 0];
            z = t.M[2, 0];
        }

        /// <summary>
        /// Set M to Identity Matrix
        /// </summary>
        public void SetIdentity()
        {
            this.M = new float[4, 4];

            for (int k = 0; k <= 3; k++) 
            {
                this.M[k, k] = 1.0f;
            }
        }

        public void set_Renamed(Matrix4f m1)
        {
            // The array reference is shared, not copied, so later element writes through either
            // matrix show in both until one of them replaces M.
            this.M = m1.M;
        }

        /// <summary>
        /// Stores m1 × m2 back into m1, not into this. The product is buffered in fd because m1's
        /// entries are still being read while it is computed, which also lets m1 and m2 be the same
        /// object.
        /// </summary>
        public void MatrixMultiply(Matrix4f m1, Matrix4f m2) 
        {
            float[] fd = new float[16];
            float sum = 0.0f;

            int index = 0;

            for (int i = 0; i <= 3; i++) 
            {
                for (int j = 0; j <= 3; j++) 
                {
                    for (int k = 0; k <= 3; k++) 
                    {
                        sum = sum + m1.M[i, k] * m2.M[k, j];
                    }

                    fd[index] = sum;
                    sum = 0.0f;
                    index++;
                }
            }

            index = 0;

            for (int n = 0; n <= 3; n++) 
            {
                for (int j = 0; j <= 3; j++) 
                {
                    m1.M[n, j] = fd[index];
                    index++;
                }
            }
        }

        public Quat4f Rotation 
        {
            set 
            {
                M = new float[4, 4];
                float d = value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w;
                // Dividing by the squared norm keeps the rotation right for non-unit quaternions,
                // and a zero quaternion gives s = 0 and an identity 3 × 3 block.
                float s = d > 0.0F ? (2.0F / d) : 0.0F;

                float xs = value.x * s,   ys = value.y * s,   zs = value.z * s;
                float wx = value.w * xs,  wy = value.w * ys,  wz = value.w * zs;
                float xx = value.x * xs,  xy = value.x * ys,  xz = value.x * zs;
                float yy = value.y * ys,  yz = value.y * zs,  zz = value.z * zs;

                // For a 90° turn about Z, q = (0, 0, 0.7071, 0.7071) gives zz = wz = 1, so M00 =
                // 0, M01 = −1, M10 = 1, M11 = 0, and (1, 0, 0) maps to (0, 1, 0).
                M[0, 0] = 1.0f - (yy + zz);
                M[0, 1] = (xy - wz);
                M[0, 2] = (xz + wy);

                M[1, 0] = (xy + wz);
                M[1, 1] = 1.0f - (xx + zz);
                M[1, 2] = (yz - wx);

                M[2, 0] = (xz - wy);
                M[2, 1] = (yz + wx);
                M[2, 2] = 1.0f - (xx + yy);

                M[3, 3] = 1.0f;

                // The translation goes into the last column, matching the column-vector product in
                // TransformPoint.
                M[0, 3] = pan.x;
                M[1, 3] = pan.y;
                M[2, 3] = pan.z;

                for (int i = 0; i < 3; i++) 
                {
                    for (int j = 0; j < 3; j++) 
                    {
                        // Only the rotation block is scaled; the pan in column 3 stays unscaled.
                        M[i, j] *= scl;
                    }
                }
            }
        }

        public float Scale 
        {
            set 
            {
                // scl and pan are read only by the Rotation setter, so Scale and Pan must be set
                // before Rotation to take effect.
                scl = value;
            }
        }

        public Vector3f Pan 
        {
            set 
            {
                // The object reference itself is stored.
                pan = value;
            }
        }
    }

}
