using System.Collections.Generic;

namespace Pritatia.Forms
{
    /// <summary>A note of a resistance prediction report.</summary>
    public class XMLMessage
    {
        public XMLMessage(string message) { Message = message; }

        public string Message { get; private set; }

        public override string ToString() { return Message; }
    }

    /// <summary>The result of a planing resistance prediction at one speed (SI units, trim in degrees).</summary>
    public class PlaningDragRow
    {
        public double Speed { get; set; }

        public double Trim { get; set; }

        public double Drag { get; set; }

        public double DragWithMargin { get; set; }

        public double EffectivePower { get; set; }

        public string Error { get; set; }
    }

    /// <summary>
    /// The result of a planing resistance prediction: a row per speed and the notes of the
    /// prediction.
    /// </summary>
    public class DragLibraryResult
    {
        private readonly List<PlaningDragRow> rows = new List<PlaningDragRow>();
        private readonly List<XMLMessage> messages = new List<XMLMessage>();

        public IList<PlaningDragRow> Rows { get { return rows; } }

        public IList<XMLMessage> Messages { get { return messages; } }

        /// <summary>Same as <see cref="Messages"/>.</summary>
        public IList<XMLMessage> GetMessages() { return messages; }
    }
}
