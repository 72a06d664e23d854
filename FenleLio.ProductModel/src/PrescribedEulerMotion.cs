/*
 * Drives an EulerDynamicState along a prescribed motion in which each of six DOFs follows a sine
 * about an offset. The sine can be scaled by an optional piecewise-linear ramp, and the first and
 * sixth DOFs can carry an extra constant rate. SetSingleDOF or SetAllDOF must be called once
 * before SetTime; RampMotions and the Xdot0/PsiDot0 rates may be set at any time. Each SetTime
 * call computes positions, velocities and accelerations for one time and passes them to
 * UpdateFromInertialAccelerations. All of this state is written and read back by the serialization
 * overrides.
 */
using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// A euler dynamic state whose motion in each DOF is prescribed by
    /// a harmonic function of time.
    /// </summary>
    public class PrescribedEulerMotion : EulerDynamicState
    {
        /// <summary>
        /// Constructor function.
        /// </summary>
        public PrescribedEulerMotion()
        {
            _x0 = new double[6];
            _amp = new double[6];
            _omega = new double[6];
            _phase = new double[6];
            _xDot0 = 0;
            _psiDot0 = 0;
            _isInitialized = false;
            _rampTimes = new double[4];
            _useRamp = false;
        }

        /// <summary>
        /// Sets the motion parameters.
        /// The motion for DOF i at time t will be described by this function:
        /// x(t) = x0[i] + x*sin(omega*t + phase).
        /// </summary>
        public bool SetSingleDOF(int dof, double x0, double x, double omega, double phase)
        {
            if (_isInitialized)
            {
                throw new System.NotSupportedException("PrescribedEulerMotion being initialized twice.");
            }
            // DOF numbers are 1-based, so dof 1..6 maps to array slots 0..5. Only that slot is
            // filled and the other five stay at zero, yet the object is then marked initialized,
            // so any later call to either setter throws.
            int i = dof - 1;
            _x0[i] = x0;
            _amp[i] = x;
            _omega[i] = omega;
            _phase[i] = phase;
            _isInitialized = true;

            return _isInitialized;
        }
        /// <summary>
        /// Sets the motion parameters for all 6DOF.
        /// The motion for DOF i at time t will be described by this function:
        /// x[i](t) = x0[i] + x[i]*sin(omega[i]*t + phase[i]).
        /// </summary>
        public bool SetAllDOF(double[] x0, double[] x, double[] omega, double[] phase)
        {
            if (_isInitialized)
            {
                throw new System.NotSupportedException("PrescribedEulerMotion being initialized twice.");
            }
            // All four arrays must have exactly six entries. This check comes after the
            // initialized check, so a repeated call throws NotSupportedException whatever the
            // arrays hold.
            if (6 != x0.Length || 6 != x.Length || 6 != omega.Length || 6 != phase.Length)
            {
                throw new System.ArgumentException("Setting all DOF's requires arrays of length 6.");
            }

            for (int i = 0; i < 6; i++)
            {
                _x0[i] = x0[i];
                _amp[i] = x[i];
                _omega[i] = omega[i];
                _phase[i] = phase[i];
            }
            _isInitialized = true;

            return _isInitialized;
        }

        public void SetTime(double time)
        {
            if(!_isInitialized)
            {
                throw new System.NotSupportedException("PrescribedEulerMotion has not been initialized.");
            }

            double[] x_t = new double[6];
            double[] xDot_t = new double[6];
            double[] xDotDot_t = new double[6];

            // Without a ramp the full amplitude is used; with one, scale lies in 0..1 and
            // multiplies amplitude, velocity and acceleration alike.
            double scale = 1.0;
            if (_useRamp)
            {
                scale = RampFactor(time);
            }
            for (int i = 0; i < 6; i++)
            {
                // These are the analytic derivatives of x0 + s*A*sin(omega*t + phase) with s held
                // fixed. For example, A=2, omega=1, phase=0, t=pi/2, s=1 gives x=x0+2, xDot=0,
                // xDotDot=-2.
                double wt_p = _omega[i]*time+_phase[i];
                x_t[i] = _x0[i] + scale*_amp[i]*System.Math.Sin(wt_p);
                xDot_t[i] = scale*_omega[i]*_amp[i]*System.Math.Cos(wt_p);
                xDotDot_t[i] = -scale*_omega[i]*_omega[i]*_amp[i]*System.Math.Sin(wt_p);
            }
            // The constant rates add linear drift to DOF 1 and DOF 6 and add the same rate to
            // their velocities; their accelerations are unchanged because the rates are constant.
            x_t[0] += _xDot0*time;
            x_t[5] += _psiDot0*time;

            xDot_t[0] += _xDot0;
            xDot_t[5] += _psiDot0;

            UpdateFromInertialAccelerations(time, x_t, xDot_t, xDotDot_t);

            return;
        }

        /// <summary>
        /// Constant rate added to DOF 1; it is read on every SetTime, so a change takes effect on
        /// the next call.
        /// </summary>
        public double Xdot0
        {
            set { _xDot0 = value; }
            get { return _xDot0; }
        }

        public double PsiDot0
        {
            set { _psiDot0 = value; }
            get { return _psiDot0; }
        }

        /// <summary>
        /// Piecewise-linear envelope over the four breakpoints: 0 before the first, rising to 1 at
        /// the second, holding 1 until the third, then falling back to 0 at the fourth. With times
        /// {0, 2, 8, 10}, t=1 gives 0.5 and t=9 gives 1 - 1/2 = 0.5.
        /// </summary>
        double RampFactor(double time)
        {
            double retVal = 0;

            if (time < _rampTimes[0])
            {
                retVal = 0;
            }
            else if (time < _rampTimes[1])
            {
                retVal = (time - _rampTimes[0]) / (_rampTimes[1] - _rampTimes[0]);
            }
            else if (time < _rampTimes[2])
            {
                retVal = 1;
            }
            else if (time < _rampTimes[3])
            {
                retVal = 1 - ((time - _rampTimes[2]) / (_rampTimes[3] - _rampTimes[2]));
            }
            else
            {
                retVal = 0;
            }

            // Any result outside 0..1 throws rather than scaling the motion up or flipping its
            // sign.
            if (retVal <0 || retVal > 1)
            {
                throw new System.ArgumentOutOfRangeException("Bad ramp values in PrescribedEulerMotion.");
            }

            return retVal;
        }

        /// <summary>
        /// Expands one to four times into the four breakpoints and enables the ramp; any other
        /// count disables it. One value T ramps up from 0 to T and never down, and two values give
        /// the start and end of the ramp-up. Three values share the middle time, so {0, 2, 5}
        /// becomes {0, 2, 2, 5}, with no plateau.
        /// </summary>
        public bool RampMotions(double[] rampTimes)
        {
            _useRamp = true;
            // Check to see that the times make sense.
            if (rampTimes.Length == 1)
            {
                _rampTimes[0] = 0;
                _rampTimes[1] = rampTimes[0];
                _rampTimes[2] = Double.PositiveInfinity;
                _rampTimes[3] = Double.PositiveInfinity;
            }
            else if (rampTimes.Length == 2)
            {
                _rampTimes[0] = rampTimes[0];
                _rampTimes[1] = rampTimes[1];
                _rampTimes[2] = Double.PositiveInfinity;
                _rampTimes[3] = Double.PositiveInfinity;
            }
            else if (rampTimes.Length == 3)
            {
                _rampTimes[0] = rampTimes[0];
                _rampTimes[1] = rampTimes[1];
                _rampTimes[2] = rampTimes[1];
                _rampTimes[3] = rampTimes[2];
            }
            else if (rampTimes.Length == 4)
            {
                _rampTimes[0] = rampTimes[0];
                _rampTimes[1] = rampTimes[1];
                _rampTimes[2] = rampTimes[2];
                _rampTimes[3] = rampTimes[3];
            }
            else
            {
                _useRamp = false;
            }

            // The ordering check runs on the stored breakpoints in every case, including when the
            // count was rejected. A decreasing pair disables the ramp and throws, but the
            // breakpoints already written stay in place.
            for(int i = 0; i < 3; i++)
            {
                if(_rampTimes[i+1] < _rampTimes[i])
                {
                    _useRamp = false;
                    throw new System.ArgumentException("Bad ramp values in PrescribedEulerMotion.");
                }
            }

            return _useRamp;
        }

        #region Serialization Methods
        /// <summary>
        /// Serializes other simple member variables.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The scalar rates and both flags are saved too, so a restored object keeps its
            // initialized state and its ramp.
            writer.WriteValueCollection("X0", _x0);
            writer.WriteValueCollection("Amp", _amp);
            writer.WriteValueCollection("Omega",  _omega);
            writer.WriteValueCollection("Phase", _phase);
            writer.WriteValue("XDot0", _xDot0);
            writer.WriteValue("PsiDot0", _psiDot0);
            writer.WriteValue("IsInitialized", _isInitialized);
            writer.WriteValueCollection("RampTimes", _rampTimes);
            writer.WriteValue("UseRamp", _useRamp);
        }
        /// <summary>
        /// Deserializes the simple member variables.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // One list is reused and cleared after each read so each array gets only its own
            // values. An array is replaced only when its key is read, and it takes whatever length
            // was stored.
            List<double> doubles = new List<double>();
            if (reader.ReadValueCollection("X0", doubles))
                _x0 = doubles.ToArray();
            doubles.Clear();
            if (reader.ReadValueCollection("Amp", doubles))
                _amp = doubles.ToArray();
            doubles.Clear();
            if (reader.ReadValueCollection("Omega", doubles))
                _omega = doubles.ToArray();
            doubles.Clear();
            if (reader.ReadValueCollection("Phase", doubles))
                _phase = doubles.ToArray();
            doubles.Clear();
            // These are passed as out arguments, so each field is assigned by the reader call
            // whether or not the key is found.
            reader.ReadValue("XDot0", out _xDot0);
            reader.ReadValue("PsiDot0", out _psiDot0);
            reader.ReadValue("IsInitialized", out _isInitialized);
            if (reader.ReadValueCollection("RampTimes", doubles))
                _rampTimes = doubles.ToArray();
            doubles.Clear();
            reader.ReadValue("UseRamp", out _useRamp);
        }
        #endregion

        /// <summary>
        /// Per-DOF motion parameters, indexed by DOF number minus one.
        /// </summary>
        private double[] _x0;
        private double[] _amp;
        private double[] _omega;
        private double[] _phase;
        private double _xDot0;
        private double _psiDot0;
        private bool _isInitialized;
        /// <summary>
        /// Four ramp breakpoints in time order, as laid out by RampMotions.
        /// </summary>
        private double[] _rampTimes;
        private bool _useRamp;

    }
}
