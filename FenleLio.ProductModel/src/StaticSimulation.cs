/*
 * A simulation whose step updates every rigid body once from its system of equations' current
 * state vector, passing along a cap on solution steps that defaults to 100. DoWork is the
 * background-worker handler: its argument must be an AutoResetEvent, which it blocks on while
 * recording is paused. It cancels the work when the status is Stopping and otherwise runs one
 * step. The cap is persisted under the key "maxSolutionSteps".
 */
using System.ComponentModel;
using FenleLio.Framework;
using FenleLio.Framework.Business;

namespace FenleLio.ProductModel
{
    public class StaticSimulation : SimulationBase
    {
        protected int _maxSolutionSteps;

        public StaticSimulation() : base()
        {
            _maxSolutionSteps = 100;
        }

        public int MaxSolutionSteps
        {
            get
            {
                return _maxSolutionSteps;
            }
            set
            {
                // Zero or negative values are ignored without raising a change notification, so
                // the cap stays at least 1 when set through this property.
                if (value > 0)
                {
                    _maxSolutionSteps = value;
                    RaiseNotifyPersistablePropertyChanged(nameof(MaxSolutionSteps));
                }
            }
        }

        protected override void StepSafely()
        {
            foreach (IRigidBody body in Bodies)
            {
                body.Update(body.SystemOfEquations.StateVector, _maxSolutionSteps);
            }
        }

        protected override void DoWork(object sender, DoWorkEventArgs e)
        {
            if (e == null || !(e.Argument is System.Threading.AutoResetEvent reset))
                throw new System.InvalidOperationException("Null reset event in DoWork handler.");

            // The status is read once. After a paused wait it is not read again, so on resume the
            // Stopping check below sees the paused value and one step still runs.
            var status = CurrentStatus;

            if (status == SimulationStatus.RecordingPaused || status == SimulationStatus.RecordingSynchronousPaused)
            {
                reset.WaitOne();
            }

            if (status == SimulationStatus.Stopping)
            {
                e.Cancel = true;
                return;
            }

            StepSafely();
            if (e != null)
                e.Result = null;
        }

        #region FenleLio.Framework.IPersisable implementation
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);

            // If the key is absent, the current value (100 for a new instance) is kept. A read
            // value bypasses the property's positive-only check and raises no notification.
            if (reader.ReadValue("maxSolutionSteps", out int value))
            {
                _maxSolutionSteps = value;
            }
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            // The key must match the one read in DeserializeSimpleTypeMembers.
            writer.WriteValue("maxSolutionSteps", _maxSolutionSteps);
        }
        #endregion
    }
}
