/*
 * Supplies a drag coefficient for a given Reynolds number, together with force and moment tuning
 * vectors.
 */
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public interface ICrossFlowDragCoefficients
    {
        double EvaluateCd(double Re);

        Vector3DVal ForceTuningCoefficents { get; }

        Vector3DVal MomentTuningCoefficients { get; }
    }
}
