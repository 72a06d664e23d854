namespace FenleLio.Math
{
    /// <summary>
    /// Used to define an estimator of the mean value and the variance of a value.
    /// </summary>
    /// <seealso cref="Monitor"/>
    public interface IEstimator
    {
        /// <summary>
        /// Used to evaluate the estimator to obtain the mean and variance.
        /// </summary>
        /// <param name="context">The context containing all the necessary runtime variables.</param>
        /// <param name="meanEstimatingExpression">Expression that estimates the mean.</param>
        /// <param name="varianceEstimatingExpression">Expression that estimates the variance.</param>
        /// <param name="variance">The variance output.</param>
        /// <returns>The mean estimate.</returns>
        double Evaluate(IEstimatorContext context, string meanEstimatingExpression, string varianceEstimatingExpression, out double variance);

        /// <summary>
        /// Used to evaluate the estimator to obtain the mean, but not the variance.
        /// </summary>
        /// <param name="context">The context containing all the necessary runtime variables.</param>
        /// <param name="meanEstimatingExpression">Expression that estimates the mean.</param>
        /// <returns>The mean estimate.</returns>
        double Evaluate(IEstimatorContext context, string meanEstimatingExpression);

    }
}
