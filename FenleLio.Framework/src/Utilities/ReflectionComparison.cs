using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FenleLio.Framework.Properties;

namespace FenleLio.Framework.Utilities
{
  /// <summary>
  /// Compares two object graphs field by field by reflection and collects each difference with a
  /// path such as "[Object]-&gt;_items-&gt;[0]".
  /// </summary>
  public class ReflectionComparison
  {
    /// <summary>
    /// It's possible for there to be floating point error which causes some test cases to fail.
    /// To avoid this, sometimes it's necessary to set the floating point tolerance.
    /// </summary>
    private double _tol = 0;

    /// <summary>
    /// Temporary code for debugging failing test cases.
    /// </summary>
    /// <param name="diffs"></param>
    public static void DebugPrint(IList<ObjectDiff> diffs)
    {
      foreach (ObjectDiff od in diffs)
      {

      }
    }

    [System.Diagnostics.DebuggerDisplay("{Path}: LHS={ValLHS} RHS={ValRHS}")]
    public struct ObjectDiff
    {
      public ObjectDiff(string path, string valLHS, string valRHS)
        : this()
      {
        this.Path = path;
        this.ValLHS = valLHS;
        this.ValRHS = valRHS;
      }

      public string Path { get; set; }
      public string ValLHS { get; set; }
      public string ValRHS { get; set; }
    }

    /// <summary>
    /// These are types for which the fields will be ignored.  In some cases
    /// it's because we can't see the fields (.NET classes that are native) and
    /// in other cases it catches confusing fields.
    /// </summary>
    private Dictionary<string, List<string>> _systemIgnores = new Dictionary<string, List<string>>();

    public ReflectionComparison()
    {
      // Keys are built from the open generic type, which matches a closed List<T> through its
      // generic-type-definition lookup.
      AddIgnore(typeof(List<>), new string[] { "_version" });
      AddIgnore(typeof(List<>), new string[] { "_syncRoot", "_items", "_size" });
      AddIgnore(typeof(System.Collections.ObjectModel.ReadOnlyCollection<>), new string[] { "_syncRoot" });
      AddIgnore(typeof(Pointer), new string[] { "_ptr" });
      AddIgnore(typeof(Dictionary<,>), new string[] { 
        "keys", "values", "buckets", "entries", "count", "version", "_syncRoot", "freeList" });
      AddIgnore(typeof(SortedDictionary<,>), new string[] { "keys", "values" });
      AddIgnore(typeof(SortedList<,>), new string[] { "keyList", "valueList", "_syncRoot" });
      AddIgnore(typeof(SortedSet<>), new string[] { "tree" });
    }

    /// <summary>
    /// It's possible for there to be floating point error which causes some test cases to fail.
    /// To avoid this, sometimes it's necessary to set the floating point tolerance.
    /// </summary>
    public double FloatingPointTolerance
    {
      get { return _tol; }
      set { _tol = value; }
    }

    /// <summary>
    /// This adds a new class fields to the list of ignored things.  This is
    /// factored, because a field ignorer is a field or a Type/name combo (using strings)
    /// </summary>
    /// <param name="type"></param>
    /// <param name="fieldNames"></param>
    public void AddIgnore(Type type, string[] fieldNames)
    {
      // Repeated calls for one type add to its list rather than replacing it.
      string fullName = FormatIgnoreName(type);
      List<string> existing = null;
      if (_systemIgnores.TryGetValue(fullName, out existing))
      {
        existing.AddRange(fieldNames);
      }
      else
      {
        _systemIgnores.Add(fullName, new List<string>(fieldNames));
      }
    }

    private string FormatIgnoreName(Type type)
    {
      return string.Format("{0}, {1}", type.FullName, type.Assembly.FullName);
    }

    /// <summary>
    /// This is the main function that compares objects and returns a list of the
    /// differences between those objects.
    /// </summary>
    /// <param name="objLHS">object on the left hand side</param>
    /// <param name="objRHS">object on the right hand side</param>
    /// <returns></returns>
    public IList<ObjectDiff> CompareObjects(object objLHS, object objRHS)
    {
      List<ObjectDiff> diffs = new List<ObjectDiff>();
      Stack<string> path = new Stack<string>();

      // Pairs of reference objects already entered, which stop cycles. The lookup is linear, so
      // large graphs compare in quadratic time.
      List<object[]> visited = new List<object[]>();
      InternalCompareObjects(objLHS, objRHS, path, diffs, visited);

      return diffs;
    }

