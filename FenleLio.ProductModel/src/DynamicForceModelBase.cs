using System;
using System.Collections.Generic;
using System.ComponentModel;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    /// <summary>
    /// abstract base class for force models that perhaps require preevaluation and which define an added mass added to the body being integrated.
    /// The added mass matrix is defined in the same coordinate frame as the force and moment vectors.
    /// </summary>
    public abstract class DynamicForceModelBase : ForceModelBase, IDynamicForceModel
    {

        #region IDynamicForceModel interface

        #region IDynamicForceModel properties

        /// <summary>
        /// Returns true if this force model has added mass.
        /// The default is false. Override in derived classes that could have added mass.
        /// </summary>
        public virtual bool HasAddedMass
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if this force model requires preevaluation.
        /// The default is false. Override in derived classes that could need preevaluation.
        /// </summary>
        public virtual bool RequiresPreEvaluation
        {
            get { return false; }
        }
        #endregion IDynamicForceModel properties

        #region IDynamicForceModel methods

        /// <summary>
        /// Defines the evaluation on each timestep that will be performed before the actual evaluation.
        /// </summary>
        /// <param name="dynamicState">Gives the dynamic state defining the motion of the body. Used for common properties.</param>
        public virtual void PreEvaluate(IDynamicState dynamicState)
        {
            if (dynamicState == null)
            {
                throw new ArgumentNullException("dynamicState");
            }
            int stepCount = 0;
            if (_body != null && _body.OwningSimulation != null)
	        {
                stepCount = _body.OwningSimulation.StepCount;
	        }
            // With no owning simulation the step count stays 0, and 0 % base is 0, so a detached
            // model always pre-evaluates. Every step below the base also runs, so the first base
            // steps are never skipped; with a base of 3, steps 0, 1, 2, 3, 6 and 9 run.
            if (stepCount < _evaluateModulusBase ||
                stepCount % _evaluateModulusBase == 0)
            {
                InternalPreEvaluate(dynamicState);
            }
        }

        /// <summary>
        /// Defines the evaluation on each timestep that will be performed before the actual evaluation.
        /// </summary>
        /// <param name="dynamicState">Gives the dynamic state defining the motion of the body. Used for common properties.</param>
        public virtual void InternalPreEvaluate(IDynamicState dynamicState)
        {
            // Overrides may call this base for the argument check, and it does nothing else.
            // Callers outside PreEvaluate bypass the modulus schedule.
            if (dynamicState == null)
            {
                throw new ArgumentNullException("dynamicState");
            }
        }

        /// <summary>
        /// Get or set the evaluation modulus base, i.e. the number of simulation timesteps between complete re-evaluation of the force model.
        /// For force models that require preevaluation, the modulus base applies to preevaluate rather than evaluate calls.
        /// </summary>
        [Description("Get or set the evaluation modulus base, i.e. the number of simulation timesteps between complete re-evaluation of the force model." +
            "For force models that require preevaluation, the modulus base applies to preevaluate rather than evaluate calls.")]
        public virtual int EvaluateModulusBase
        {
            get
            {
                return _evaluateModulusBase;
            }
            set
            {
                // Zero and negative values are silently ignored, so the base stays at least 1 and
                // the modulo in PreEvaluate and Evaluate cannot divide by zero.
                if (value > 0)
                {
                    _evaluateModulusBase = value;
                }
            }
        }

        /// <summary>
        /// Evaluate generates added force, moment, and added mass. Evaluation is done in a specified output reference frame.
        /// </summary>
        /// <param name="outputFrame">The output force and moment and added mass matrix are defined at the origin of this coordinate frame
        /// with components defined along the unit vectors of this coordinate frame.</param>
        /// <param name="dynamicState">Gives the dynamic state defining the motion of the body.</param>
        /// <param name="force">Force exerted by the model.</param>
        /// <param name="moment">Moment exerted by the model.</param>
        /// <param name="addedMass">Added mass matrix.</param>
        public void Evaluate(CoordinateFrame outputFrame, IDynamicState dynamicState, out Vector3DVal force, out Vector3DVal moment,
            out IMatrix addedMass)
        {
            // This converts the frame to a placement so that both overloads share the caching
            // logic.
            IAxis2Placement evaluatePlacement = ForceModelBase.CoordinateFrameToPlacement(outputFrame, dynamicState);
            Evaluate(evaluatePlacement, dynamicState, out force, out moment, out addedMass);
        }

        /// <summary>
        /// Evaluate generates force, moment, and added mass in the given frame. A complete evaluation is performed when the model requires preevaluation
        /// or on the timesteps selected by the evaluation modulus base; otherwise the last evaluated force, moment and added mass are returned.
        /// </summary>
        /// <param name="worldToEvaluate">The placement in which force and moment are evaluated.</param>
        /// <param name="dynamicState">Gives the dynamic state defining the motion of the body.</param>
        /// <param name="force">Force exerted by the model.</param>
        /// <param name="moment">Moment exerted by the model.</param>
        /// <param name="addedMass">Added mass matrix.</param>
        public void Evaluate(IAxis2Placement worldToEvaluate, IDynamicState dynamicState, out Vector3DVal force, out Vector3DVal moment,
            out IMatrix addedMass)
        {
            if (dynamicState == null)
            {
                throw new ArgumentNullException("dynamicState");
            }
            int stepCount = 0;
            if (_body != null && _body.OwningSimulation != null)
            {
                stepCount = _body.OwningSimulation.StepCount;
            }
            // Models that require pre-evaluation always evaluate fully here, because their modulus
            // base throttles PreEvaluate instead. Otherwise this uses the same step rule as
            // PreEvaluate: with a base of 4, steps 0 to 3, then 4, 8 and 12 evaluate.
            if (RequiresPreEvaluation || stepCount < _evaluateModulusBase ||
                stepCount % _evaluateModulusBase == 0)
            {
                Evaluate(worldToEvaluate, dynamicState, out force, out moment);
                // The added mass is always the stored matrix, including after a full evaluation;
                // this method never recomputes it.
                addedMass = _outMatrix;
            }
            else
            {
                // Between full evaluations the cached force and moment from the last complete
                // evaluation are returned, even if the placement or state has changed since.
                force = _force;
                moment = _moment;
                addedMass = _outMatrix;
            }
        }

        #endregion IDynamicForceModel methods

        #endregion IDynamicForceModel interface

        /// <summary>
        /// Provide access to the added mass matrix as an element
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public override IDictionary<string, IElement> Elements
        {
            get
            {
                IDictionary<string, IElement> elements = base.Elements;
                // This adds to the dictionary returned by the base, so every read of Elements
                // relies on the base building a new dictionary each time. Reusing one would make
                // Add throw on the second read because the key already exists.
                elements.Add("AddedMass", new Element<IMatrix>(true, true, this.EvaluateOutMatrix, this._outMatrixDescriptor));
                return elements;
            }
        }

        /// <summary>
        /// (Internal) Evaluation modulus base, i.e. the number of simulation timesteps between complete re-evaluation of the force model.
        /// </summary>
        [NoAutoInitialize]
        protected int _evaluateModulusBase = 1;

    }
}
