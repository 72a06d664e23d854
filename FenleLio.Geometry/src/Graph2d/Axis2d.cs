using System;
using FenleLio.Geometry.Topology;
using FenleLio.Framework;
using FenleLio.Utilities;
using FenleLio.Math;

namespace FenleLio.Geometry.Graph2d
{
    /// <summary>
    /// Represents either the 'ordinate' or 'abscissa' of an axis, which is to say the separator between data and the data part of a graph.
    /// </summary>
    /// <remarks>
    /// <para>
    /// While this is not a separate axis, it keeps track of extents related to a StateVariable, and also keeps track of appearance attributes related to the axis intself.
    /// </para>
    /// </remarks>
    public class Axis2d : PersistableBase
    {
        /// <summary>
        /// Nothing here copies it; the constructors store the reference passed in, and Title, Units
        /// and Extent read from it.
        /// </summary>
        private IStateVariable _variable;       // this is a reference, not a copy, so changing stuff in here will affect all instances/references

        private bool _isMajorGridVisible;
        private double _majorGridThickness;
        private int _majorGridColor;
        private double _majorGridDashOff;    

        private bool _isMinorGridVisible;
        private double _minorGridThickness;
        private int _minorGridColor;
        private double _minorGridDashOff;

        /// <summary>
        /// Construct a axis2d object with no associated data
        /// </summary>
        public Axis2d()
        {
            this._variable = null;

            // Defaults: major grid visible, minor hidden, both 1.0 thick with colour 0xff000000
            // stored as a signed int.
            _isMajorGridVisible = true;
            _majorGridThickness = 1.0;
            // unchecked is needed because 0xff000000 exceeds int.MaxValue; as an int it becomes
            // -16777216.
            _majorGridColor = unchecked((int)0xff000000);
            _majorGridDashOff = 0;

            _isMinorGridVisible = false;
            _minorGridThickness = 1.0;
            _minorGridColor = unchecked((int)0xff000000);
            _minorGridDashOff = 0;


        }

        /// <summary>
        /// Construct a axistrace object with a binding data variable
        /// </summary>
        public Axis2d(IStateVariable variable)
        {
            this._variable = variable;

            _isMajorGridVisible = true;
            _majorGridThickness = 1.0;
            _majorGridColor = unchecked((int)0xff000000);
            _majorGridDashOff = 0;

            _isMinorGridVisible = false;
            _minorGridThickness = 1.0;
            _minorGridColor = unchecked((int)0xff000000);
            _minorGridDashOff = 0;
        }

        /// <summary>
        /// Returns the title of this axistrace.
        /// </summary>
        public string Title
        {
            // Throws if no variable is bound, as after the parameterless constructor.
            get { return _variable.Descriptor.DisplayName; }
        }

        /// <summary>
        /// Returns the units of this axistrace.
        /// </summary>
        public string Units
        {
            get 
            {
                double scale;
                string units;
                // The scale chosen from the current value is discarded; only the unit name and
                // symbol are shown.
                UnitDefinition def = UnitScaleManager.Current.SelectUnitDefinition(this._variable.Descriptor.UnitsAttribute.DimensionName, this._variable.Value, out scale);
                // Example: a unit named Metre with symbol m gives "Metre - (m)".
                return String.Format("{0} - ({1})", units = def.UnitName, def.Symbol);
            }
        }

        /// <summary>
        /// Returns the extent of this axistrace.
        /// </summary>
        public IExtent1d Extent
        {
            // Throws when no variable is bound.
            get { return this._variable.Descriptor.Extent; }
        }


        public bool IsMajorGridVisible
        {
            get
            {
                return _isMajorGridVisible;
            }
            set
            {
                _isMajorGridVisible = value;
                this.RaiseNotifyPersistablePropertyChanged("IsMajorGridVisible");
            }
        }

        public double MajorGridThickness
        {
            get
            {
                return _majorGridThickness;
            }
            set
            {
                _majorGridThickness = value;
                this.RaiseNotifyPersistablePropertyChanged("MajorGridThickness");
            }
        }

