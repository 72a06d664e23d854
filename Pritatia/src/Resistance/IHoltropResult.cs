using System.Collections.Generic;

namespace Pritatia.Resistance
{
    /// <summary>
    /// The tables of a Holtrop-Mennen resistance prediction, as the report shows them.
    /// </summary>
    public interface IHoltropResult
    {
        IList<PredictionParameter> PredictionParameter();

        IList<ParameterCheck> ParameterCheck();

        IList<VesselData> VesselData();

        IList<DragReduction> DragReduction();

        IList<DisplacementDragResult> DisplacementDragResult();

        IList<PredictionNote> PredictionNote();

        IList<CheckNote> CheckNote();
    }
}
