using System;
using System.Linq;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Graph2d {
    /// <summary>
    /// Describes a curve on an XY plot.
    /// </summary>
    public class LineGraph2d : PersistableBase, IGraph2dEntity {
        #region Instance Data

        /// <summary>
        /// The points that comprise it.
        /// </summary>
        ObservableList<Point2DVal> _points;
        /// <summary>
        /// Colors are stored as packed ARGB integers, and the defaults match the constructor
        /// defaults.
        /// </summary>
        int _lineColor;
        double _lineThickness;
        bool _isLineVisible;
        bool _isSymbolVisible;
        double _symbolSize;
        string _symbol;
        int _symbolColor;
        string _name;
        double _dashOn;
        double _dashOff;
        string _style;
        Axis2dType _axisType;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="LineGraph2d"/> class.
        /// </summary>
        /// <remarks>
        /// Creates an empty line, with no user points.
        /// </remarks>
        public LineGraph2d() {
            _points = new FenleLio.Framework.ObservableList<Point2DVal>();
            // Any change to the point list raises a persistable state change for this line.
            _points.ObservableCollectionChanged += PointsCollectionChanged;
            _lineColor = -16777216;
            _lineThickness = 1.0;
            _isLineVisible = true;
            _isSymbolVisible = false;
            _symbol = "none";
            _symbolColor = -16777216;
            _symbolSize = 1.0;
            _dashOff = 0.0;
            _dashOn = 0.0;
            _style = "solid";
            _name = "LineGraph2d";
            // A line built with no arguments has no axis association, while the full constructor
            // defaults to the X axis.
            _axisType = Axis2dType.None;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineGraph2d"/> class.
        /// </summary>
        /// <param name="name">The name of the line.</param>
        /// <param name="points">The list of user points for the line.</param>
        /// <param name="lineColor">Color of the line.</param>
        /// <param name="lineThickness">The line thickness.</param>
        /// <param name="useSymbol">if set to <c>true</c> then the symbols are on.</param>
        /// <param name="symbol">The name of the symbol to use.</param>
        /// <param name="symbolColor">Color of the symbol.</param>
        /// <param name="symbolSize">Size of the symbol.</param>
        ///<param name="axisType">The type of axis to associate with.</param>
        ///<param name="sortPoints">sort the points </param>.
        public LineGraph2d(string name,
                           IEnumerable<Point2DVal> points, 
                           int lineColor = -16777216, 
                           double lineThickness = 1.0, 
                           bool useSymbol = false, 
                           string symbol = "none",
                           int symbolColor = -16777216, 
                           double symbolSize = 1.0,
                           Axis2dType axisType = Axis2dType.XAxis,
                           bool sortPoints = false) {
            // The points are copied into the observable list, so later changes to the caller's
            // sequence do not affect this line.
            _points = new FenleLio.Framework.ObservableList<Point2DVal>(points);
            _points.ObservableCollectionChanged += PointsCollectionChanged;
            if (sortPoints)
            {
                // Points are ordered by X. The comparison uses the sign of the difference so large
                // doubles do not overflow an int, and points with equal X keep no fixed order.
                _points.Sort((a, b) => System.Math.Sign(a.X - b.X));
            }
            _isLineVisible = true;
            _lineColor = lineColor;
            _lineThickness = lineThickness;
            _isSymbolVisible = useSymbol;
            _symbol = symbol;
            _symbolColor = symbolColor;
            _symbolSize = symbolSize;
            _dashOff = 0.0;
            _dashOn = 0.0;
            _style = "solid";
            _name = name;
            _axisType = axisType;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the ObservableCollectionChanged event of the _points control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FenleLio.Framework.ObservableCollectionChangedEventArgs"/> instance containing the event data.</param>
        void PointsCollectionChanged(object sender, ObservableCollectionChangedEventArgs e) {
            RaiseNotifyPersistableStateChanged();
        }

        #endregion

        #region Operations

        /// <summary>
        /// Adds the specified point.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="sortPoints">if set to <c>true</c> [sort points].</param>
        public void Add(Point2DVal point, bool sortPoints = false) {
            // The point is added before sorting, so it ends up at its X position rather than at
            // the end.
            _points.Add(point);
            if (sortPoints)
            {
                _points.Sort((a, b) => System.Math.Sign(a.X - b.X));
            }
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="sortPoints">if set to <c>true</c> [sort points].</param>
        public void AddRange(IEnumerable<Point2DVal> points, bool sortPoints = false)
        {
            // Sorting runs once after the whole range is added, not once for each point.
            _points.AddRange(points);
            if (sortPoints)
            {
                _points.Sort((a, b) => System.Math.Sign(a.X - b.X));
            }
        }
        #endregion

        #region Indexers

        /// <summary>
        /// A value indicating how many points are in this instance.
        /// </summary>
        /// <value>
        /// The count of points in this instance.
        /// </value>
        public int Count {
            get { return _points.Count; }
        }

        /// <summary>
        /// Gets or sets the point at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="Point2DVal"/>.
        /// </value>
        /// <param name="index">The index.</param>
        public Point2DVal this[int index] {  
            get {
                return _points[index];
            }
            set {
                // The range check gives this line's own exception type instead of the underlying
                // list's.
                if (index < 0 || index >= _points.Count)
                    throw new IndexOutOfRangeException("Index out of range in LineGraph2d.");
                // Setting a point through the indexer never re-sorts, so the X order can be broken
                // here.
                _points[index] = value;
                RaiseNotifyPersistablePropertyChanged("Item");
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the dash on.
        /// </summary>
        /// <value>
        /// The dash on.
        /// </value>
        public double DashOn {
            get { return _dashOn; }
            set {
                _dashOn = value;
                RaiseNotifyPersistablePropertyChanged("DashOn");
            }
        }

        /// <summary>
        /// Gets or sets the dash off.
        /// </summary>
        /// <value>
        /// The dash off.
        /// </value>
        public double DashOff {
            get { return _dashOff; }
            set {
                _dashOff = value;
                RaiseNotifyPersistablePropertyChanged("DashOff");
            }
        }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>
        /// The style.
        /// </value>
        public string Style {
            get { return _style; }
            set {
                _style = value;
                RaiseNotifyPersistablePropertyChanged("Style");
            }
        }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        /// <value>
        /// The color of the line.
        /// </value>
        public int LineColor {
            get { return _lineColor; }
            set {
                _lineColor = value;
                RaiseNotifyPersistablePropertyChanged("LineColor");
            }
        }

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        /// <value>
        /// The symbol.
        /// </value>
        public string Symbol {
            get { return _symbol; }
            set {
                _symbol = value;
                RaiseNotifyPersistablePropertyChanged("Symbol");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LineGraph2d"/> is visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsLineVisible {
            get { return _isLineVisible; }
            set {
                _isLineVisible = value;
                RaiseNotifyPersistablePropertyChanged("IsLineVisible"); 
            }
        }

        /// <summary>
        /// Gets or sets the color of the symbol.
        /// </summary>
        /// <value>
        /// The color of the symbol.
        /// </value>
        public int SymbolColor {
            get { return _symbolColor; }
            set {
                _symbolColor = value;
                RaiseNotifyPersistablePropertyChanged("SymbolColor");
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the line.
        /// </summary>
        /// <value>
        /// The thickness of the line.
        /// </value>
        public double LineThickness {
            get { return _lineThickness; }
            set {
                _lineThickness = value;
                RaiseNotifyPersistablePropertyChanged("LineThickness");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is symbol visible.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is symbol visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsSymbolVisible {
            get { return _isSymbolVisible; }
            set {
                _isSymbolVisible = value;
                RaiseNotifyPersistablePropertyChanged("IsSymbolVisible");
            }
        }

        /// <summary>
        /// Gets or sets the size of the symbol.
        /// </summary>
        /// <value>
        /// The size of the symbol.
        /// </value>
        public double SymbolSize {
            get { return _symbolSize; }
            set {
                _symbolSize = value;
                RaiseNotifyPersistablePropertyChanged("SymbolSize");
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name {
            get { return _name; }
            set {
                _name = value;
                RaiseNotifyPersistablePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets the axis association.
        /// </summary>
        /// <value>
        /// The axis association.
        /// </value>
        public Axis2dType AxisType {
            get { return _axisType; }
            set {
                _axisType = value;
                RaiseNotifyPersistablePropertyChanged("AxisType");
            }
        }

        #endregion

        #region Persistence Implementation

        /// <summary>
        /// Implements the body of <see cref="FenleLio.Framework.IFenleLioSerializable.DeserializeSimpleTypeMembers" />
        /// </summary>
        /// <param name="reader">Reader to pull values from.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
            base.DeserializeSimpleTypeMembers(reader);

            int imem = 0;
            double dmem = 0.0;
            bool bmem = false;
            string smem = string.Empty;

            // The style is not saved or loaded, so after loading it keeps the value the instance
            // already had.
            Axis2dType e = Axis2dType.XAxis;

            if (reader.ReadValue("isLineVisible", out bmem))
                _isLineVisible = bmem;
            if (reader.ReadValue("lineColor", out imem))
                _lineColor = imem;
            if(reader.ReadValue("lineThickness", out dmem))
                _lineThickness = dmem;
            if (reader.ReadValue("isSymbolVisible", out bmem))
                _isSymbolVisible = bmem;
            if (reader.ReadValue("symbol", out smem))
                _symbol = smem;
            if (reader.ReadValue("symbolColor", out imem))
                _symbolColor = imem;
            if (reader.ReadValue("symbolSize", out dmem))
                _symbolSize = dmem;
            if (reader.ReadValue("dashOff", out dmem))
                _dashOff = dmem;
            if (reader.ReadValue("dashOn", out dmem))
                _dashOn = dmem;
            if (reader.ReadValue("name", out smem))
                _name = smem;
            // A missing key keeps the current axis type; the initial value of e is only a
            // placeholder for the out parameter.
            if (reader.ReadValue<Axis2dType>("axisType", out e))
                _axisType = e;
        }

        /// <summary>
        /// Serializes the simple type members.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("isLineVisible", _isLineVisible);
            writer.WriteValue("lineColor", _lineColor);
            writer.WriteValue("lineThickness", _lineThickness);
            writer.WriteValue("isSymbolVisible", _isSymbolVisible);
            writer.WriteValue("symbol", _symbol);
            writer.WriteValue("symbolColor", _symbolColor);
            writer.WriteValue("symbolSize", _symbolSize);
            writer.WriteValue("dashOff", _dashOff);
            writer.WriteValue("dashOn", _dashOn);
            writer.WriteValue("name", _name);
            writer.WriteValue<Axis2dType>("axisType", _axisType);
        }

        /// <summary>
        /// Implements the body of <see cref="FenleLio.Framework.IFenleLioSerializable.DeserializeCompoundTypeMembers"/>
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader) {
            base.DeserializeCompoundTypeMembers(reader);

            List<Point2DVal> pts = new List<Point2DVal>();

            // Points are restored only when the collection was read; otherwise the existing points
            // stay in place.
            if (SerializationHelper.ReadGenericRoundTrippableTypeCollection<Point2DVal>(reader, "Points", pts)) {
                _points.Clear();
                _points.AddRange(pts);
            }
       }

        /// <summary>
        /// Implements the body of <see cref="FenleLio.Framework.IFenleLioSerializable.SerializeCompoundTypeMembers" />
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer) {
            base.SerializeCompoundTypeMembers(writer);

            SerializationHelper.WriteGenericRoundTrippableTypeCollection<Point2DVal>(writer, "Points", _points);
        }
        #endregion
    }
}
