/*
 * Holds a set of render attributes and merges a parent set with a child set into a new one. The
 * two-argument constructor runs InheritValue on each typed attribute, so a locked or lone parent
 * value wins, a lone child value passes through, and when both are present the child value
 * combined with the parent value is used. Custom attributes go through the same rule by name.
 * GetDefaultAttributes builds a fully populated root set in which several attributes share one
 * attribute object.
 */
using System.Collections.Generic;
using System.Drawing;

namespace FenleLio.Graphics3d {
  public class RenderAttributes : IRenderAttributes {
    // Internal, protected accessors to prevent awkward IRenderAttribute<T> hierarchies.
    protected IRenderAttribute<bool> _visible;
    protected IRenderAttribute<PrimitiveType> _primitive;
    protected IRenderAttribute<IMaterial> _material;
    /// <summary>
    /// Backs PerVertexColor and is typed as PrimitiveType, like the Primitive attribute.
    /// </summary>
    protected IRenderAttribute<PrimitiveType> _falseColoring;
    protected IRenderAttribute<Color> _defaultColor;
    protected IRenderAttribute<Color> _triangleEdgeColor;
    protected IRenderAttribute<Color> _edgeColor;
    protected IRenderAttribute<Color> _boundingEdgeColor;
    protected IRenderAttribute<Color> _featureColor;
    protected IRenderAttribute<Color> _highlightColor;
    protected IRenderAttribute<Color> _normalColor;
    protected IRenderAttribute<Color> _pointColor;
    protected IRenderAttribute<IMaterial> _customMaterial;
    protected IRenderAttribute<float> _lineWidth;
    protected IRenderAttribute<LevelOfDetailType> _lod;
    protected IRenderAttribute<float> _pointSize;
    /// <summary>
    /// Created empty with the object, so merging and the CustomAttributes getter always have a
    /// dictionary to use.
    /// </summary>
    protected Dictionary<string, IRenderAttribute> _customAttributes = new Dictionary<string, IRenderAttribute>();

    #region Constructors. 
    /// <summary>
    /// Leaves every typed attribute null. InheritValue treats null as "not set", so a merge fills
    /// these from the other side.
    /// </summary>
    public RenderAttributes() {
    }

    /// <summary>
    /// Both arguments and their CustomAttributes dictionaries are dereferenced with no null check,
    /// so a null argument throws NullReferenceException.
    /// </summary>
    public RenderAttributes(IRenderAttributes raParent, IRenderAttributes raChild) {
      _visible = InheritValue(raParent.Visible, raChild.Visible);
      _primitive = InheritValue(raParent.Primitive, raChild.Primitive);
      _material = InheritValue(raParent.FaceMaterial, raChild.FaceMaterial);
      _falseColoring = InheritValue(raParent.PerVertexColor, raChild.PerVertexColor);
      _defaultColor = InheritValue(raParent.DefaultColor, raChild.DefaultColor);
      _triangleEdgeColor = InheritValue(raParent.TriangleEdgeColor, raChild.TriangleEdgeColor);
      _edgeColor = InheritValue(raParent.EdgeColor, raChild.EdgeColor);
      _boundingEdgeColor = InheritValue(raParent.BoundingEdgeColor, raChild.BoundingEdgeColor);
      _featureColor = InheritValue(raParent.FeatureColor, raChild.FeatureColor);
      _highlightColor = InheritValue(raParent.HighlightColor, raChild.HighlightColor);
      _normalColor = InheritValue(raParent.NormalColor, raChild.NormalColor);
      _pointColor = InheritValue(raParent.PointColor, raChild.PointColor);
      _customMaterial = InheritValue(raParent.CustomMaterial, raChild.CustomMaterial);
      _lineWidth = InheritValue(raParent.LineWidth, raChild.LineWidth);
      _lod = InheritValue(raParent.LevelOfDetail, raChild.LevelOfDetail);
      _pointSize = InheritValue(raParent.PointSize, raChild.PointSize);
      // Since the Custom Attributes are keyed by name, there's either adding or combining here.
      foreach (KeyValuePair<string, IRenderAttribute> kvp in raParent.CustomAttributes) {
        // Cannot hit a duplicate key: the dictionary starts empty and the parent's keys are
        // unique.
        _customAttributes.Add(kvp.Key, kvp.Value);
      }
      foreach (KeyValuePair<string, IRenderAttribute> kvp in raChild.CustomAttributes) {
        IRenderAttribute existingValue;
        // Looks the key up in the parent's dictionary, which holds the same entries that were just
        // copied into _customAttributes.
        if (raParent.CustomAttributes.TryGetValue(kvp.Key, out existingValue)) {
          // The indexer overwrites the parent entry copied above with the merged result.
          _customAttributes[kvp.Key] = InheritValue(existingValue, kvp.Value);
        }
        else {
          // The key is absent from the parent and unique within the child, so Add cannot collide.
          _customAttributes.Add(kvp.Key, kvp.Value);
        }
      }
    }
    #endregion

    #region Implementation details. 
    /// <summary>
    /// The base implementation
    /// </summary>
    /// <param name="parent">From the parent IRenderAttributes</param>
    /// <param name="child">From the child IRenderAttributes</param>
    /// <returns>The value to use based on Inheritance rules.</returns>
    public static IRenderAttribute<T> InheritValue<T>(IRenderAttribute<T> parent, IRenderAttribute<T> child) {
      // The result is the parent, the child or child.Combine(parent). If Combine returns an object
      // that does not implement IRenderAttribute<T>, this cast throws InvalidCastException.
      return (IRenderAttribute<T>)InheritValue((IRenderAttribute)parent, (IRenderAttribute)child);
    }

