namespace Norsavan.ProductModel
{
    /// <summary>
    /// The performance object that controls the rotation of control surfaces about an
    /// axis.
    /// </summary>
    public enum ControlSurfaceActuatorType : int
    {
        /// <summary>
        /// FixedRate is the default value 0.
        /// </summary>
        FixedRate,
        VariableRate,
        AccelerationLimited
    }
}
