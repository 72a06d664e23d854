using System.Collections.Generic;
using Pritatia.Resistance;

namespace Pritatia.Forms
{
    /// <summary>
    /// The result of a Holtrop-Mennen resistance prediction over a speed range (see
    /// <see cref="IHoltropResult"/>).
    /// </summary>
    public class HoltropReportData : IHoltropResult
    {
        /// <summary>
        /// The interface methods below hand out these same lists, not copies, so a caller that
        /// fills them fills this object.
        /// </summary>
        public readonly List<PredictionParameter> Parameters = new List<PredictionParameter>();
        public readonly List<ParameterCheck> Checks = new List<ParameterCheck>();
        public readonly List<VesselData> Vessel = new List<VesselData>();
        public readonly List<DragReduction> Margins = new List<DragReduction>();
        public readonly List<DisplacementDragResult> Drag = new List<DisplacementDragResult>();
        public readonly List<PredictionNote> Notes = new List<PredictionNote>();
        public readonly List<CheckNote> CheckNotes = new List<CheckNote>();

        public IList<PredictionParameter> PredictionParameter() { return Parameters; }

        public IList<ParameterCheck> ParameterCheck() { return Checks; }

        public IList<VesselData> VesselData() { return Vessel; }

        public IList<DragReduction> DragReduction() { return Margins; }

        public IList<DisplacementDragResult> DisplacementDragResult() { return Drag; }

        public IList<PredictionNote> PredictionNote() { return Notes; }

        public IList<CheckNote> CheckNote() { return CheckNotes; }

        /// <summary>Empties the tables.</summary>
        public void Clear()
        {
            Parameters.Clear();
            Checks.Clear();
            Vessel.Clear();
            Margins.Clear();
            Drag.Clear();
            Notes.Clear();
            CheckNotes.Clear();
        }
    }
}
