/*
 * A hydrostatic six degree of freedom rigid body, whose equations solve for its equilibrium. Every
 * constructor and deserialization binds a new hydrostatic equilibrium equation system to this
 * body. A load case, when given, seeds the initial state and center of mass, and the copy
 * constructor also brings over the other body's force model leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// A six degree of freedom rigid body. 
    /// </summary>
    public class SixDOFHydrostaticRigidBody : RigidBodyBase<SixDOFHydrostaticEquilibriumEquations>
    {
        public SixDOFHydrostaticRigidBody() : base()
        {
            _systemOfEquations = new SixDOFHydrostaticEquilibriumEquations(this);
        }

        public SixDOFHydrostaticRigidBody(IRigidBody other, ILoadCase loadCase = null)
            : base (other.Concept)
        {
            _systemOfEquations = new SixDOFHydrostaticEquilibriumEquations(this);
            // Without a load case, the equations keep the state they were built with at the body's
            // center of mass.
            if (loadCase != null)
            {
                Vector3DVal centerOfMass = new Vector3DVal(loadCase.InitialCenterOfMass);
                IList<double> rigidBodyState = loadCase.GetInitialStateVector(centerOfMass);
                // Initialize clears the equations' force models and uses the load case's center of
                // mass for both the center of mass and the center of flotation.
                _systemOfEquations.Initialize(rigidBodyState, centerOfMass);
            }

            // Each leaf of the source body is appended under its own name, and the same Data
            // object is appended along with it.
            foreach (ILeafTaxon leaf in other.ForceModelTaxonomy)
            {
                ForceModelTaxonomy.AppendChildTaxon(leaf.Name, leaf.Data);
            }

        }

        public SixDOFHydrostaticRigidBody(IConcept concept, ILoadCase loadCase = null)
            : base (concept)
        {
            _systemOfEquations = new SixDOFHydrostaticEquilibriumEquations(this);
            if (loadCase != null)
            {
                Vector3DVal centerOfMass = new Vector3DVal(loadCase.InitialCenterOfMass);
                IList<double> rigidBodyState = loadCase.GetInitialStateVector(centerOfMass);
                _systemOfEquations.Initialize(rigidBodyState, centerOfMass);
            }
        }


        public void EnableDegreesOfFreedom(IList<bool> enabledList)
        {
            // The flags cover every state variable (Count), not just the six degrees of freedom
            // taken by the equations' own EnableDegreesOfFreedom.
            if (enabledList.Count != _systemOfEquations.Count)
            {
                throw new ArgumentException("Length of enabledList does not match the number of equations");
            }
            _systemOfEquations.IsComputed = enabledList;
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            // After deserialization, the equations are rebuilt for this body, so any earlier
            // solver, force models or state set on them are replaced.
            _systemOfEquations = new SixDOFHydrostaticEquilibriumEquations(this);
        }
    }
}
