/*
 * Holds damping matrices tabulated by frequency, which the Frequencies array and the indexer
 * expose. LoadDamping stores the coefficients at an index either as a flat array or as a Matrix,
 * and InterpolateDamping returns a matrix for omegaE.
 */
using System;

using FenleLio.Framework;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public interface IDamping : IPersistable, IPersistableEvents, IFenleLioSerializable, ICloneable, IImmutable
    {
        bool LoadDamping(int index, double frequency, double[] dampingCoefficients);

        bool LoadDamping(int index, double frequency, Matrix dampingCoefficients);

        Matrix InterpolateDamping(double omegaE);

        double[] Frequencies { get; }

        Matrix this[int i] { get; }
    }
}