    /// <summary>
    /// The path to an object is a stack of the fields inorder to locate that object.
    /// This function turns that loaction into a human readable string.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string PathToString(Stack<string> path)
    {
      string retVal = "[Object]";

      foreach (string s in path.Reverse())
      {
        retVal += "->" + s;
      }

      return retVal;
    }

    /// <summary>
    /// Compares a two objects and all their members.
    /// </summary>
    /// <param name="objLHS">Object on left hand side</param>
    /// <param name="objRHS">Object on right hand side</param>
    /// <param name="path">Description of path to the objects</param>
    /// <param name="diffs">List of all differences found</param>
    /// <param name="visited">List of objects we've already visisted
    /// as we recursivly look through things</param>
    private void InternalCompareObjects(object objLHS, object objRHS,
      Stack<string> path, List<ObjectDiff> diffs, List<object[]> visited)
    {
      // If both objects are null, they are the same
      if (objLHS == null && objRHS == null)
      {
        return;
      }

      // If one object is null, they are different
      if (objLHS == null && objRHS != null)
      {
        diffs.Add(new ObjectDiff(PathToString(path), "null", "!null"));
        return;
      }

      if (objLHS != null && objRHS == null)
      {
        diffs.Add(new ObjectDiff(PathToString(path), "!null", "null"));
        return;
      }

      // If the types are different, they are the different
      Type typeLHS = objLHS.GetType();
      Type typeRHS = objRHS.GetType();
      if (typeLHS != typeRHS)
      {
        diffs.Add(new ObjectDiff(PathToString(path), typeLHS.Name, typeRHS.Name));
        return;
      }

      // There is special code here to handle floating point calculation.  It's possible
      // For essentially identical results to be subtlely different because of differences
      // in precision in calculation. (test cases were failing because of this.)
      if (typeLHS.Equals(typeof(float)) || typeLHS.Equals(typeof(double)))
      {
        double valLHS, valRHS;
        if (typeLHS.Equals(typeof(float)))
        {
          valLHS = (float)objLHS;
          valRHS = (float)objRHS;
        }
        else
        {
          valLHS = (double)objLHS;
          valRHS = (double)objRHS;
        }
        //if you want the difference to always be within the tolerance, use 
        //valRHS-valLHS > tol as the difference.  The way I designed it, we
        //allow the actual difference to vary within an expected range from the
        //relative difference, which is scaled by the magnitude of the original
        //number.  We heuristically scale down by the relative difference between
        //a double and an int, which is 48 binary orders of magnitude, to avoid false
        //positive on existing tests.
        if ((0 != _tol && Math.Abs(valLHS - valRHS) > _tol) ||
            (0 == _tol && valLHS != valRHS && Math.Abs(valLHS - valRHS) > Math.Abs(valLHS) / Math.Pow(2, 48)))
        {
          diffs.Add(new ObjectDiff(PathToString(path), Globalization.ToStringGlobalized(valLHS), Globalization.ToStringGlobalized(valRHS)));
          return;
        }
      }
      //Other primitives and stuff can be tested normally here.
      else if (typeLHS.IsPrimitive || typeLHS.Equals(typeof(decimal)) || typeLHS.Equals(typeof(string)))
      {
        if (!objLHS.Equals(objRHS))
        {
          diffs.Add(new ObjectDiff(PathToString(path), String.Format("{0}", objLHS), String.Format("{0}", objRHS)));
          return;
        }
      }
      else if (typeLHS.IsEnum)
      {
        if (!Object.Equals(objLHS, objRHS))
        {
          diffs.Add(new ObjectDiff(PathToString(path), objLHS.ToString(), objRHS.ToString()));
          return;
        }
      }
      //if it isn't one of these things, we can try to take it apart, and see if we can 
      //find something we can test.  Reference types get tested here.
      else
      {
        //Track circular references. Ignore value types because they can't have value types.
        if (!typeLHS.IsValueType)
        {
          //This is a bit of a hack, but I don't want to go override object.Equals for all
          //SO's and COO's within Immediate.
          foreach (object[] o in visited)
          {
            if (objLHS == o[0] && objRHS == o[1])
              return;
          }
          visited.Add(new[] { objLHS, objRHS });
        }

        //Arrays are special because they're the only thing you run into whose members
        //do not have distinct and name-able properties you can access.

        //It's a little bit sloppy here - but unfortunately, we don't have a "null" state
        //for integer numbers.  Thus, if the number in the dimension is random rubbish, we
        //check that dimension, but if the upper bound is -1, we don't check it.
        if (typeLHS.IsArray)
        {
          Array arrayLHS = objLHS as Array;
          Array arrayRHS = objRHS as Array;

          //check the number of dimensions is equal
          if (arrayLHS.Rank != arrayRHS.Rank)
          {
            diffs.Add(new ObjectDiff(PathToString(path), String.Format("Rank={0}", arrayLHS.Rank), String.Format("Rank={0}", arrayRHS.Rank)));
            return;
          }

          //check the upper limiit is the same on each dimension.
          int rank = arrayLHS.Rank;
          // Only upper bounds are compared; lower bounds are taken as equal, and arrays with
          // nonzero lower bounds are indexed from 0 below.
          for (int i = 0; i < rank; ++i)
            if (arrayLHS.GetUpperBound(i) != arrayRHS.GetUpperBound(i))
            {
              diffs.Add(new ObjectDiff(PathToString(path), String.Format("Dimension={0} Upper bound={1}", i, arrayLHS.GetUpperBound(i)), String.Format("Dimension={0} Upper bound={1}", i, arrayRHS.GetUpperBound(i))));
              return;
            }

          //We use recursion to access each element of the array.
          int[] currentIndices = new int[rank];
          RecursiveHandleMultidimensionalArray(0, currentIndices, arrayLHS, arrayRHS, path, diffs, visited);
        }
        else
        {//non-array is the default case 

          // Fields declared on the runtime type and on each of its base classes are read,
          // including private fields of base classes.
          foreach (FieldInfo fi in GetAllInstanceFields(typeLHS))
          {
            //events and delegates are excluded for via two mechanisms.  One mechanism
            //is to just let everyone know that eventhandler is evil and generics
            //are great (so ignore all event handlers and delegates).  The other mechanism
            //is to look for attributes that have been tagged to class fields, which allows
            //users to define their own non-default fields to exclude from the test case
            //(ones that will go stale or introduce have version number differences etc.)
            bool ignoreEventHandlers = typeof(EventHandler).IsAssignableFrom(fi.FieldType) ||
             (fi.FieldType.IsGenericType && typeof(EventHandler<>).IsAssignableFrom(fi.FieldType.GetGenericTypeDefinition())) ||
             (fi.FieldType.IsGenericTypeDefinition && typeof(EventHandler<>).IsAssignableFrom(fi.FieldType)) ||
             typeof(Delegate).IsAssignableFrom(fi.FieldType);
            object[] customIgnoreAttrs = fi.GetCustomAttributes(typeof(IgnoreAttribute), false);
            bool ignoreCustomField = (customIgnoreAttrs != null && customIgnoreAttrs.Length > 0);
            // The ignore lists of the runtime type and of the class declaring the field apply.
            bool ignoreListedField = IsIgnoredForType(typeLHS, fi.Name) ||
              (fi.DeclaringType != typeLHS && IsIgnoredForType(fi.DeclaringType, fi.Name));


            if (!ignoreEventHandlers && !ignoreCustomField && !ignoreListedField)
            {
              path.Push(fi.Name);
              InternalCompareObjects(fi.GetValue(objLHS),
                fi.GetValue(objRHS), path, diffs, visited);
              path.Pop();
            }
          }

            //IEnumerables may also have homogeneous sub members we need to invesitage.  This is a pretty common case for the differences to appear
            //inside the enumerable
          if (objLHS is IEnumerable && objRHS is IEnumerable)
          {
            var doNotEnumerateAttributes = objLHS.GetType().GetCustomAttributes(typeof(DoNotEnumerate), true);
            if (doNotEnumerateAttributes == null || doNotEnumerateAttributes.Length == 0)
            {
              //check for empty sets - therefore valid null results?
              var objLHSEnumerable = new List<object>();
              foreach (object o in (IEnumerable)objLHS)
              {
                objLHSEnumerable.Add(o);
              }

              var objRHSEnumerable = new List<object>();
              foreach (object o in (IEnumerable)objRHS)
              {
                objRHSEnumerable.Add(o);
              }

              path.Push("IEnumerable");
              InternalCompareObjects(objLHSEnumerable.ToArray(), objRHSEnumerable.ToArray(), path, diffs, visited);
              path.Pop();
            }
          }
        }
      }
    }

