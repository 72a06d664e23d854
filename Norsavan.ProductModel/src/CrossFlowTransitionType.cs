namespace Norsavan.ProductModel
{
    /// <summary>
    /// Defines the types of cross-flow drag transition that can be used in calculation
    /// of craft resistance.
    /// </summary>
    public enum CrossFlowTransitionType : int
    {
        /// <summary>
        /// The transition does not exist.
        /// </summary>
        None=-1,

        /// <summary>
        /// The transition from two- to three-dimensional drag is abrupt, i.e.
        /// 1 for B/T exactly less than 1.0, 3.6 for B/T exactly greater than 1.0.
        /// </summary>
        Step
    }
}
