using System;
using System.Collections.Generic;

namespace FenleLio.Geometry.Graph2d {
    /// <summary>
    /// Describes a 2D graph with its axes and curves.
    /// </summary>
    public class Graph2d : FenleLio.Framework.Business.ReferenceableBase {
        #region Instance Data

        /// <summary>
        /// The title of the graph.
        /// </summary>
        string _title;

        /// <summary>
        /// Is the legend visible?
        /// </summary>
        bool _isLegendVisible;

        /// <summary>
        /// The location of the legend
        /// </summary>
        string _legendPosition;

        /// <summary>
        /// The curves in the plot.
        /// </summary>
        Framework.ObservableList<LineGraph2d> _curves;

        /// <summary>
        /// The axes in the plot.
        /// </summary>
        [Framework.NoAutoInitialize]
        Framework.ObservableDictionary<Axis2dType, Axis2d> _axes;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Graph2d"/> class.
        /// Creates an empty plot, with no axes or curves.
        /// </summary>
        public Graph2d() {
            // With no axes a new graph has no X axis, although the constructor that takes axes
            // requires one.
            _title = String.Empty;
            _isLegendVisible = false;
            _legendPosition = "top";
            _curves = new FenleLio.Framework.ObservableList<LineGraph2d>();
            // Curve and axis changes share one handler, so both are reported as a change to
            // "Curves".
            _curves.ObservableCollectionChanged += CollectionChanged;
            _axes = new FenleLio.Framework.ObservableDictionary<Axis2dType, Axis2d>();
            _axes.ObservableCollectionChanged += CollectionChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Graph2d"/> class.
        /// </summary>
        /// <param name="title">The title to use.</param>
        /// <param name="axes">The axes dictionary.</param>
        /// <param name="curves">The collection of curves to plot.</param>
        public Graph2d(string title, IDictionary<Axis2dType, Axis2d> axes, IEnumerable<LineGraph2d> curves) {
            _title = title;
            _isLegendVisible = false;
            _legendPosition = "top";

            // The dictionary is checked before any fields it feeds are set up.
            if (axes == null)
                throw new ArgumentNullException("Axes dictionary can not be null.");

            // An X axis is only required when the graph is built; the axis can still be removed
            // later through Remove.
            if (!axes.ContainsKey(Axis2dType.XAxis))
                throw new InvalidOperationException("X Axis must be defined.");

            // The given axes are copied into the observable dictionary, so later edits go through
            // this graph's change notifications.
            _axes = new Framework.ObservableDictionary<Axis2dType, Axis2d>(axes);
            _axes.ObservableCollectionChanged += CollectionChanged;
            // A null curve sequence is accepted and gives an empty curve list.
            if (curves != null) {
                _curves = new Framework.ObservableList<LineGraph2d>(curves);
            } else {
                _curves = new Framework.ObservableList<LineGraph2d>();
            }
            _curves.ObservableCollectionChanged += CollectionChanged;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the ObservableCollectionChanged event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event Arguments</param>
        void CollectionChanged(object sender, FenleLio.Framework.ObservableCollectionChangedEventArgs e) {
            // Both curve and axis collection changes raise "Curves", so listeners cannot tell
            // which of the two changed.
            RaiseNotifyPersistablePropertyChanged("Curves");
        }

        #endregion

        #region Operations
        /// <summary>
        /// Gets the axis in the plot.
        /// </summary>
        /// <param name="type">The type of axis.</param>
        /// <returns>The requested axis</returns>
        public Axis2d GetAxis(Axis2dType type) {
            // An axis type that is not present returns null rather than throwing.
            if (_axes.ContainsKey(type)) {
                return _axes[type];
            }

            return null;
        }

        /// <summary>
        /// Sets or replaces the axis of a given type.
        /// </summary>
        /// <param name="type">The type of the axis.</param>
        /// <param name="axis">The axis to set.</param>
        public void SetAxis(Axis2dType type, Axis2d axis) {
            // Setting an existing type replaces its axis; otherwise it is added, so each type
            // holds at most one axis.
            if (_axes.ContainsKey(type)) {
                _axes[type] = axis;
                return;
            }
            _axes.Add(type, axis);
        }

        /// <summary>
        /// Removes the axis with the specified type.
        /// </summary>
        /// <param name="type">The type of the axis.</param>
        /// <returns>A value indicating if the removal succeeded.</returns>
        /// <remarks>Removal may fail when the given axis does not exists.</remarks>
        public bool Remove(Axis2dType type) {
            // Returns false for an axis that is missing instead of calling the dictionary with
            // that key.
            if (!_axes.ContainsKey(type))
                return false;
            return _axes.Remove(type);
        }

        /// <summary>
        /// Clears the curves plotted.
        /// </summary>
        /// <remarks>Does not clear axes.</remarks>
        public void Clear() {
            _curves.Clear();
        }

        /// <summary>
        /// Adds the specified curve to the list of curves to plot.
        /// </summary>
        /// <param name="curve">The curve to plot.</param>
        public void Add(LineGraph2d curve) {
            _curves.Add(curve);
        }

        /// <summary>
        /// Adds the specified curves.
        /// </summary>
        /// <param name="curves">The curves to add.</param>
        public void AddRange(IEnumerable<LineGraph2d> curves) {
            _curves.AddRange(curves);
        }
        #endregion

        #region Indexers

        /// <summary>
        /// Gets the number of curves.
        /// </summary>
        /// <value>
        /// The number of curves in the collection [Read Only]
        /// </value>
        public int Count {
            get {
                return _curves.Count;
            }
        }

        /// <summary>
        /// Gets the <see cref="LineGraph2d"/> at the specified index.
        /// </summary>
        /// <value>
        /// The selected curve,   [Read Only]
        /// </value>
        public LineGraph2d this[int index] {
            get {
                return _curves[index];
            }
        }
        #endregion

        #region Properties 

        /// <summary>
        /// Gets or sets the title of the plot [Read-Write]
        /// </summary>
        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
                RaiseNotifyPersistablePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the legend of this <see cref="Graph2d"/> is visible. [Read-Write]
        /// </summary>
        /// <value>
        /// 	<c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsLegendVisible {
            get { return _isLegendVisible; }
            set {
                _isLegendVisible = value;
                RaiseNotifyPersistablePropertyChanged("IsLegendVisible");
            }
        }

        /// <summary>
        /// Gets or sets the location where the legend is displayed. [Read-Write]
        /// </summary>
        /// <value>
        /// The location where the legend is displayed.
        /// </value>
        public string LegendPosition {
            get { return _legendPosition; }
            set { 
                _legendPosition = value;
                RaiseNotifyPersistablePropertyChanged("LegendPosition");
            }
        }
        #endregion

        #region Persistence
        /// <summary>
        /// Implements the body of <see cref="DeserializeSimpleTypeMembers"/>
        /// </summary>
        /// <param name="reader">Reader to pull values from.</param>
        public override void DeserializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeReader reader) {
            base.DeserializeSimpleTypeMembers(reader);

            string smem;

            if (reader.ReadValue("title", out smem))
                _title = smem;

            bool bmem;
            if (reader.ReadValue("isLegendVisible", out bmem))
                _isLegendVisible = bmem;
            if (reader.ReadValue("legendPosition", out smem))
                _legendPosition = smem;
        }

