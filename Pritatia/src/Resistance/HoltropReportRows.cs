namespace Pritatia.Resistance
{
    /// <summary>An input of a resistance prediction: name, value and unit.</summary>
    public class PredictionParameter
    {
        public PredictionParameter(string name, double value, string units)
        {
            Name = name;
            Value = value;
            Units = units;
        }

        public string Name { get; private set; }

        public double Value { get; private set; }

        public string Units { get; private set; }
    }

    /// <summary>A check of a hull parameter against the range the method was derived from.</summary>
    public class ParameterCheck
    {
        public ParameterCheck(string parameter, double value, double minimum, double maximum)
        {
            Parameter = parameter;
            Value = value;
            Minimum = minimum;
            Maximum = maximum;
        }

        public string Parameter { get; private set; }

        public double Value { get; private set; }

        public double Minimum { get; private set; }

        public double Maximum { get; private set; }

        public bool InRange { get { return Value >= Minimum && Value <= Maximum; } }
    }

    /// <summary>A derived vessel property: name, value and unit, held as a parameter is.</summary>
    public class VesselData : PredictionParameter
    {
        public VesselData(string name, double value, string units)
            : base(name, value, units)
        {
        }
    }

    /// <summary>The design margin added to the drag at a speed (display units).</summary>
    public class DragReduction
    {
        public DragReduction(double speed, double marginPercent, double marginDrag)
        {
            Speed = speed;
            MarginPercent = marginPercent;
            MarginDrag = marginDrag;
        }

        public double Speed { get; private set; }

        public double MarginPercent { get; private set; }

        public double MarginDrag { get; private set; }
    }

    /// <summary>
    /// The drag at one speed (display units): frictional, appendage, wave, bulb, transom and
    /// correlation parts, the total with margin and the effective power.
    /// </summary>
    public class DisplacementDragResult
    {
        public double Speed { get; set; }

        public double FroudeNumber { get; set; }

        public double Frictional { get; set; }

        public double Appendage { get; set; }

        public double Wave { get; set; }

        public double Bulb { get; set; }

        public double Transom { get; set; }

        public double Correlation { get; set; }

        public double Total { get; set; }

        public double TotalWithMargin { get; set; }

        public double EffectivePower { get; set; }
    }

    /// <summary>A note on the prediction.</summary>
    public class PredictionNote
    {
        public PredictionNote(string note) { Note = note; }

        public string Note { get; private set; }
    }

    /// <summary>A note from the parameter checks.</summary>
    public class CheckNote
    {
        public CheckNote(string note) { Note = note; }

        public string Note { get; private set; }
    }
}
