using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FenleLio.Framework
{
    /// <summary>
    /// Conversion methods that are not easily accomplished using C#'s simple conversion techniques.
    /// </summary>
    public class Converters
    {
        /// <summary>
        /// Convert from a typed list, dictionary, or other enumerable into an untyped enumerable.
        /// </summary>
        public static IEnumerable<object> Shim(IEnumerable enumerable)
        {
            // Iteration is deferred: nothing is read from the source until the result is
            // enumerated, and changes to the source before then are visible.
            foreach ( object o in enumerable )
            {
                yield return o;
            }
            yield break;
        }

        /// <summary>
        /// Convert from an untyped list, dictionary, or other enumerable to a typed enumerable.
        /// </summary>
        /// <typeparam name="T">The type to convert to.</typeparam>
        public static IEnumerable<T> Shim<T>(IEnumerable enumerable)
        {
            foreach ( object o in enumerable )
            {
                // Each cast happens as the item is reached, so an item of the wrong type throws
                // partway through enumeration, after earlier items were already returned.
                yield return (T) o;
            }
            yield break;
        }

        /// <summary>
        /// Convert from an untyped enumerable to a typed enumerable using a delegate
        /// </summary>
        /// <typeparam name="T">The type to convert to.</typeparam>
        public static IEnumerable<T> Shim<T>(IEnumerable enumerable, Converter<object, T> convert)
        {
            foreach ( object o in enumerable )
            {
                // The delegate runs once per item at enumeration time, and again on every
                // re-enumeration.
                yield return convert(o);
            }
            yield break;
        }

        /// <summary>
        /// Convert from a typed enumerable to another typed enumerable using a delegate
        /// </summary>
        public static IEnumerable<TOutput> Shim<TInput, TOutput>(IEnumerable<TInput> enumerable, Converter<TInput, TOutput> convert)
        {
            // Same deferred behaviour as the untyped overloads; a null source throws only when
            // enumeration begins.
            foreach (TInput o in enumerable)
            {
                yield return convert(o);
            }
            yield break;
        }

    }
}
