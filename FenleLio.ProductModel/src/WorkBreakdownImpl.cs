/*
 * Turns user-set text expressions into mass, center-of-mass, inertia, material-cost and labor-cost
 * estimates for a concept. WorkBreakdownImpl holds twelve expression strings, one estimator and
 * one estimator context. Every Get method first stores its arguments as named variables in that
 * shared context and then asks the estimator to evaluate the matching expression against it. The
 * Concept property reads and writes the same "concept" variable, so each Get call replaces it with
 * its own argument. An empty or null expression short-circuits to zero, and besides the base
 * members the serialization overrides write and read only the twelve expressions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using FenleLio.Framework;
using FenleLio.Framework.Utilities;
using static FenleLio.Framework.Utilities.ReflectionComparison;
using FenleLio.Math;
using FenleLio.Geometry;
using FenleLio.Geometry.Topology;

namespace FenleLio.ProductModel
{
  /// <summary>
  /// Estimates the mass properties and costs of a concept from configurable expressions.
  /// </summary>
  
  public class WorkBreakdownImpl : PersistableBase, IPersistable, IPersistableEvents, IFenleLioSerializable, 
                                   ICloneable, IImmutable                                  
  {
    #region Private fields
    
    /// <summary>
    /// Expression evaluated by GetMass; when it is empty or null, GetMass returns 0 without
    /// consulting the estimator.
    /// </summary>
    string _massEstimatingExpression;
    
    /// <summary>
    /// The X, Y and Z center-of-mass expressions are evaluated independently in GetCenterOfMass,
    /// and any that is left empty yields 0 for its coordinate.
    /// </summary>
    string _xCenterOfMassEstimatingExpression;
    
    string _yCenterOfMassEstimatingExpression;
    
    string _zCenterOfMassEstimatingExpression;
    
    /// <summary>
    /// Each of the six inertia-tensor expressions feeds exactly one of GetIxx through GetIyz, with
    /// the same rule that an empty expression gives 0.
    /// </summary>
    string _ixxEstimatingExpression;
    
    string _iyyEstimatingExpression;
    
    string _izzEstimatingExpression;
    
    string _ixyEstimatingExpression;
    
    string _ixzEstimatingExpression;
    
    string _iyzEstimatingExpression;
    
    /// <summary>
    /// Evaluated by GetMaterialCost, with both the concept and the group's mass placed in the
    /// context first.
    /// </summary>
    string _materialCostEstimatingExpression;
    
    /// <summary>
    /// Evaluated by GetLaborCost with the same two context variables as the material cost.
    /// </summary>
    string _laborCostEstimatingExpression;
    
    /// <summary>
    /// Created in each constructor and reused by every Get method for the life of the instance.
    /// </summary>
    [Ignore] IEstimator _estimator;
    
    /// <summary>
    /// Shared variable store that holds "concept", which also backs the Concept property, and,
    /// after a cost call, "wbsGroupMass". Nothing in this class removes variables, so a value set
    /// by one Get method is still present when another evaluates.
    /// </summary>
    [Ignore] IEstimatorContext _estimatorContext;

    #endregion Private fields

    #region Constructors and final setup

    /// <summary>
    /// Leaves Concept unset. Every expression starts as String.Empty, so the getters never return
    /// null and each Get method returns 0 until an expression is assigned.
    /// </summary>
    public WorkBreakdownImpl()
    {
      _estimator = new Estimator();
      _estimatorContext = new EstimatorContext();
      
      _massEstimatingExpression = String.Empty;
      _xCenterOfMassEstimatingExpression = String.Empty;
      _yCenterOfMassEstimatingExpression = String.Empty;
      _zCenterOfMassEstimatingExpression = String.Empty;
      _ixxEstimatingExpression = String.Empty;
      _iyyEstimatingExpression = String.Empty;
      _izzEstimatingExpression = String.Empty;
      _ixyEstimatingExpression = String.Empty;
      _ixzEstimatingExpression = String.Empty;
      _iyzEstimatingExpression = String.Empty;
      _materialCostEstimatingExpression = String.Empty;
      _laborCostEstimatingExpression = String.Empty;
    }

    /// <summary>
    /// Uses the same defaults as the parameterless constructor, but also stores concept in the
    /// context so that Concept returns it before any Get call.
    /// </summary>
    public WorkBreakdownImpl(IConcept concept)
    {
      _estimator = new Estimator();
      _estimatorContext = new EstimatorContext();
      
      // This must come after _estimatorContext is created on the line above, because the Concept
      // setter writes into that context, which would still be null earlier.
      Concept = concept;
      _massEstimatingExpression = String.Empty;
      _xCenterOfMassEstimatingExpression = String.Empty;
      _yCenterOfMassEstimatingExpression = String.Empty;
      _zCenterOfMassEstimatingExpression = String.Empty;
      _ixxEstimatingExpression = String.Empty;
      _iyyEstimatingExpression = String.Empty;
      _izzEstimatingExpression = String.Empty;
      _ixyEstimatingExpression = String.Empty;
      _ixzEstimatingExpression = String.Empty;
      _iyzEstimatingExpression = String.Empty;
      _materialCostEstimatingExpression = String.Empty;
      _laborCostEstimatingExpression = String.Empty;
    }

    #endregion Constructors and final setup

    #region Public members

    #region Public properties

    /// <summary>
    /// Kept only in the estimator context, not in a field, so its value changes whenever a Get
    /// method is called with a different concept.
    /// </summary>
    public IConcept Concept
    {
      // The as cast yields null when the stored value is not an IConcept.
      get { return _estimatorContext.Variables["concept"] as IConcept; }
      set { _estimatorContext.AddVariable("concept", value); }
    }

    /// <summary>
    /// Each expression setter stores the value as given, null included, and raises the persistable
    /// property-changed notification with the property's name, even when the value is unchanged.
    /// </summary>
    public string MassEstimatingExpression
    {
      get { return _massEstimatingExpression; }
      set
      {
        _massEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("MassEstimatingExpression");
      }
    }

    public string XCenterOfMassEstimatingExpression
    {
      get { return _xCenterOfMassEstimatingExpression; }
      set
      {
        _xCenterOfMassEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("XCenterOfMassEstimatingExpression");
      }
    }

    public string YCenterOfMassEstimatingExpression
    {
      get { return _yCenterOfMassEstimatingExpression; }
      set
      {
        _yCenterOfMassEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("YCenterOfMassEstimatingExpression");
      }
    }

    public string ZCenterOfMassEstimatingExpression
    {
      get { return _zCenterOfMassEstimatingExpression; }
      set
      {
        _zCenterOfMassEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("ZCenterOfMassEstimatingExpression");
      }
    }

    public string IxxEstimatingExpression
    {
      get { return _ixxEstimatingExpression; }
      set
      {
        _ixxEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("IxxEstimatingExpression");
      }
    }

    public string IyyEstimatingExpression
    {
      get { return _iyyEstimatingExpression; }
      set
      {
        _iyyEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("IyyEstimatingExpression");
      }
    }

    public string IzzEstimatingExpression
    {
      get { return _izzEstimatingExpression; }
      set
      {
        _izzEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("IzzEstimatingExpression");
      }
    }

    public string IxyEstimatingExpression
    {
      get { return _ixyEstimatingExpression; }
      set
      {
        _ixyEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("IxyEstimatingExpression");
      }
    }

    public string IxzEstimatingExpression
    {
      get { return _ixzEstimatingExpression; }
      set
      {
        _ixzEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("IxzEstimatingExpression");
      }
    }

    public string IyzEstimatingExpression
    {
      get { return _iyzEstimatingExpression; }
      set
      {
        _iyzEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("IyzEstimatingExpression");
      }
    }
    
    public string MaterialCostEstimatingExpression
    {
      get { return _materialCostEstimatingExpression; }
      set
      {
        _materialCostEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("MaterialCostEstimatingExpression");
      }
    }

    public string LaborCostEstimatingExpression
    {
      get { return _laborCostEstimatingExpression; }
      set
      {
        _laborCostEstimatingExpression = value;
        RaiseNotifyPersistablePropertyChanged("LaborCostEstimatingExpression");
      }
    }

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Unlike the other estimators, this method is virtual, so a subclass can replace how material
    /// cost is derived. It returns 0 for an empty expression before touching wbsGroup, so wbsGroup
    /// may then be null; otherwise wbsGroup must be non-null because its Mass is read.
    /// </summary>
    [Unit(BaseDimension.Money)]
    public virtual double GetMaterialCost(IConcept concept, IWorkBreakdownStructureTaxon wbsGroup)
    {
      if (String.IsNullOrEmpty(_materialCostEstimatingExpression)) return 0;
      // Both variables are set before evaluation so the expression sees this call's concept and
      // group mass rather than values left from an earlier call.
      _estimatorContext.AddVariable("concept", concept);
      _estimatorContext.AddVariable("wbsGroupMass", wbsGroup.Mass);
      return _estimator.Evaluate(_estimatorContext, _materialCostEstimatingExpression);
    }

    /// <summary>
    /// Mirrors GetMaterialCost but uses the labor expression and is not virtual. For example, when
    /// the expression is empty it returns 0 and leaves the context unchanged.
    /// </summary>
    [Unit(BaseDimension.Money)]
    public double GetLaborCost(IConcept concept, IWorkBreakdownStructureTaxon wbsGroup)
    {
      if (String.IsNullOrEmpty(_laborCostEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      _estimatorContext.AddVariable("wbsGroupMass", wbsGroup.Mass);
      return _estimator.Evaluate(_estimatorContext, _laborCostEstimatingExpression);
    }
    
    /// <summary>
    /// Only the concept variable is refreshed here; a wbsGroupMass left by an earlier cost call
    /// stays in the context and is visible to the mass expression.
    /// </summary>
    [Unit(BaseDimension.Mass)]
    public double GetMass(IConcept concept)
    {
      if (String.IsNullOrEmpty(_massEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _massEstimatingExpression);
    }

    /// <summary>
    /// Unlike the scalar estimators, this method stores the concept before checking any expression,
    /// so the context and Concept change even when all three expressions are empty.
    /// </summary>
    [Unit(BaseDimension.Length)]
    public Point3DVal GetCenterOfMass(IConcept concept)
    {
      double x = 0, y = 0, z = 0;
      _estimatorContext.AddVariable("concept", concept);
      // Each coordinate is evaluated only if its own expression is non-empty; the others keep
      // their initial value of 0.
      if (!String.IsNullOrEmpty(_xCenterOfMassEstimatingExpression)) x = _estimator.Evaluate(_estimatorContext,
                                                                                             _xCenterOfMassEstimatingExpression);
      if (!String.IsNullOrEmpty(_yCenterOfMassEstimatingExpression)) y = _estimator.Evaluate(_estimatorContext,
                                                                                             _yCenterOfMassEstimatingExpression);
      if (!String.IsNullOrEmpty(_zCenterOfMassEstimatingExpression)) z = _estimator.Evaluate(_estimatorContext,
                                                                                             _zCenterOfMassEstimatingExpression);
      // For example, if only the X expression is set and it evaluates to 2.5, the result is (2.5,
      // 0, 0).
      return new Point3DVal(x, y, z);
    }

    /// <summary>
    /// GetIxx and the five inertia methods below share one pattern: return 0 for an empty
    /// expression; otherwise store the concept and evaluate the expression.
    /// </summary>
    [Unit(DerivedDimension.MomentOfInertia)]
    public double GetIxx(IConcept concept)
    {
      if (String.IsNullOrEmpty(_ixxEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _ixxEstimatingExpression);
    }

    [Unit(DerivedDimension.MomentOfInertia)]
    public double GetIyy(IConcept concept)
    {
      if (String.IsNullOrEmpty(_iyyEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _iyyEstimatingExpression);
    }

    [Unit(DerivedDimension.MomentOfInertia)]
    public double GetIzz(IConcept concept)
    {
      if (String.IsNullOrEmpty(_izzEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _izzEstimatingExpression);
    }

    /// <summary>
    /// A product-of-inertia expression may legitimately evaluate to a negative value, and the
    /// method passes the estimator's result through unchanged.
    /// </summary>
    [Unit(DerivedDimension.MomentOfInertia)]
    public double GetIxy(IConcept concept)
    {
      if (String.IsNullOrEmpty(_ixyEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _ixyEstimatingExpression);
    }

    [Unit(DerivedDimension.MomentOfInertia)]
    public double GetIxz(IConcept concept)
    {
      if (String.IsNullOrEmpty(_ixzEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _ixzEstimatingExpression);
    }

    [Unit(DerivedDimension.MomentOfInertia)]
    public double GetIyz(IConcept concept)
    {
      if (String.IsNullOrEmpty(_iyzEstimatingExpression)) return 0;
      _estimatorContext.AddVariable("concept", concept);
      return _estimator.Evaluate(_estimatorContext, _iyzEstimatingExpression);
    }

    #endregion Public methods

    #region IFenleLioSerializable implementation

    /// <summary>
    /// Used by a <see cref="IFenleLioSerializer"/> in serializing this object.
    /// </summary>
    /// <param name="writer">
    /// The <see cref="IFenleLioSimpleTypeWriter"/> for serializing an object's members of simple type.
    /// </param>
    public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
    {
      // Base members are written first. The twelve keys here must match those read in
      // DeserializeSimpleTypeMembers. The estimator and its context are not written, so the
      // concept set through Concept is not saved by this method.
      base.SerializeSimpleTypeMembers(writer);
      writer.WriteValue("MassEstimatingExpression", _massEstimatingExpression);
      writer.WriteValue("XCenterOfMassEstimatingExpression", _xCenterOfMassEstimatingExpression);
      writer.WriteValue("YCenterOfMassEstimatingExpression", _yCenterOfMassEstimatingExpression);
      writer.WriteValue("ZCenterOfMassEstimatingExpression", _zCenterOfMassEstimatingExpression);
      writer.WriteValue("IxxEstimatingExpression", _ixxEstimatingExpression);
      writer.WriteValue("IyyEstimatingExpression", _iyyEstimatingExpression);
      writer.WriteValue("IzzEstimatingExpression", _izzEstimatingExpression);
      writer.WriteValue("IxyEstimatingExpression", _ixyEstimatingExpression);
      writer.WriteValue("IxzEstimatingExpression", _ixzEstimatingExpression);
      writer.WriteValue("IyzEstimatingExpression", _iyzEstimatingExpression);
      writer.WriteValue("MaterialCostEstimatingExpression", _materialCostEstimatingExpression);
      writer.WriteValue("LaborCostEstimatingExpression", _laborCostEstimatingExpression);
    }

    /// <summary>
    /// Used by <see cref="IFenleLioSerializer"/> in deserializing an instance of this class.  Populates
    /// member fields with the information stored in the <see cref="IFenleLioSimpleTypeReader"/>.
    /// </summary>
    /// <param name="reader">
    /// The reader that allows this object to retrieve information that was used to initialize an instance of
    /// this class when it was serialized. 
    /// </param>
    public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
    {
      // Reads the base members first, then the twelve keys in the same order
      // SerializeSimpleTypeMembers writes them. Each out argument overwrites the constructor's
      // String.Empty default with whatever the reader supplies for that key.
      base.DeserializeSimpleTypeMembers(reader);
      reader.ReadValue("MassEstimatingExpression", out _massEstimatingExpression);
      reader.ReadValue("XCenterOfMassEstimatingExpression", out _xCenterOfMassEstimatingExpression);
      reader.ReadValue("YCenterOfMassEstimatingExpression", out _yCenterOfMassEstimatingExpression);
      reader.ReadValue("ZCenterOfMassEstimatingExpression", out _zCenterOfMassEstimatingExpression);
      reader.ReadValue("IxxEstimatingExpression", out _ixxEstimatingExpression);
      reader.ReadValue("IyyEstimatingExpression", out _iyyEstimatingExpression);
      reader.ReadValue("IzzEstimatingExpression", out _izzEstimatingExpression);
      reader.ReadValue("IxyEstimatingExpression",out _ixyEstimatingExpression);
      reader.ReadValue("IxzEstimatingExpression", out _ixzEstimatingExpression);
      reader.ReadValue("IyzEstimatingExpression", out _iyzEstimatingExpression);
      reader.ReadValue("MaterialCostEstimatingExpression", out _materialCostEstimatingExpression);
      reader.ReadValue("LaborCostEstimatingExpression", out _laborCostEstimatingExpression);
    }

    #endregion IFenleLioSerializable implementation

    #endregion Public members
  }
}
