using System;
using System.ComponentModel;
using System.Linq;
using FenleLio.Math;
using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Load whose mass is density times basis; setting Mass stores the density derived from the
    /// current basis.
    /// </summary>
    public class VariableLoadComponent<Tbasis> : ComponentBase
        where Tbasis : IConvertible
    {
        #region fields

        protected Tbasis _massBasis;

        protected double _massDensity;

        protected string _kind;

        #endregion

        #region constructors

        /// <summary>
        /// An empty load: zero basis and density, no kind.
        /// </summary>
        public VariableLoadComponent()
            : base()
        {
        }

        /// <summary>
        /// A load of the given basis (for example a number of rounds) and zero density.
        /// </summary>
        public VariableLoadComponent(Tbasis massBasis)
            : this()
        {
            _massBasis = massBasis;
            UpdateMass();
        }

        /// <summary>
        /// A load of the given basis and kind, with zero density.
        /// </summary>
        public VariableLoadComponent(Tbasis massBasis, string kind)
            : this(massBasis)
        {
            _kind = kind;
        }

        /// <summary>
        /// A load of the given basis, kind and density; its mass is density times basis.
        /// </summary>
        public VariableLoadComponent(Tbasis massBasis, string kind, double massDensity)
            : this(massBasis, kind)
        {
            _massDensity = massDensity;
            UpdateMass();
        }

        /// <summary>
        /// A load of the given basis, kind and density, with its mass at the given point.
        /// </summary>
        public VariableLoadComponent(Tbasis massBasis, string kind, double massDensity, IPoint3d centerOfMass)
            : this(massBasis, kind, massDensity)
        {
            CenterOfMass = new Point3DVal(centerOfMass.X, centerOfMass.Y, centerOfMass.Z);
        }

        /// <summary>
        /// Sets the mass to density times basis; a basis that does not convert to a number leaves
        /// the mass as it is.
        /// </summary>
        private void UpdateMass()
        {
            TypeConverter tc = TypeDescriptor.GetConverter(typeof(Tbasis));
            if (_massBasis != null && tc != null && tc.CanConvertTo(typeof(double)))
            {
                base.Mass = _massDensity * (double)tc.ConvertTo(_massBasis, typeof(double));
            }
        }

        #endregion

        #region ISerializableMixin subclass

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("kind", _kind);
            writer.WriteValue("massDensity", _massDensity);
            writer.WriteValue<Tbasis>("massBasis", _massBasis);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string kind;
            if (reader.ReadValue<string>("kind", out kind))
            {
                _kind = kind;
            }
            double density;
            if (reader.ReadValue<double>("massDensity", out density))
            {
                _massDensity = density;
            }
            Tbasis basis;
            if (reader.ReadValue<Tbasis>("massBasis", out basis))
            {
                _massBasis = basis;
            }
        }

        #endregion

        #region properties

        [Unit(BaseDimension.MassMedium)]
        [TypeConverter(typeof(UnitConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public override double Mass
        {
            get { return base.Mass; }
            set 
            {
                // The mass is ignored entirely when the basis type cannot be converted to double.
                TypeConverter tc = TypeDescriptor.GetConverter(typeof(Tbasis));
                if (tc != null && tc.CanConvertTo(typeof(double)))
                {
                    double basisVal = (double)tc.ConvertTo(_massBasis, typeof(double));
                    // A zero basis divides by zero and gives an infinite or NaN density. For
                    // example mass 500 with basis 20 gives density 25.
                    _massDensity = value / basisVal;
                    base.Mass = value;
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public Tbasis MassBasis
        {
            get { return _massBasis; }
            set
            {
                // The density is kept, so the mass follows the new basis.
                _massBasis = value;
                UpdateMass();
                RaiseNotifyPersistablePropertyChanged("MassBasis");
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public double MassDensity
        {
            get
            {
                if (_massDensity != 0.0)
                {
                    return _massDensity;
                }
                return 0.0;
            }
            set
            {
                // The basis is kept, so the mass follows the new density.
                _massDensity = value;
                UpdateMass();
                RaiseNotifyPersistablePropertyChanged("MassDensity");
            }
        }

        public string Kind
        {
            get { return _kind; }
            set
            {
                // Ordinal comparison, so a change in case alone counts as a change and raises a
                // notice.
                if (string.Compare(_kind, value) != 0)
                {
                    _kind = value;
                    RaiseNotifyPersistablePropertyChanged("Kind");
                }
            }
        }

        #endregion
    }
}