    private IEnumerable<FieldInfo> GetAllInstanceFields(Type type)
    {
      BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public |
                           BindingFlags.Instance | BindingFlags.DeclaredOnly;
      for (Type t = type; t != null; t = t.BaseType)
      {
        foreach (FieldInfo fi in t.GetFields(flags))
          yield return fi;
      }
    }

    // Ignore lists are checked for both the exact type and its open generic definition.
    private bool IsIgnoredForType(Type type, string fieldName)
    {
      List<string> names = null;
      if (_systemIgnores.TryGetValue(FormatIgnoreName(type), out names) && names.Contains(fieldName))
        return true;
      return type.IsGenericType &&
        _systemIgnores.TryGetValue(FormatIgnoreName(type.GetGenericTypeDefinition()), out names) &&
        names.Contains(fieldName);
    }

    private string FormatIndices(int[] indices)
    {
      // Assumes at least one index; a rank-zero array is never passed here.
      string retVal = RoundTrip.ToRoundTripString(indices[0]);
      for (int i = 1; i != indices.Length; ++i)
      {
        retVal += ", " + RoundTrip.ToRoundTripString(indices[i]);
      }
      return retVal;
    }

    /// <summary>
    /// This function tests multidimensional arrays of arrays.  For n arbitary,
    /// rank-m arrays, it will use recursion to test each array.  The LHS and RHS
    /// array out to have the same upper bounds, or the implementation falls over
    /// and crashes.  Since a multidimensional array isn't as nice/smooth no "arrays of arrays",
    /// well here we go.  It recursively handles each dimension and each index of the arrays
    /// applying the standard InternalCompareObject testing code to compare the values.
    /// </summary>
    /// <param name="dimension"></param>
    /// <param name="currentIndices"></param>
    /// <param name="arrayLHS"></param>
    /// <param name="arrayRHS"></param>
    /// <param name="path"></param>
    /// <param name="diffs"></param>
    /// <param name="visited"></param>
    private void RecursiveHandleMultidimensionalArray(int dimension, int[] currentIndices,
      Array arrayLHS, Array arrayRHS, Stack<string> path, List<ObjectDiff> diffs, List<object[]> visited)
    {
      //Basic case - current indices have been set.
      if (dimension == arrayLHS.Rank)
      {
        path.Push(String.Format("[{0}]", FormatIndices(currentIndices)));
        InternalCompareObjects(arrayLHS.GetValue(currentIndices), arrayRHS.GetValue(currentIndices), path, diffs, visited);
        path.Pop();
        return;
      }

      //Search all indices while setting the array indices.  Since this may be a very
      //deep recusion, don't call anything in this code but calls to itself and the escape
      //case.
      for (int i = 0; i != arrayLHS.GetLength(dimension); ++i)
      {
        currentIndices[dimension] = i;
        RecursiveHandleMultidimensionalArray(dimension + 1, currentIndices, arrayLHS, arrayRHS, path, diffs, visited);
      }
    }

    #region Attributes

    /// <summary>
    /// When you mark an attribute with this attribute, the reflection comparer
    /// will skip values during comparison.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class IgnoreAttribute : System.Attribute { }

    /// <summary>
    /// When you mark a class with this attribute, the reflection comparer
    /// will not enumerate the values in the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DoNotEnumerate : System.Attribute { }

    #endregion //Attributes
  }
}
