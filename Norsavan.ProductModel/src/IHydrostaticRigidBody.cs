/*
 * Defines a rigid body with attributes and annotations that raises BodyStateChanged, exposes its
 * load case and can be told that a righting analysis has started.
 */
using FenleLio.Framework;
using FenleLio.ProductModel;

namespace Norsavan.ProductModel
{
    public interface IHydrostaticRigidBody : IRigidBody, IAttributedPersistable, IAnnotatable
    {
        event RigidBodyStateEventHandler BodyStateChanged;

        ILoadCase LoadCase { get; }

        void RightingAnalysisStarted();
    }
}
