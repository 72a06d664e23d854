using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace FenleLio.Framework
{
    /// <summary>
    /// This helps manage value editing using the Reflection API.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// This recurses into the given object from the propertyName
        /// using dot notation.
        /// </summary>
        /// <param name="obj">The object to start with.</param>
        /// <param name="propName">The dot notation of a property access.</param>
        /// <returns>True on success. False if the base object or the name is invalid.</returns>
        private static bool DrillDownPropertyList(ref object obj, ref string propName)
        {
            if ((obj == null) || (string.IsNullOrEmpty(propName)))
            {
                return false;
            }
            // --------------------------------------------------
            // Handle the property recursion (dot notation)
            // --------------------------------------------------
            string[] names = propName.Split('.');
            if (names.Length < 1)
            {
                return false;
            }
            if (names.Length == 1)
            {
                return true;
            }

            // There are names. Find them.
            for (int i = 0; i < names.Length - 1; i++)
            {
                // Non-public properties are also resolved. An indexer or an ambiguous name makes
                // GetProperty throw.
                PropertyInfo pInfo = obj.GetType().GetProperty(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (null == pInfo)
                {
                    return false;
                }

                obj = pInfo.GetValue(obj, null);

                // A null intermediate value stops the walk and reports failure, instead of
                // throwing on the next step.
                if (obj == null)
                {
                    return false;
                }
            }//for

            // Break the string into the last part
            propName = names[names.Length - 1];
            return true;
        }//private static bool DrillDownPropertyList()

        /// <summary>
        /// Given an object and a property name, this attempts to identify its type converter.
        /// </summary>
        /// <remarks>
        /// This handles dot-notation, e.g., "ListBox.PenColor"
        /// </remarks>
        /// <param name="obj">The base object to begin from.</param>
        /// <param name="propName">The name to use.</param>
        /// <param name="pi">The PropertyInfo object.</param>
        /// <param name="tc">The TypeConverter to use if the type is simple.</param>
        /// <param name="isList">True if the propName is the name of an IList. In this case, the TypeConverter will be that of the T defined in the IList<T>, or null if the IList is not a generic.</param>
        public static void GetObjectProperty(object obj, string propName, ref PropertyInfo pi, ref TypeConverter tc, ref bool isList)
        {
            if (!DrillDownPropertyList(ref obj, ref propName))
            {
                return;
            }

            // obj is never null here, since the drill-down rejects null; this check is redundant.
            if (obj != null)
            {
                Type oType = obj.GetType();
                pi = oType.GetProperty(propName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (null != pi)
                {
                    IList items = pi.GetValue(obj, null) as IList;
                    if (items != null)
                    {
                        isList = true;
                        Type collectionType = items.GetType();
                        // Only a generic collection type with exactly one type argument gets a
                        // converter. Arrays and non-generic lists get tc = null while isList is
                        // still true.
                        if (collectionType.IsGenericType && 1 == collectionType.GetGenericArguments().Length)
                        {
                            tc = TypeDescriptor.GetConverter(collectionType.GetGenericArguments()[0]);
                            if (tc != null)
                            {
                                if (!tc.CanConvertFrom(typeof(string)))
                                {
                                    tc = null;
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        isList = false;
                        tc = TypeDescriptor.GetConverter(pi.PropertyType);
                        // A read-only scalar property gets no converter, so callers treat it as
                        // not settable from text.
                        if (!pi.CanWrite || (tc != null && !(tc.CanConvertFrom(typeof(string)))))
                        {
                            tc = null;
                        }
                    }
                }
            }
        }//public static void GetObjectProperty

        /// <summary>
        /// Sets the value of a property in a given object using reflection.
        /// </summary>
        /// <param name="obj">The base container object.</param>
        /// <param name="propName">The property set to set. This name supports dot-notation.</param>
        /// <param name="propValue">The property value to set.</param>
        public static void SetObjectPropertyValue(object obj, string propName, object propValue)
        {
            // The drill-down runs here and again inside GetObjectProperty. Because propName is
            // already a single segment at that point, the second call leaves it unchanged.
            if (!DrillDownPropertyList(ref obj, ref propName))
            {
                return;
            }

            PropertyInfo pi = null;
            TypeConverter tc = null;
            bool isList = false;
            GetObjectProperty(obj, propName, ref pi, ref tc, ref isList);
            if (null != pi && tc != null)
            {
                if (isList && (propValue is string))
                {
                    IList items = pi.GetValue(obj, null) as IList;
                    // The list is cleared before parsing, so a conversion failure partway through
                    // leaves it partly filled.
                    items.Clear();
                    // Items are split on commas with empty entries dropped, so "1,,2" yields two
                    // items. No trimming is done.
                    string[] vals = (propValue as string).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string val in vals)
                    {
                        items.Add(tc.ConvertFrom(val));
                    }

                    if (pi.CanWrite)
                    {
                        pi.SetValue(obj, items, null);
                    }
                }
                else if (propValue == null && !isList)
                {
                    pi.SetValue(obj, null, null);
                }
                else if (tc != null && propValue != null && tc.CanConvertFrom(propValue.GetType()))
                {
                    pi.SetValue(obj, tc.ConvertFrom(propValue), null);
                }
            }
        }//public static void SetObjectPropertyValue

        public static IEnumerable<Type> FindInterfaceImplementors(Type theInterface, Assembly[] assemblies = null)
        {
            if (null == assemblies || 0 == assemblies.Length)
            {
                assemblies = AppDomain.CurrentDomain.GetAssemblies();
            }

            foreach (Assembly asm in assemblies)
            {
                List<Type> types = new List<Type>();
                // Assemblies that cannot list their exported types are skipped silently, as are
                // individual types that fail the check.
                try
                {
                    if (!asm.IsDynamic)
                    {
                        foreach (Type t in asm.GetExportedTypes())
                        {
                            try
                            {
                                // Interfaces count as abstract, so only concrete types are
                                // returned.
                                if (!t.IsAbstract)
                                {
                                    if (theInterface.IsAssignableFrom(t))
                                    {
                                        types.Add(t);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                foreach (Type item in types)
                {
                    yield return item;
                }
            }
        }//public static IEnumerable<Type> FindInterfaceImplementors


        public static bool DoesObjectImplementsGenericInterface(Type theObjectType, Type theInterface)
        {
            // theInterface must be an open generic definition such as IList<>; a closed type like
            // IList<int> never matches.
            return theObjectType.GetInterfaces().Any(x => x.IsGenericType && (x.GetGenericTypeDefinition() == theInterface));
        }
    }//public static class ReflectionHelper
}//namespace FenleLio.Framework
