/*
 * Names four coordinate-system choices, numbered 0 to 3 in declared order.
 */
namespace Norsavan.ProductModel
{
    public enum ShipConceptCoordinateSystemType
    {
        BaselineCenterPlaneFwdPerp, BaselineCenterPlaneAftPerp, Simulation, WaterlineCenterPlaneMidShip
    }
}