        public int MajorGridColor
        {
            get
            {
                return _majorGridColor;
            }
            set
            {
                _majorGridColor = value;
                this.RaiseNotifyPersistablePropertyChanged("MajorGridColor");
            }
        }

        public double MajorGridDashOff
        {
            get
            {
                return _majorGridDashOff;
            }
            set
            {
                _majorGridDashOff = value;
                this.RaiseNotifyPersistablePropertyChanged("MajorGridDashOff");
            }
        }


        public bool IsMinorGridVisible
        {
            get
            {
                return _isMinorGridVisible;
            }
            set
            {
                _isMinorGridVisible = value;
                this.RaiseNotifyPersistablePropertyChanged("IsMinorGridVisible");
            }
        }

        public double MinorGridThickness
        {
            get
            {
                return _minorGridThickness;
            }
            set
            {
                _minorGridThickness = value;
                this.RaiseNotifyPersistablePropertyChanged("MinorGridThickness");
            }
        }

        public int MinorGridColor
        {
            get
            {
                return _minorGridColor;
            }
            set
            {
                _minorGridColor = value;
                this.RaiseNotifyPersistablePropertyChanged("MinorGridColor");
            }
        }

        public double MinorGridDashOff
        {
            get
            {
                return _minorGridDashOff;
            }
            set
            {
                _minorGridDashOff = value;
                this.RaiseNotifyPersistablePropertyChanged("MinorGridDashOff");
            }
        }

        /// <summary>
        /// Read simple object properties from the supplied reader objecct.
        /// </summary>
        /// <param name="reader">The FenleLio generic reader to read values from.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // Each field is kept at its constructed default when its key is absent from the
            // stream.
            int tmp1 = 0;
            double tmp2 = 0;
            bool tmpBool = false;

            if (reader.ReadValue("isMajorGridVisible", out tmpBool))
            {
                this._isMajorGridVisible = tmpBool;
            }

            if (reader.ReadValue("majorGridThickness", out tmp2))
            {
                this._majorGridThickness = tmp2;
            }

            if (reader.ReadValue("majorGridColor", out tmp1))
            {
                this._majorGridColor = tmp1;
            }

            if (reader.ReadValue("majorGridDashOff", out tmp2))
            {
                this._majorGridDashOff = tmp2;
            }


            if (reader.ReadValue("isMinorGridVisible", out tmpBool))
            {
                this._isMinorGridVisible = tmpBool;
            }

            if (reader.ReadValue("minorGridThickness", out tmp2))
            {
                this._minorGridThickness = tmp2;
            }

            if (reader.ReadValue("minorGridColor", out tmp1))
            {
                this._minorGridColor = tmp1;
            }

            if (reader.ReadValue("minorGridDashOff", out tmp2))
            {
                this._minorGridDashOff = tmp2;
            }

        }

        /// <summary>
        /// Write simple object properties to the supplied writer object.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);

            // Key names must match those read in DeserializeSimpleTypeMembers exactly, including
            // case.
            writer.WriteValue("isMajorGridVisible", this._isMajorGridVisible);
            writer.WriteValue("majorGridThickness", this._majorGridThickness);
            writer.WriteValue("majorGridColor", this._majorGridColor);
            writer.WriteValue("majorGridDashOff", this._majorGridDashOff);

            writer.WriteValue("isMinorGridVisible", this._isMinorGridVisible);
            writer.WriteValue("minorGridThickness", this._minorGridThickness);
            writer.WriteValue("minorGridColor", this._minorGridColor);
            writer.WriteValue("minorGridDashOff", this._minorGridDashOff);
        }

        /// <summary>
        /// Write the compound child objects to the serialized form.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            // The variable is written as a full instance, so a reload creates a separate object
            // that no longer shares state with other axes.
            writer.WriteSerializableInstance("AxisVariable", (IFenleLioSerializable)this._variable);
        }

        /// <summary>
        /// Read compound child objects from the supplied serialization.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable variable = null;
            if(reader.ReadAndCreateInstance("AxisVariable", out variable))
            {
                // A stored instance that is not an IStateVariable leaves the variable null.
                this._variable = variable as IStateVariable;

            }
        }


    }
}
