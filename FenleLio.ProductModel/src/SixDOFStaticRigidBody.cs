/*
 * Ties one rigid body to its own static equilibrium equation set, which every constructor creates
 * with the body itself and deserialization builds again. Degrees of freedom are enabled by writing
 * a full IsComputed list straight into those equations.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework; using FenleLio.Framework.Business;
using FenleLio.Geometry;
using FenleLio.Math;

namespace FenleLio.ProductModel
{
    public class SixDOFStaticRigidBody : RigidBodyBase<SixDOFStaticEquilibriumEquations>
    {
        #region Constructors
        public SixDOFStaticRigidBody():base()
        {
            _systemOfEquations = new SixDOFStaticEquilibriumEquations(this);
        }
        public SixDOFStaticRigidBody(IConcept concept):base(concept)
        {
            _systemOfEquations = new SixDOFStaticEquilibriumEquations(this);
        }

        #endregion

        public void EnableDegreesOfFreedom(IList<Boolean> enabledList)
        {
            // Unlike the six-flag method on the equations, this takes one flag per state entry and
            // assigns the list as given.
            if(enabledList.Count != _systemOfEquations.Count)
            {
                throw new ArgumentException("Length of enabledList does not match the number of equations");
            }
            _systemOfEquations.IsComputed = enabledList;
        }


        /// <summary>
        /// The Body has a SixDOF systemofEquations.
        /// Need to both set the values, and reinitialize the systemofequations. (remake it)
        /// </summary>
        /// <param name="reader"></param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            // The base reads the stored members first; the equations are then rebuilt, so they
            // start with a fresh state and an empty force model list.
            base.DeserializeSimpleTypeMembers(reader);
            _systemOfEquations = new SixDOFStaticEquilibriumEquations(this);
        }
    }
}
