namespace FenleLio.Math
{
    /// <summary>
    /// Interface that allows some limited flexibility for the TriArray construct.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IAssignOperators<T>
    {
        /// <summary>
        /// a[i] = a[i] + b[i]
        /// </summary>
        /// <param name="other"></param>
        void AssignAdd(T other);
        /// <summary>
        /// a[i] = a[i] * b[i]
        /// </summary>
        /// <param name="other"></param>
        void AssignMul(T other);
        /// <summary>
        /// a[i] = S * a[i]
        /// </summary>
        /// <param name="scale"></param>
        void AssignScale(double scale);
        /// <summary>
        /// a[i] = S * a[i] + b[i]
        /// </summary>
        /// <param name="other"></param>
        /// <param name="scale"></param>
        void AssignAddScale(T other, double scale);
    }
}
