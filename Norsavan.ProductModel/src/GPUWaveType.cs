namespace Norsavan.ProductModel
{
    /// <summary>
    /// Determine which GPU library to use for accelerating the solution of the nonlinear body RAO environment.
    /// </summary>
    public enum GPUWaveType : int
    {
        /// <summary>
        /// No GPU fluid dynamics algorithm.
        /// </summary>
        None=0,
        /// <summary>
        /// Use the NVidia CUDA interface to accelerate the solution of the nonlinear potential on a craft for
        /// determination of its first-order RAOs and added mass.
        /// </summary>
        Cuda=1,
        /// <summary>
        /// Sits between Cuda and OpenCL1 and carries no description of its own.
        /// </summary>
        OpenCL0=2,
        /// <summary>
        /// Use the OpenCL interface to accelerate the solution of the nonlinear potential on a craft for
        /// determination of its first-order RAOs and added mass.
        /// </summary>
        OpenCL1=3,
        /// <summary>
        /// Use the Cloo(OpenCL) interface to accelerate the solution of the nonlinear potential on a craft for
        /// determination of its first-order RAOs and added mass.
        /// </summary>
        Cloo=4
    }
}
