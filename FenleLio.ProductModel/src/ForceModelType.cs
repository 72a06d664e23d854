using System;

using FenleLio.Framework;

namespace FenleLio.ProductModel
{
    ///<summabstract>
    ///This attribute is used by an IControlLaw to specify the specific object
    ///that will instantiate a control force generator.
    ///</summabstract>
    ///<remarks>
    ///For example:
    ///[ForceModelTypeAttribute(typeof(RigidBody))]
    ///public class Control : ControlMomentGenerator
    ///{...}
    ///
    ///The Java equivalent is
    ///public class Control extends ControlMomentGenerator 
    ///{}
    ///RigidBody.class.postInfo(ForceModelType.class,Control.class);
    ///
    ///The assumption in this class is that there is only one type per interface
    /// per primary class.
    ///</remarks>
    public class ForceModelTypeAttribute : InstanceAttributeValueTypeBase<Type>
    {
        ///<inheritdoc/>
        public ForceModelTypeAttribute()
            : base()
        { }


        ///<inheritdoc/>
        public ForceModelTypeAttribute(Type forceModelType)
            : base(forceModelType)
        {
            // Rejects any type that does not implement an interface named IForceModel. A null type
            // throws a null reference exception here.
            if (null == forceModelType.GetInterface("IForceModel"))
                throw new System.ArgumentException("Type argument passed into "
                    + "ForceModelTypeAttribute constructor does not implement "
                    + "IForceModel.");
        }
    }
    ///<summabstract>
    ///This is an exclusionary attribute which prevents the ForceModelTypeAttribute
    ///from being set in the assembly for the designated type.
    ///</summabstract>
    ///<remarks>
    ///This needs to be used to anticipate the case where any
    ///type explicitly registers a class, only two classes are complimentary,
    ///and one of the types is derivable from the other. If the type is taken as
    ///derived from its root, then the inherited descriptor attribute value is not
    ///what is desired. For instance, in a standard 6-dof dynamic system the
    ///problem would arise when a force model is complimentary to a rigid body
    ///and registered, but then derived classes from the rigid body are complimentary,
    ///but derive from the contributing one.
    ///
    ///However only the explicit inheritance is prevented due to the non-inheritance
    ///of assembly attributes, so cases where additional derivations obscure the
    ///desired attribute setting will still be a problem.
    ///</remarks>
    public class IsNotRegisteredForceModelAttribute : Attribute
    {
        ///<inheritdoc/>
        public IsNotRegisteredForceModelAttribute()
            : base()
        { }

    }
}