        /// <summary>
        /// Implements the body of <see cref="SerializeSimpleTypeMembers"/>
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public override void SerializeSimpleTypeMembers(Framework.IFenleLioSimpleTypeWriter writer) {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("title", _title);
            writer.WriteValue("isLegendVisible", _isLegendVisible);
            writer.WriteValue("legendPosition", _legendPosition);
        }

        /// <summary>
        /// Implements the body of <see cref="DeserializeCompoundTypeMembers"/>
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        public override void DeserializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeReader reader) {
            base.DeserializeCompoundTypeMembers(reader);

            List<LineGraph2d> curres = new List<LineGraph2d>();

            // The curves are replaced only when the collection was read; a missing "Curves" key
            // keeps the current ones.
            if (Framework.SerializationHelper.ReadGenericCollection<LineGraph2d>(reader, "Curves", curres)) {
                _curves.Clear();
                _curves.AddRange(curres);
            }

            Dictionary<Axis2dType, Axis2d> axisDict = new Dictionary<Axis2dType, Axis2d>();

            // The axes are restored in the same way, and loading does not require an X axis to be
            // present.
            if (Framework.SerializationHelper.ReadGenericDictionary<Axis2dType, Axis2d>(reader, "Axes", axisDict)) {
                _axes.Clear();
                _axes.AddRange(axisDict);
            }
        }

        /// <summary>
        /// Implements the body of <see cref="SerializeCompoundTypeMembers"/>
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public override void SerializeCompoundTypeMembers(Framework.IFenleLioCompoundTypeWriter writer) {
            base.SerializeCompoundTypeMembers(writer);

            // The keys "Curves" and "Axes" must match those read on load.
            Framework.SerializationHelper.WriteGenericCollection<LineGraph2d>(writer, "Curves", _curves);
            Framework.SerializationHelper.WriteGenericDictionary<Axis2dType, Axis2d>(writer, "Axes", _axes);
        }
        #endregion
    }
}
