/*
 * Implements IWaveEnvironment by forwarding every member to one wrapped inner environment. A
 * subclass changes selected results by overriding the virtual members and calling the base
 * versions to get the unmodified values. The inner reference is the only state held here. It comes
 * from the constructor or, after the parameterless constructor, from
 * DeserializeCompoundTypeMembers, which has to run before any member is used. Property setters
 * write through to the inner object rather than storing values locally, and serialization stores
 * the inner environment as a nested instance so it is restored with the wrapper.
 */
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public abstract class WaveEnvironmentWrapper: EntityBase, IWaveEnvironment
    {
        /// <summary>
        /// Every member forwards to this object; it is set at construction or during
        /// deserialization.
        /// </summary>
        private IWaveEnvironment _innerWaveEnvironment;

        /// <summary>
        /// Leaves the inner environment null for the serializer to fill in. Every forwarding member
        /// dereferences it, so DeserializeCompoundTypeMembers must assign it before any member is
        /// called.
        /// </summary>
        public WaveEnvironmentWrapper()
        {
            _innerWaveEnvironment = null;
        }

        public WaveEnvironmentWrapper(IWaveEnvironment innerWaveEnvironment)
        {
            _innerWaveEnvironment = innerWaveEnvironment;
        }

        #region IWaveEnvironment Members
        /// <summary>
        /// Returns the inner environment's stateful wave system unchanged, so results a subclass
        /// alters by overriding the evaluation methods are not reflected in the returned object.
        /// </summary>
        public virtual IWaveSystem GetStateful(double t)
        {
            return _innerWaveEnvironment.GetStateful(t);
        }


        /// <summary>
        /// The out values come straight from the inner environment; an override can call this first
        /// and then rescale the outputs before returning.
        /// </summary>
        public virtual void EvaluateAll(double x, double y, double z, double t,
            out double depth, out double pressure, out Vector3DVal orbitalVelocity, out Vector3DVal orbitalAcceleration)
        {
            _innerWaveEnvironment.EvaluateAll(x, y, z, t,
                out depth, out pressure, out orbitalVelocity, out orbitalAcceleration);
        }


        public virtual Vector3DVal EvaluateOrbitalVelocity(
            double x, double y, double z, double t,
            IFunction<double, double> filter = null)
        {
            return _innerWaveEnvironment.EvaluateOrbitalVelocity(x, y, z, t, filter);
        }


        public virtual Vector3DVal EvaluateOrbitalVelocityAtFreeSurface(double x, double y, double t)
        {
            return _innerWaveEnvironment.EvaluateOrbitalVelocityAtFreeSurface(x, y, t);
        }


        public virtual double EvaluatePressure(double x, double y, double z, double t)
        {
            return _innerWaveEnvironment.EvaluatePressure(x, y, z, t);
        }


        public virtual double EvaluateWaveHeight(double x, double y, double t)
        {
            return _innerWaveEnvironment.EvaluateWaveHeight(x, y, t);
        }

        public virtual double GetDepth(double x, double y, double z, double t)
        {
            return _innerWaveEnvironment.GetDepth(x, y, z, t);
        }


        /// <summary>
        /// Both the getter and the setter go to the inner environment, so a value set here changes
        /// the wrapped object itself and is seen by anything else that holds it.
        /// </summary>
        public virtual double RampTime
        {
            get
            {
                return _innerWaveEnvironment.RampTime;
            }
            set
            {
                _innerWaveEnvironment.RampTime = value;
            }
        }

        public virtual double RampAmplitude(double t)
        {
            return _innerWaveEnvironment.RampAmplitude(t);
        }

        public virtual WaveDirectionType DirectionType
        {
            get { return _innerWaveEnvironment.DirectionType; }
        }

        public virtual double Beta
        {
            get { return _innerWaveEnvironment.Beta; }
        }

        public virtual GravityWaveType WaveType
        {
            get { return _innerWaveEnvironment.WaveType; }
        }

        public virtual int WaveCount
        {
            get { return _innerWaveEnvironment.WaveCount; }
        }

        public virtual IList<IWaveComponent> WaveComponents
        {
            get { return _innerWaveEnvironment.WaveComponents; }
        }

        public virtual IList<double> GetFrequencyContent()
        {
            return _innerWaveEnvironment.GetFrequencyContent();
        }


        public virtual double ModalFrequency
        {
            get { return _innerWaveEnvironment.ModalFrequency; }
        }

        public virtual double SigWaveHeight
        {
            get { return _innerWaveEnvironment.SigWaveHeight; }
        }

        public virtual double ModalEncounterFrequency(double speed, double psi)
        {
            return _innerWaveEnvironment.ModalEncounterFrequency(speed, psi);
        }

        public virtual CalmWaterEnvironment GetEquivalentCalmWater() { return _innerWaveEnvironment.GetEquivalentCalmWater(); }

        #endregion

        #region IEnvironment Members
        /// <summary>
        /// Like the other setters in this region, this one writes into the inner environment's
        /// state instead of keeping a separate value in the wrapper.
        /// </summary>
        public virtual FluidProperties FluidProperties
        {
            get { return _innerWaveEnvironment.FluidProperties; }
            set { _innerWaveEnvironment.FluidProperties = value; }
        }

        public virtual Gravity Gravity
        {
            get { return _innerWaveEnvironment.Gravity; }
            set { _innerWaveEnvironment.Gravity = value; }
        }

        public virtual double MeanWaterDepth
        {
            get { return _innerWaveEnvironment.MeanWaterDepth; }
        }

        public virtual WheelerStretchingType WheelerStretch
        {
            get { return _innerWaveEnvironment.WheelerStretch; }
            set { _innerWaveEnvironment.WheelerStretch = value; }
        }

        public virtual bool IncludeSecondOrderFKPressure
        {
            get { return _innerWaveEnvironment.IncludeSecondOrderFKPressure; }
            set { _innerWaveEnvironment.IncludeSecondOrderFKPressure = value; }
        }

        /// <summary>
        /// Not virtual, so a subclass cannot replace the wave system exposed here; it always comes
        /// from the inner environment.
        /// </summary>
        public IWaveSystemExtended WaveSystem
        {
            get { return _innerWaveEnvironment.WaveSystem; }
        }

        /// <summary>
        /// Casts the inner environment to IEnvironment and calls that interface's member on it;
        /// Initialize below does the same.
        /// </summary>
        public virtual bool Evaluate(IEnvironmentState state)
        {
            return (_innerWaveEnvironment as IEnvironment).Evaluate(state);
        }

        public virtual bool Initialize(IEnumerable<IEnvironment> environments)
        {
            return (_innerWaveEnvironment as IEnvironment).Initialize(environments);
        }
        #endregion

        /// <summary>
        /// Writes the base members first, then the inner environment as a nested instance under the
        /// key "InnerWaveEnvironment". The reader below looks it up by that same key.
        /// </summary>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer)
        {
            base.SerializeCompoundTypeMembers(writer);

            writer.WriteSerializableInstance("InnerWaveEnvironment", _innerWaveEnvironment);
        }

        /// <summary>
        /// If the entry is missing, the field keeps its current value. An instance that is not an
        /// IWaveEnvironment becomes null through the as cast.
        /// </summary>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader)
        {
            base.DeserializeCompoundTypeMembers(reader);
            IFenleLioSerializable ihs;
            if (reader.ReadAndCreateInstance("InnerWaveEnvironment", out ihs))
                _innerWaveEnvironment = ihs as IWaveEnvironment;
        }
    }
}
