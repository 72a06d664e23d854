using System;
using System.Linq;
using FenleLio.Math;
using System.Collections.Generic;
using FenleLio.Framework;

namespace FenleLio.Geometry.Graph2d {
    /// <summary>
    /// A collection of 2D bins bars
    /// </summary>
    public class BinGraph2d : PersistableBase, IGraph2dEntity {
        #region Instance Data

        /// <summary>
        /// Bins are kept in insertion order, which the constructors make ascending along the axis;
        /// changes to the list mark the whole graph's persisted state as changed.
        /// </summary>
        ObservableList<BinBar2d> _bins;
        string _name;
        Axis2dType _axisType;

        #endregion

        #region Construction

        /// <summary>
        /// Initialize this instance of the <see cref="BinGraph2d"/> class.
        /// Constructs an empty collection.
        /// </summary>
        public BinGraph2d() {
            // Subscribing here means later Add, Clear or AddRange calls on the bin list raise a
            // persistable state change for this graph.
            _bins = new ObservableList<BinBar2d>();
            _bins.ObservableCollectionChanged += CollectionChanged;
            _name = "BinGraph2d";
            _axisType = Axis2dType.None;
        }

        /// <summary>
        /// Initialize this instance of the <see cref="BinGraph2d"/> class.
        /// Bins will be filled to the X Axis
        /// </summary>
        /// <param name="name">The histogram name.</param>
        /// <param name="axisType">The axis to associate with.</param>
        /// <param name="start">The start of the first bin.</param>
        /// <param name="widths">The width of each bin, must match length of heights.</param>
        /// <param name="heights">The height of each bin, must match length of widths.</param>
        public BinGraph2d(string name, Axis2dType axisType, double start, IList<double> widths, IList<double> heights) {
            // Both lists are checked before anything is built, so a bad argument leaves no
            // half-filled graph behind.
            if (widths == null)
                throw new ArgumentNullException("widths can not be null");
            if (heights == null )
                throw new ArgumentNullException("heights can not be null");
            // Each bin takes one width and one height by index, so the counts must match; two
            // empty lists are accepted and give a graph with no bins.
            if (widths.Count != heights.Count)
                throw new ArgumentException("widths and heights must be the same length.");

            _bins = new ObservableList<BinBar2d>();
            _bins.ObservableCollectionChanged += CollectionChanged;

            // Bins are laid end to end from the start offset: start 2 with widths 1, 3 gives bins
            // at 2..3 and 3..6.
            double pos = start;

            for (int i = 0; i < widths.Count; ++i) { 
                // Bars from this constructor always rise from a lower value of zero and use the
                // default vertical style and colors.
                BinBar2d bin = new BinBar2d(pos, widths[i], 0.0, heights[i]);
                // A negative width moves the next bin back along the axis, so overlapping bins are
                // not rejected here.
                pos += widths[i];
                _bins.Add(bin);
            }

            _name = name;
            _axisType = axisType;
        }

        /// <summary>
        /// Initialize this instance of the <see cref="BinGraph2d"/> class.
        /// Bins will be filled between two offsets.
        /// </summary>
        /// <param name="name">The histogram name.</param>
        /// <param name="axisType">The axis to associate with.</param>
        /// <param name="start">The start of the first bin.</param>
        /// <param name="widths">The width of each bin, must match length of heights.</param>
        /// <param name="lowerHeights">The lower height of each bin, must match length of widths.</param>
        /// <param name="upperHeights">The Upper height of each bin, must match length of widths.
        ///  </param>
        /// <param name="isVertical">Are bars vertical?</param>
        /// <param name="lineColor">The color to use for the line around the bar.</param>
        /// <param name="lineThickness">The thickness to use for the line around the bin.</param>
        /// <param name="fill">Should the bin be filled?</param>
        /// <param name="color">The color used to fill the bin, nothing if fill is false.</param>
        public BinGraph2d(string name,
                   Axis2dType axisType,
                   double start, 
                   IList<double> widths, 
                   IList<double> lowerHeights, 
                   IList<double> upperHeights,
                   bool isVertical = true,
                   int lineColor = -16777216,
                   double lineThickness = 1.0,
                   bool fill = true,
                   int color = -16777216) {
            // All three lists are validated before the bin list is created, so a failure throws
            // with no partial state.
            if (widths == null)
                throw new ArgumentNullException("widths can not be null");
            if (lowerHeights == null)
                throw new ArgumentNullException("lowerHeights can not be null");
            if (upperHeights == null)
                throw new ArgumentNullException("upperHeights can not be null");
            // The third comparison follows from the first two; any mismatch among the three counts
            // is rejected.
            if (widths.Count != lowerHeights.Count || 
                widths.Count != upperHeights.Count ||
                lowerHeights.Count != upperHeights.Count)
                throw new ArgumentException("widths and upperHeights and lowerHeights must be the same length.");
            _bins = new ObservableList<BinBar2d>();
            _bins.ObservableCollectionChanged += CollectionChanged; 
            double pos = start;

            for (int i = 0; i < widths.Count; ++i) {
                // Every bin gets the same orientation, outline and fill settings; each can be
                // restyled later through its own properties.
                BinBar2d bin = new BinBar2d(pos, widths[i], lowerHeights[i], upperHeights[i], isVertical, lineColor, lineThickness, fill, color);
                pos += widths[i];
                _bins.Add(bin);
            }

            _name = name;
            _axisType = axisType;
        }
        #endregion

        
        #region Event Handlers

