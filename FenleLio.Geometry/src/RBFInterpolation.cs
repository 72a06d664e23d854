/*
 * Interpolates scalar values known at source points onto target points using a radial basis
 * function plus a linear polynomial term. Each constructor builds the augmented system over the
 * sources, inverts it once, and builds the matching rows for the targets. Interpolate then only
 * multiplies the target rows, the stored inverse and the padded data. The 3D and 2D paths differ
 * in the number of polynomial terms: four (1, x, y, z) or three (1, x, y), as recorded through
 * _dim.
 */
using System;
using FenleLio.Math;
namespace FenleLio.Geometry;

public class RBFInterpolation
{
    private IRadialBasisFunction _rbf;
    private int _Nsource;
    private IMatrix _CssI;

    private IMatrix _Afs;
    private int _dim;

    /// <summary>
    /// Sets the default basis, which every public constructor runs first and keeps unless a
    /// non-null rbf is passed.
    /// </summary>
    private RBFInterpolation()
    {
        _rbf = new RBFVolumeSpline();
    }

    public RBFInterpolation(Point3DVal[] sourcePoints, Point3DVal[] targetPoints)
        : this()
    {
        _Nsource = sourcePoints.Length;

        // The inverse is computed once here, so each later data set for the same sources and
        // targets costs only two multiplications.
        _CssI = new Matrix(ConstructInterpolationMatrix(sourcePoints).Inverse);

        _Afs = ConstructTargetInterpolationMatrix(sourcePoints, targetPoints);

        _dim = 3;
    }

    public RBFInterpolation(Point3DVal[] sourcePoints, Point3DVal[] targetPoints, IRadialBasisFunction rbf)
        : this()
    {
        if (rbf != null)
        {
            _rbf = rbf;
        }

        _Nsource = sourcePoints.Length;

        _CssI = new Matrix(ConstructInterpolationMatrix(sourcePoints).Inverse);

        _Afs = ConstructTargetInterpolationMatrix(sourcePoints, targetPoints);

        _dim = 3;
    }

    public RBFInterpolation(IPoint2d[] sourcePoints, IPoint2d[] targetPoints) : this()
    {
        _Nsource = sourcePoints.Length;

        _CssI = new Matrix(ConstructInterpolationMatrix(sourcePoints).Inverse);

        _Afs = ConstructTargetInterpolationMatrix(sourcePoints, targetPoints);

        _dim = 2;
    }

    private IMatrix ConstructInterpolationMatrix(Point3DVal[] sourcePoints)
    {
        var Ns = sourcePoints.Length; // Number of source points
        IMatrix Aext = new Matrix(4, Ns);

        for (var i = 0; i < Ns; ++i)
        {
            Aext[0, i] = 1.0;
            Aext[1, i] = sourcePoints[i].X;
            Aext[2, i] = sourcePoints[i].Y;
            Aext[3, i] = sourcePoints[i].Z;
        }

        IMatrix Css = new Matrix(Ns, Ns);

        for (var i = 0; i < Ns; ++i)
        {
            for (var j = 0; j < Ns; ++j)
            {
                //
                // This is always three, by definition.

                var dim = 3;
                double dist = 0;

                for (var k = 0; k < dim; ++k)
                {
                    // Rows 1 to 3 of Aext hold x, y and z, so this sums squared coordinate
                    // differences for the Euclidean distance.
                    dist += System.Math.Pow(Aext[k + 1, i] - Aext[k + 1, j], 2);
                }

                dist = System.Math.Sqrt(dist);

                Css[i, j] = _rbf.BasisFunction(dist);
            }
        }

        // The shapes only line up as [Css | Aextᵀ] (Ns by Ns+4) above [Aext | 0] (4 by Ns+4),
        // giving a square system of size Ns+4; for example, 5 sources give 9 by 9.
        var Cupper = Matrix.VerticalCat(Css, Aext.Transpose());
        var Clower = Matrix.VerticalCat(Aext, new Matrix(4, 4));

        return Matrix.HorizontalCat(Cupper, Clower);
    }

