/*
 * Defines a test command that registers one argument of each boolean, string, double and geometry
 * kind with preset defaults, and when executed writes every argument's name and value to the
 * console. The constructor builds the argument objects and attaches one shared length-unit
 * attribute to some of them. It registers them in two batches through AddArgumentRange. Execute
 * then walks the base's argument dictionary and resolves each key back to its argument object to
 * format the value.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.Geometry.Client {
  public class TestGeometryArgumentsCommand : CommandBase {
    #region Private Variables
    /// <summary>
    /// The fields keep references to arguments that are also registered with the base, so the
    /// constructor can set their Attributes after creating them.
    /// </summary>
    private BooleanCommandArgument _boolArg;
    private StringCommandArgument _stringArg;
    private DoubleCommandArgument _doubleArg;
    private DoubleCollectionCommandArgument _doubleCollectionArg;
    private Geometry.Client.Vector3DValCommandArgument _vector3DValArg;
    private Geometry.Client.Point3DValCommandArgument _point3DValArg;
    private Geometry.Client.Vector3DValCollectionCommandArgument _vector3DValCollectionArg;
    private Geometry.Client.Point3DValCollectionCommandArgument _point3DValCollectionArg;

    private Geometry.Client.Vector3dCommandArgument _vector3dArg;
    private Geometry.Client.Point3dCommandArgument _point3dArg;
    private Geometry.Client.Vector3dCollectionCommandArgument _vector3dCollectionArg;
    private Geometry.Client.Point3dCollectionCommandArgument _point3dCollectionArg;

    #endregion Private Variables

    #region Public Constructors
    public TestGeometryArgumentsCommand() {
      _boolArg = new BooleanCommandArgument("Bool", "Enter Bool:", false);
      _stringArg = new StringCommandArgument("String", "Enter String:", "This is a string.");
      _doubleArg = new DoubleCommandArgument("Double", "Enter Double:", 0.0);
      _doubleCollectionArg = new DoubleCollectionCommandArgument("DoubleCollection", "Enter DoubleCollection:", new double[] { 1.0, 2.0, 3.0 });
      _vector3DValArg = new Vector3DValCommandArgument("Vector3DVal", "Enter Vector3DVal:", new Vector3DVal(1.0, 2.0, 3.0));
      _point3DValArg = new Point3DValCommandArgument("Point3DVal", "Enter Point3DVal:", new Point3DVal(1.0, 2.0, 3.0));
      // These collection defaults are two-element arrays that are never filled, so each element
      // holds the element type's default value rather than explicit coordinates.
      _vector3DValCollectionArg = new Vector3DValCollectionCommandArgument("Vector3DValCollection", "Enter Vector3DVal collection:", new Vector3DVal[2]);
      _point3DValCollectionArg = new Point3DValCollectionCommandArgument("Point3DValCollection", "Enter Point3DVal collection:", new Point3DVal[2]);
      _vector3dArg = new Vector3dCommandArgument("Vector3d", "Enter Vector3d:", new Vector3d(1.0, 2.0, 3.0));
      _point3dArg = new Point3dCommandArgument("Point3d", "Enter Point3d", new Point3d(1.0, 2.0, 3.0));
      _vector3dCollectionArg = new Vector3dCollectionCommandArgument("Vector3dCollection", "Enter Vector3dCollection:", new Vector3d[] { new Vector3d(1.0, 2.0, 3.0), new Vector3d(4.0, 5.0, 6.0) });
      _point3dCollectionArg = new Point3dCollectionCommandArgument("Point3dCollection", "Enter Point3dCollection:", new Point3d[] { new Point3d(1.0, 2.0, 3.0), new Point3d(4.0, 5.0, 6.0) });

      // The same UnitAttribute instance is shared by all six arguments that get a unit. The Bool,
      // String, Vector3DVal, Point3DVal and both 3DVal collection arguments get none.
      UnitAttribute lenghtUnit = new UnitAttribute(Framework.BaseDimension.Length);
      this._doubleArg.Attributes = new Attribute[] { lenghtUnit };
      this._doubleCollectionArg.Attributes = new Attribute[] { lenghtUnit };

      this.AddArgumentRange(new ICommandArgument[] { this._boolArg, this._stringArg, this._doubleArg, this._doubleCollectionArg, this._vector3DValArg, this._point3DValArg, this._vector3DValCollectionArg, this._point3DValCollectionArg });

      // The Vector3d and Point3d arguments get their attributes before the second
      // AddArgumentRange, so they already carry the unit when registered, as the double arguments
      // did in the first batch.
      this._vector3dArg.Attributes = new System.Attribute[] { lenghtUnit };
      this._point3dArg.Attributes = new System.Attribute[] { lenghtUnit };
      this._vector3dCollectionArg.Attributes = new System.Attribute[] { lenghtUnit };
      this._point3dCollectionArg.Attributes = new System.Attribute[] { lenghtUnit };
      this.AddArgumentRange(new ICommandArgument[] { this._vector3dArg, this._point3dArg, this._vector3dCollectionArg, this._point3dCollectionArg });
    }
    #endregion Public Constructors

    #region Public Methods
    public override Object Execute() {
      foreach (KeyValuePair<String, Object> pair in GetArgumentDictionary()) {
        // Each dictionary key is mapped back to its ICommandArgument so that ValueToString formats
        // the value. Collection and single arguments are printed the same way, as "Name: value".
        ICommandArgument arg = this.GetArgument(pair.Key);
        if (arg.IsCollection) {
          Console.WriteLine("{0}: {1}", pair.Key, arg.ValueToString());
          }
        else {
          Console.WriteLine("{0}: {1}", pair.Key, arg.ValueToString());
          }
        }
      // Nothing is returned, so the command's only effect is the console output.
      return null;
      }
    #endregion Public Methods
    }
  }