        /// <summary>
        /// Handles collection changed events.
        /// </summary>
        /// <param name="sender">Object that changed.</param>
        /// <param name="e">Changed arguments.</param>
        void CollectionChanged(object sender, ObservableCollectionChangedEventArgs e) {
            // Any add, remove or clear on the bin list is reported as a change of persisted state,
            // not as a named property change.
            RaiseNotifyPersistableStateChanged();
        }
        #endregion

        #region Properties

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
        /// Gets or sets the type of the axis.
        /// </summary>
        /// <value>
        /// The type of the axis.
        /// </value>
        public Axis2dType AxisType {
            get { return _axisType; }
            set {
                _axisType = value;
                RaiseNotifyPersistablePropertyChanged("AxisType");
            }
        }

        /// <summary>
        /// Gets the number of bins.
        /// </summary>
        /// <value>
        /// The number of bins.
        /// </value>
        public int Count {
            get { return _bins.Count; }
        }

        /// <summary>
        /// Gets the <see cref="BinBar2d"/> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="BinBar2d"/>.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns>The bin at the given index.</returns>
        public BinBar2d this[int index] {
            get { return _bins[index]; }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Implements the body of <see cref="DeserializeSimpleTypeMembers"/>
        /// </summary>
        /// <param name="reader">Reader to pull values from.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
            // The base members are read first so both parts share one reader; the bins themselves
            // are restored with the compound members.
            base.DeserializeSimpleTypeMembers(reader);

            string smem = string.Empty;
            Axis2dType e = Axis2dType.XAxis;

            // Keys missing from the stream leave the current name and axis type as they are, so
            // older data still loads.
            if (reader.ReadValue("name", out smem))
                _name = smem;
            if (reader.ReadValue<Axis2dType>("axisType", out e))
                _axisType = e;
        }

        /// <summary>
        /// Implements the body of <see cref="SerializeSimpleTypeMembers"/>
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("name", _name);
            writer.WriteValue<Axis2dType>("axisType", _axisType);                        
        }

        /// <summary>
        /// Implements the body of <see cref="IFenleLioSerializable.DeserializeCompoundTypeMembers"/>
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        public override void DeserializeCompoundTypeMembers(IFenleLioCompoundTypeReader reader) {
            base.DeserializeCompoundTypeMembers(reader);

            List<BinBar2d> bins = new List<BinBar2d>();

            // The bins are replaced only when the collection was read; if it is absent the
            // existing bins are kept rather than cleared.
            if (SerializationHelper.ReadGenericCollection<BinBar2d>(reader, "Bins", bins)) {
                _bins.Clear();
                _bins.AddRange(bins);
            }
        }

        /// <summary>
        /// Implements the body of <see cref="IFenleLioSerializable.SerializeCompoundTypeMembers"/>
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        public override void SerializeCompoundTypeMembers(IFenleLioCompoundTypeWriter writer) {
            base.SerializeCompoundTypeMembers(writer);

            // The "Bins" key must match the one read on load, or saved bins will not come back.
            SerializationHelper.WriteGenericCollection<BinBar2d>(writer, "Bins", _bins);
        }
        #endregion
    }
}
