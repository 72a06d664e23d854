/*
 * A wave field read at a point: the single-quantity evaluators return elevation, orbital velocity
 * or pressure, while the EvaluateAll methods bundle the quantities chosen by a WaveCalcOutput into
 * a FluidParticleState, alongside gravity, fluid density and fluid properties.
 */
using System.Collections.Generic;
using FenleLio.Math;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public interface IWaveSystem
    {
        double Time 
        { 
            get; 
        }

        double GravitationalConstant 
        { 
            get; 
        }

        double FluidMassDensity
        {
            get;
        }

        FluidProperties FluidProperties
        {
            get;
            set;
        }


        #region Wave Field Properties

        IList<IWaveComponent> WaveComponents 
        { 
            get; 
        }

        /// <summary>
        /// Fills in the quantities requested by calc at (x, y, z) and time t; filter is an optional
        /// velocity filter that defaults to null.
        /// </summary>
        FluidParticleState EvaluateAll(double x, double y, double z, double t, WaveCalcOutput calc, IFunction<double, double> filter = null);

        /// <summary>
        /// Call evaluate all for many points.
        /// </summary>
        /// <param name="points">The points to evaluate.</param>
        /// <param name="time">The time.</param>
        /// <param name="calc">The quantities to compute.</param>
        /// <param name="filter">Optional velocity filter.</param>
        /// <returns></returns>
        FluidParticleState[] ParallelEvaluateAll(IList<Point3DVal> points, double time, WaveCalcOutput calc, IFunction<double, double> filter = null);

        /// <summary>
        /// Point-based variant for diffraction; vNode defaults to the default Vector3DVal.
        /// </summary>
        FluidParticleState EvaluateAllForDiffraction(Point3DVal pt, double t, WaveCalcOutput calc, Vector3DVal vNode = new Vector3DVal());


        /// <summary>
        /// These four evaluators take no time argument, unlike EvaluateAll.
        /// </summary>
        double EvaluateSurfaceElevation(double x, double y);

        Vector3DVal EvaluateOrbitalVelocity(double x, double y, double z);

        Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y);

        double EvaluatePressure(double x, double y, double z);
        #endregion
    }
}