    /// <summary>
    /// Cases are checked in this order. A locked parent is returned even when the child is set. A
    /// parent with a null child is returned as is. When both are present and the parent is
    /// unlocked, the result is child.Combine(parent). A null parent returns the child, which may
    /// itself be null.
    /// </summary>
    public static IRenderAttribute InheritValue(IRenderAttribute parent, IRenderAttribute child) {
      if (parent != null && (parent.Locked == true || child == null)) {
        return parent;
      }
      if ((child != null) && (parent != null)) {
        // The child is the receiver and the parent is the argument, so Combine decides how the
        // child value overrides or blends with the parent value.
        return child.Combine(parent);
      }
      return child;
    }
    #endregion

    #region IRenderAttributes members
    /// <summary>
    /// Like the other attribute properties, this one is a plain virtual get/set over a protected
    /// field with no validation. Assigning null marks the attribute as unset for later merges.
    /// </summary>
    public virtual IRenderAttribute<bool> Visible {
      get {
        return _visible;
      }
      set {
        _visible = value;
      }
    }

    public virtual IRenderAttribute<PrimitiveType> Primitive {
      get {
        return _primitive;
      }
      set {
        _primitive = value;
      }
    }

    public virtual IRenderAttribute<IMaterial> FaceMaterial {
      get {
        return _material;
      }
      set {
        _material = value;
      }
    }

    public virtual IRenderAttribute<PrimitiveType> PerVertexColor {
      get {
        return _falseColoring;
      }
      set {
        _falseColoring = value;
      }
    }

    public virtual IRenderAttribute<Color> DefaultColor {
      get {
        return _defaultColor;
      }
      set {
        _defaultColor = value;
      }
    }

    public virtual IRenderAttribute<Color> TriangleEdgeColor {
      get {
        return _triangleEdgeColor;
      }
      set {
        _triangleEdgeColor = value;
      }
    }

    public virtual IRenderAttribute<Color> EdgeColor {
      get {
        return _edgeColor;
      }
      set {
        _edgeColor = value;
      }
    }

    public virtual IRenderAttribute<Color> BoundingEdgeColor {
      get {
        return _boundingEdgeColor;
      }
      set {
        _boundingEdgeColor = value;
      }
    }

    public virtual IRenderAttribute<Color> FeatureColor {
      get {
        return _featureColor;
      }
      set {
        _featureColor = value;
      }
    }

    public virtual IRenderAttribute<Color> HighlightColor {
      get {
        return _highlightColor;
      }
      set {
        _highlightColor = value;
      }
    }

    public virtual IRenderAttribute<Color> NormalColor {
      get {
        return _normalColor;
      }
      set {
        _normalColor = value;
      }
    }

    public virtual IRenderAttribute<Color> PointColor {
      get {
        return _pointColor;
      }
      set {
        _pointColor = value;
      }
    }

    public virtual IRenderAttribute<IMaterial> CustomMaterial {
      get {
        return _customMaterial;
      }
      set {
        _customMaterial = value;
      }
    }

    public virtual IRenderAttribute<float> LineWidth {
      get {
        return _lineWidth;
      }
      set {
        _lineWidth = value;
      }
    }

    public virtual IRenderAttribute<LevelOfDetailType> LevelOfDetail {
      get {
        return _lod;
      }
      set {
        _lod = value;
      }
    }

    public virtual IRenderAttribute<float> PointSize {
      get {
        return _pointSize;
      }
      set {
        _pointSize = value;
      }
    }

    /// <summary>
    /// Returns the live dictionary with no setter, so callers add or remove entries in place.
    /// </summary>
    public virtual IDictionary<string, IRenderAttribute> CustomAttributes {
      get {
        return _customAttributes;
      }
    }
    #endregion
    #region Static builders
    /// <summary>
    /// Sets every typed attribute, so a node merged under this root always has non-null values
    /// unless a child supplies null. The defaults are a Default primitive, no per-vertex colour,
    /// width and point size 1, visible, High detail and black colours.
    /// </summary>
    public static IRenderAttributes GetDefaultAttributes() {
      RenderAttributes ra = new RenderAttributes();
      ra.PerVertexColor = new PrimitiveTypeRenderAttribute(PrimitiveType.None, false);
      ra.Primitive = new PrimitiveTypeRenderAttribute(PrimitiveType.Default, false);
      ra.FaceMaterial = new RenderAttribute<IMaterial>(new Material(), false);
      // CustomMaterial is assigned the same attribute object as FaceMaterial, so a change made
      // through that object shows in both.
      ra.CustomMaterial = ra.FaceMaterial;
      ra.LineWidth = new RenderAttribute<float>(1);
      ra.DefaultColor = new RenderAttribute<Color>(Color.Black);
      // All seven edge, feature, normal, point and highlight colours alias the one DefaultColor
      // attribute object.
      ra.BoundingEdgeColor = ra.DefaultColor;
      ra.EdgeColor = ra.DefaultColor;
      ra.FeatureColor = ra.DefaultColor;
      ra.NormalColor = ra.DefaultColor;
      ra.PointColor = ra.DefaultColor;
      ra.TriangleEdgeColor = ra.DefaultColor;
      ra.HighlightColor = ra.DefaultColor;
      ra.PointSize = new RenderAttribute<float>(1, false);
      ra.Visible = new RenderAttribute<bool>(true, false);
      ra.LevelOfDetail = new RenderAttribute<LevelOfDetailType>(LevelOfDetailType.High);
      return ra;
    }
    #endregion
  }
}
