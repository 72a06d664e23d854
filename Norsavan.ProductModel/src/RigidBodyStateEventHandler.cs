/*
 * Delegate for events that carry a rigid body state in RigidBodyStateEventArgs.
 */
using FenleLio.ProductModel;
using FenleLio.Geometry;

namespace Norsavan.ProductModel
{
    public delegate void RigidBodyStateEventHandler(object sender, RigidBodyStateEventArgs e);
}
