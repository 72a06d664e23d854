using System;
using System.Linq;
using FenleLio.Framework;

namespace FenleLio.Geometry.Graph2d {
    /// <summary>
    /// Contains the data for a single bin bar.
    /// </summary>
    public class BinBar2d : PersistableBase {
        #region Instance Data

        /// <summary>
        /// A bar is the rectangle spanning start to start plus width along the axis, and lower
        /// value to upper value across it.
        /// </summary>
        double _start = 0.0;
        double _width = 0.0;
        double _lowerValue = 0.0;
        double _upperValue = 0.0;

        // Defines if this bar is horizontal in nature, or vertical.
        bool _isVertical;

        // Draw the outline with this color.
        int _lineColor;
        // The thickness of the outline.
        double _lineThickness;

        // Fill the bin with this color?
        bool _fill;
        // The fill color.
        int _color;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="BinBar2d"/> class.
        /// Simple constructor that will construct a zero length bar.
        /// </summary>
        public BinBar2d() {
            _start = 0.0;
            _width = 0.0;
            _lowerValue = 0.0;
            _upperValue = 0.0;
            _isVertical = true;
            // The default outline and fill colors are the same packed ARGB integer that the
            // constructor parameters default to.
            _lineColor = -16777216;
            _lineThickness = 1.0;
            _fill = true;
            _color = -16777216;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinBar2d"/> class.
        /// </summary>
        /// <param name="start">The start offset for the bar.</param>
        /// <param name="width">The width of the bar.</param>
        /// <param name="lowerValue">The height at the bottom.</param>
        /// <param name="upperValue">The height at the top.</param>
        /// <param name="isVertical">Are bars vertical?</param>
        /// <param name="lineColor">The color to use for the line around the bar.</param>
        /// <param name="lineThickness">The thickness to use for the line around the bin.</param>
        /// <param name="fill">Should the bin be filled?</param>
        /// <param name="color">The color used to fill the bin, nothing if fill is false.</param>
        public BinBar2d(double start, 
                        double width, 
                        double lowerValue, 
                        double upperValue,
                        bool isVertical = true, 
                        int lineColor = -16777216, 
                        double lineThickness = 1.0, 
                        bool fill = true, 
                        int color = -16777216) {
            // No checks are made, so a negative width or an upper value below the lower value is
            // stored as given.
            _start = start;
            _width = width;
            _lowerValue = lowerValue;
            _upperValue = upperValue;
            _isVertical = isVertical;
            _lineColor = lineColor;
            _lineThickness = lineThickness;
            _fill = fill;
            _color = color;
        }
        #endregion

        #region Properties

        // These are detailed in the Construction() documentation.
        /// <summary>
        /// Gets or sets a value indicating whether this instance uses vertical bars, or horizontal bars.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is vertical; otherwise, <c>false</c>.
        /// </value>
        public bool IsVertical {
            get { return _isVertical; }
            set { 
                _isVertical = value;
                RaiseNotifyPersistablePropertyChanged("IsVertical");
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
        /// Gets or sets the line thickness.
        /// </summary>
        /// <value>
        /// The line thickness.
        /// </value>
        public double LineThickness {
            get { return _lineThickness; }
            set {
                _lineThickness = value;
                RaiseNotifyPersistablePropertyChanged("LineThickness");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BinBar2d"/> is filled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if fill; otherwise, <c>false</c>.
        /// </value>
        public bool Fill {
            get { return _fill; }
            set {
                _fill = value;
                RaiseNotifyPersistablePropertyChanged("Fill");
            }
        }

        /// <summary>
        /// Gets or sets the color.  Fill with this color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public int Color {
            get { return _color; }
            set {
                _color = value;
                RaiseNotifyPersistablePropertyChanged("Color");
            }
        }

        /// <summary>
        /// Gets the shape as a <see cref="Point2DVal" /> array.
        /// </summary>
        /// <value>
        /// The shape as a <see cref="Point2DVal" /> array.
        /// </value>
        public Point2DVal[] Shape {
            get {
                // The four corners are listed in outline order: up the start edge, across the top,
                // then down the far edge.
                return new Point2DVal[]{
                    new Point2DVal(_start, _lowerValue),
                    new Point2DVal(_start, _upperValue),
                    new Point2DVal(_start + _width, _upperValue),
                    new Point2DVal(_start + _width, _lowerValue),
                 };
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Reads the simple type members of this object.
        /// </summary>
        /// <param name="reader">Read from <paramref name="reader"/>.</param>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader) {
            // Each field is read on its own key, and a missing key keeps the current value, so
            // partial data only overrides what it contains.
            base.DeserializeSimpleTypeMembers(reader);

            // Three scratch variables are reused across the reads; each is assigned only when its
            // key is present.
            int imem = 0;
            double dmem = 0.0;
            bool bmem = false;

            if (reader.ReadValue("start", out dmem))
                _start = dmem;
            if (reader.ReadValue("width", out dmem))
                _width = dmem;
            if (reader.ReadValue("lowerValue", out dmem))
                _lowerValue = dmem;
            if(reader.ReadValue("upperValue", out dmem))
                _upperValue = dmem;
            if(reader.ReadValue("isVertical", out bmem))
                _isVertical = bmem;
            if (reader.ReadValue("lineColor", out imem))
                _lineColor = imem;
            if (reader.ReadValue("lineThickness", out dmem))
                _lineThickness = dmem;
            if (reader.ReadValue("fill", out bmem))
                _fill = bmem;
            if (reader.ReadValue("color", out imem))
                _color = imem;
        }

        /// <summary>
        /// Gets the Simple Type members to call FenleLio.Framework.IFenleLioSimpleTypeWriter.
        /// </summary>
        /// <param name="writer">Serialize to this object.</param>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer) {
            // The keys written here must match the ones read above exactly, or the value will not
            // be restored.
            base.SerializeSimpleTypeMembers(writer);

            writer.WriteValue("start", _start);
            writer.WriteValue("width", _width);
            writer.WriteValue("lowerValue", _lowerValue);
            writer.WriteValue("upperValue", _upperValue);
            writer.WriteValue("isVertical", _isVertical);
            writer.WriteValue("lineColor", _lineColor);
            writer.WriteValue("lineThickness", _lineThickness);
            writer.WriteValue("fill", _fill);
            writer.WriteValue("color", _color);
        }
        #endregion
    }
}
