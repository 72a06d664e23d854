using FenleLio.Framework;

namespace FenleLio.Math
{
    /// <summary>
    /// This class supports extents in scripts as varaiable values and can be passed between methods and properties.
    /// Extents are immutable to avoid run-time problems passing one context.
    /// 
    /// Because scripts are ssubject to exceptions when the referenced variable is null, exceptions are ignored; all arithmetic operations
    /// return null for reference variables that are null.
    /// </summary>
    public interface IExtent1d : IPersistable, IImmutable
    {
        /// <summary>
        /// Minimum extent
        /// </summary>
        double Min { get; set; }
        /// <summary>
        /// Maximum extent
        /// </summary>
        double Max { get; set; }
        /// <summary>
        /// Spanning between Min and Max
        /// </summary>
        double Span { get;}
        /// <summary>
        /// Does extent define a valid interval?
        /// </summary>
        bool IsValid { get;}
        /// <summary>
        /// Change the extent to account for value.
        /// </summary>
        /// <param name="value"></param>
        void IncludeValue(double value);
        /// <summary>
        /// Does extent contain value?
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        bool ContainsValue(double value);
        /// <summary>
        /// Clamps value to this extent.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        double ClampValue(double value);
        /// <summary>
        /// Maps value onto this extent.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        double Evaluate(double value); // from 0 to 1
        /// <summary>
        /// Maps value inversely onto this extent.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        double Inversion(double value);  // from 1 to 0
        /// <summary>
        /// Are the extents distinct?
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        bool AreDisjoint(IExtent1d other);
        /// <summary>
        /// Is this extent contained in the other extent
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        bool IsContainedBy(IExtent1d other);
        /// <summary>
        /// Generate the union of 2 extents.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        IExtent1d Union(IExtent1d other);
        /// <summary>
        /// Generate the intersection of 2 extents.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        IExtent1d Intersection(IExtent1d other);
    }
}