    private IMatrix ConstructInterpolationMatrix(IPoint2d[] sourcePoints)
    {
        var Ns = sourcePoints.Length; // Number of source points
        IMatrix Aext = new Matrix(3, Ns);

        for (var i = 0; i < Ns; ++i)
        {
            Aext[0, i] = 1.0;
            Aext[1, i] = sourcePoints[i].X;
            Aext[2, i] = sourcePoints[i].Y;
        }

        IMatrix Css = new Matrix(Ns, Ns);

        for (var i = 0; i < Ns; ++i)
        {
            for (var j = 0; j < Ns; ++j)
            {
                var si = sourcePoints[i];
                var sj = sourcePoints[j];

                var dist = si.Subtract(sj).Length;

                Css[i, j] = _rbf.BasisFunction(dist);
            }
        }

        var Cupper = Matrix.VerticalCat(Css, Aext.Transpose());
        var Clower = Matrix.VerticalCat(Aext, new Matrix(3, 3));

        return Matrix.HorizontalCat(Cupper, Clower);
    }

    private IMatrix ConstructTargetInterpolationMatrix(Point3DVal[] sourcePoints, Point3DVal[] targetPoints)
    {
        var Ns = sourcePoints.Length;
        var Nt = targetPoints.Length;

        IMatrix Aext = new Matrix(4, Nt);

        for (var i = 0; i < Nt; ++i)
        {
            Aext[0, i] = 1.0;
            Aext[1, i] = targetPoints[i].X;
            Aext[2, i] = targetPoints[i].Y;
            Aext[3, i] = targetPoints[i].Z;
        }

        IMatrix Af = new Matrix(Nt, Ns);

        for (var i = 0; i < Nt; ++i)
        {
            for (var j = 0; j < Ns; ++j)
            {
                var dist = (sourcePoints[j] - targetPoints[i]).Length;

                Af[i, j] = _rbf.BasisFunction(dist);
            }
        }

        // Each target row holds the basis values to every source followed by 1, x, y, z, giving Nt
        // by Ns+4 to match the inverse.
        return new Matrix(Matrix.VerticalCat(Af, Aext.Transpose()));
    }

    private IMatrix ConstructTargetInterpolationMatrix(IPoint2d[] sourcePoints, IPoint2d[] targetPoints)
    {
        var Ns = sourcePoints.Length;
        var Nt = targetPoints.Length;

        IMatrix Aext = new Matrix(3, Nt);

        for (var i = 0; i < Nt; ++i)
        {
            Aext[0, i] = 1.0;
            Aext[1, i] = targetPoints[i].X;
            Aext[2, i] = targetPoints[i].Y;
        }

        IMatrix Af = new Matrix(Nt, Ns);

        for (var i = 0; i < Nt; ++i)
        {
            for (var j = 0; j < Ns; ++j)
            {
                var dist = sourcePoints[j].Subtract(targetPoints[i]).Length;

                Af[i, j] = _rbf.BasisFunction(dist);
            }
        }

        return new Matrix(Matrix.VerticalCat(Af, Aext.Transpose()));
    }

    public IMatrix Interpolate(double[] sourceData)
    {
        // A length other than the source count returns null rather than throwing.
        if (sourceData.Length != _Nsource)
        {
            return null;
        }

        // The column has Ns data rows followed by _dim + 1 rows that are never written, the
        // polynomial part of the right-hand side; 5 values in 3D make a 9-row column.
        IMatrix extendedSourceData = Matrix.HorizontalCat(new Matrix(sourceData.Length, 1), new Matrix(_dim + 1, 1));

        for (var i = 0; i < sourceData.Length; ++i)
        {
            extendedSourceData[i, 0] = sourceData[i];
        }

        // (Nt by Ns+dim+1) times the inverse times the column gives one interpolated value per
        // target point.
        return new Matrix(_Afs.MatrixMultiply(_CssI).MatrixMultiply(extendedSourceData));
    }
}
