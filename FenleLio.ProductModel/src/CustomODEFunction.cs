using FenleLio.Framework;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// Implementation of an IPrescribedODEFunction object.
    /// It is a custom (user defined) function of all 6DOF.
    /// </summary>
    public class CustomODEFunction : PersistableBase, IPrescribedODEFunction
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public CustomODEFunction()
        {
            _functions = new IODEFunction[6];
            for (int i = 0; i < 6; i++)
            {
                _functions[i] = new ConstantODEFunction(0);
                // Any change inside a child function is passed on as a change of this object, so
                // saving and refresh notice edits made deep inside.
                _functions[i].PersistableStateChanged += new EventHandler(CustomODEFunction_PersistableStateChanged);
            }
        }

        void CustomODEFunction_PersistableStateChanged(object sender, EventArgs e)
        {
            RaiseNotifyPersistableStateChanged();
        }

        /// <summary>
        /// Overridden index operator.
        /// </summary>
        public IODEFunction this[int i]
        {
            get
            {
                return _functions[i];
            }
            set
            {
                // The handler is moved from the old function to the new one, so a replaced
                // function no longer raises events here. Null entries are allowed.
                if (value != _functions[i])
                {
                    if (_functions[i] != null)
                    {
                        // Unsubscribing with a new delegate works because delegates compare equal
                        // by target and method.
                        _functions[i].PersistableStateChanged -= new EventHandler(CustomODEFunction_PersistableStateChanged);
                    }
                    _functions[i] = value;
                    if (_functions[i] != null)
                    {
                        _functions[i].PersistableStateChanged += new EventHandler(CustomODEFunction_PersistableStateChanged);
                    }
                    RaiseNotifyPersistablePropertyChanged(string.Format("Item[{0}]", i));
                }
            }
        }
        /// <summary>
        /// The length of the custom function, in terms of members.
        /// </summary>
        public int Length
        {
            get
            {
                return _functions.Length;
            }
        }

        #region IMathematicalODEFunctionProvider implementation
        /// <summary>
        /// Actually evaluates each of the functions.
        /// The first entry is a dummy state; the last six entries are NaN
        /// placeholders for the acceleration variables.
        /// </summary>
        public IList<double> EvaluateRates(double t, out IList<double> firstDerivatives)
        {
            IList<double> displacements = new List<double>();
            IList<double> velocities = new List<double>();

            // Output layout, 13 entries: a dummy state fixed at 1 with rate 0, then six
            // displacements, then six NaN acceleration placeholders.
            displacements.Add(1.0);
            velocities.Add(0.0);

            for (int i = 0; i < 6; i++)
            {
                if (null == _functions[i])
                {
                    displacements.Add(0);
                    velocities.Add(0);
                }
                else if (t < _functions[i].LowerBound || t > _functions[i].UpperBound)
                {   // Do not allow functions to operate outside their domains.
                    displacements.Add(0);
                    velocities.Add(0);
                }
                else
                {
                    double vel = 0;
                    double integral = 0;

                    // The value from Evaluate becomes the displacement entry, and the function's
                    // derivative becomes the velocity entry.
                    displacements.Add(_functions[i].Evaluate(t, out vel, out integral));
                    velocities.Add(vel);
                }
            }
            for (int i = 0; i < 6; i++)
            { // Add dummy entries for acceleration variables because only position/position/orientation rates are needed.
                displacements.Add(Double.NaN);
                velocities.Add(Double.NaN);
            }
            firstDerivatives = velocities;
            return displacements;
        }
        #endregion

        #region Serialization

        public override void PreDeserialize()
        {
            base.PreDeserialize();
            // Detaches from the current children before they are replaced by the loaded list, so
            // the old functions no longer raise events here.
            foreach(IODEFunction fn in _functions)
            {
                fn.PersistableStateChanged -= new EventHandler(CustomODEFunction_PersistableStateChanged);
            }
        }
        /// <summary>
        /// Deserializes the child ODE functions.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            List<IODEFunction> functions = new List<IODEFunction>();
            // The loaded array takes the stored length, which may differ from six; EvaluateRates
            // always reads indexes 0 to 5.
            if (SerializationHelper.ReadGenericCollection(reader, "Functions", functions))
                _functions = functions.ToArray();
        }

        /// <summary>
        /// Serializes the function that defines this ODE.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);
            List<IODEFunction> functions = new List<IODEFunction>(_functions);
            SerializationHelper.WriteGenericCollection(writer, "Functions", functions);
        }

        public override void PostDeserialize()
        {
            base.PostDeserialize();
            // Attaches to the newly loaded children; this must run after
            // DeserializeCompoundTypeMembers has replaced the array.
            foreach (IODEFunction fn in _functions)
            {
                if (fn != null)
                    fn.PersistableStateChanged += new EventHandler(CustomODEFunction_PersistableStateChanged);
            }
        }
        #endregion serialization

        private IODEFunction[] _functions;
    }

    /// <summary>
    /// Implementation of a "factory pattern" type creation for the CustomODEFunction.
    /// </summary>
    public static class CustomODEFunctionFactory
    {
        /// <summary>
        /// Create with the values necessary to create a harmonic oscillator in each DOF.
        /// </summary>
        public static CustomODEFunction Harmonic6DOF(double[] amplitudes, double[] frequencies, double[] phases)
        {
            // All three arrays must have exactly six entries, one per DOF.
            if (6 != amplitudes.Length || 6 != frequencies.Length || 6 != phases.Length)
            {
                throw new ArgumentException("6 constants are required to define 6DOFs");
            }
            CustomODEFunction fn = new CustomODEFunction();
            for (int i = 0; i < fn.Length; i++)
            {
                // Each DOF gets a harmonic rate with zero offset; the frequency is used as the
                // angular frequency in the cosine.
                fn[i] = new HarmonicODEFunction(amplitudes[i], frequencies[i], phases[i]);
            }
            return fn;
        }
        /// <summary>
        /// Create with the 6 values necessary to define 6 constants.
        /// </summary>
        public static CustomODEFunction Constant6DOF(double[] constants)
        {
            if (6 != constants.Length)
            {
                throw new ArgumentException("6 constants are required to define 6DOFs");
            }
            CustomODEFunction fn = new CustomODEFunction();
            for (int i = 0; i < fn.Length; i++)
            {
                fn[i] = new ConstantODEFunction(constants[i]);
            }
            return fn;
        }
    }
}
