using System;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Response Identifier used to associated a column in the Veres.1 output file with a physical unit.
    /// </summary>
    public class VeresResponseId
    {
        /// <summary>
        /// Default constructor that initializes all values to their defaults.
        /// </summary>
        public VeresResponseId()
        {
            // ResponseId starts at int.MinValue so an unset id cannot match any 0-based response
            // index that Read stores. GetMotionType only compares against indices of 0 and above.
            _responseId = int.MinValue;
            _symetry = 0;
            _units = String.Empty;
            _name = String.Empty;
        }

        /// <summary>
        /// Constructor that allows initializing all values.
        /// </summary>
        /// <param name="id">Identifier number</param>
        /// <param name="symetry">Symetry setting</param>
        /// <param name="units">Associated Units</param>
        /// <param name="name">Associated Name of state variable or response type</param>
        public VeresResponseId(Int32 id, Int32 symetry, String units, String name)
        {
            // The id is stored exactly as given. Read instead passes file numbers through minus
            // one, so ids that come from a file are 0-based.
            _responseId = id;
            _symetry = symetry;
            _units = units;
            _name = name;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">Value to copy.</param>
        public VeresResponseId(VeresResponseId other)
        {
            // Units and Name are strings, which are immutable, so sharing the references leaves
            // the copy independent of the source.
            _responseId = other._responseId;
            _symetry = other._symetry;
            _units = other._units;
            _name = other._name;
        }

        #region Properties

        /// <summary>
        /// ID of this Response.
        /// </summary>
        public Int32 ResponseId
        {
            get { return _responseId; }
            // Setting this after a read changes which column GetMotionType maps to the object's
            // Name.
            set { _responseId = value; }
        }

        /// <summary>
        /// Symmetry parameter.
        /// </summary>
        public Int32 Symetry
        {
            get { return _symetry; }
            set { _symetry = value; }
        }

        /// <summary>
        /// Units (SI, ND).
        /// </summary>
        public String Units
        {
            // The transfer-function reader compares this text exactly against "m" to decide
            // whether to apply the length scale.
            get { return _units; }
            set { _units = value; }
        }


        /// <summary>
        /// Name of variable represented by this Response (eg. Surge, Sway, Heave)
        /// </summary>
        public String Name
        {
            // GetMotionType matches this exactly and case-sensitively against the six motion
            // names. Any other spelling is never mapped to a motion.
            get { return _name; }
            set { _name = value; }
        }
        #endregion
        #region Private Members

        private Int32 _responseId;
        private Int32 _symetry;
        private String _units;
        private String _name;
        #endregion
    }
}
