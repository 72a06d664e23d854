/*
 * Evaluates fluid particle states for a list of points at one time in a single call, taking a list
 * of ramped amplitudes, with the kind of output chosen by calcType.
 */
using System.Collections.Generic;

using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public interface IGPUWaveSystem
    {
        FluidParticleState[] ParallelEvaluateAll(IList<double> rampedAmps, IList<Point3DVal> points, double time,
                                                 WaveCalcOutput calcType);

        GPUWaveType GPUType { get; }
    }
}
