namespace FenleLio.Geometry.Plot
{
    using System;
    using System.Drawing;

    /// <summary>
    /// Encapsulates line properties (name, color, style, thickness).
    /// </summary>
    public class LineProperties
    {
        /// <summary>
        /// Fields are reached only through the properties and Set; none of the setters check
        /// ranges.
        /// </summary>
        private string _name;   // Name of the line.
        private Color _color;   // Color of the line.
        private LineStyle _lineStyle;   // Style of the line.
        private int _thickness; // Thickness of the line.
        private MarkerType _markerType; // Type of markers.
        private int _markerSize;    // Size of markers.

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LineProperties()
        {
            // Defaults match the optional parameters of the user constructor, except that the
            // colour is fixed to black here.
            this._name = string.Empty;
            this._color = Color.Black;
            this._lineStyle = LineStyle.Solid;
            this._thickness = 1;
            this._markerType = MarkerType.None;
            this._markerSize = 1;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">Another LineProperties to copy.</param>
        public LineProperties(LineProperties other)
        {
            // The fields are filled only by Set, so a null argument throws NullReferenceException.
            this.Set(other);
        }

        /// <summary>
        /// User constructor.
        /// </summary>
        public LineProperties(
            Color color,
            string name = "",
            LineStyle lineStyle = LineStyle.Solid,
            int thickness = 1,
            MarkerType markerType = MarkerType.None,
            int markerSize = 1)
        {
            this._name = name;
            this._color = color;
            this._lineStyle = lineStyle;
            this._thickness = thickness;
            this._markerType = markerType;
            this._markerSize = markerSize;
        }

        /// <summary>
        /// Sets the line's properties from an existing line.
        /// </summary>
        public void Set(LineProperties lp)
        {
            this._name = lp.Name;
            this._color = lp.Color;
            this._lineStyle = lp.LineStyle;
            this._thickness = lp.LineThickness;
            this._markerType = lp._markerType;
            this._markerSize = lp._markerSize;
        }

        /// <summary>
        /// Sets the line's color from a set of ARGB values.
        /// </summary>
        /// <param name="a">Alpha, 0 to transparent and 255 to opaque.</param>
        /// <param name="r">Red amount, 0 to 255.</param>
        /// <param name="g">Green amount, 0 to 255.</param>
        /// <param name="b">Blue amount, 0 to 255.</param>
        public void SetColor(int a, int r, int g, int b)
        {
            // Color.FromArgb throws ArgumentException if any component is outside 0 to 255.
            this._color = Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Sets the line's color from a BasicColor.
        /// </summary>
        /// <param name="basicColor">The BasicColor.</param>
        public void SetColor(BasicColor basicColor)
        {
            // Only the Color of the BasicColor is kept, so later changes to that object do not
            // affect this line.
            this._color = basicColor.Color;
        }

        /// <summary>
        /// Returns the Line Color.
        /// </summary>
        public Color Color
        {
            get
            {
                return this._color;
            }

            set
            {
                this._color = value;
            }
        }

        /// <summary>
        /// Returns the Line Name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// Returns the Line Style.
        /// </summary>
        public LineStyle LineStyle
        {
            get
            {
                return this._lineStyle;
            }

            set
            {
                this._lineStyle = value;
            }
        }

        /// <summary>
        /// Marker type sets the gnuplot point type. None, or any value ConvertLineProperties does
        /// not map, gives no markers and no point size.
        /// </summary>
        public MarkerType MarkerType
        {
            get
            {
                return this._markerType;
            }

            set
            {
                this._markerType = value;
            }
        }

        /// <summary>
        /// Returns the Line Thickness.
        /// </summary>
        public int LineThickness
        {
            get
            {
                return this._thickness;
            }

            set
            {
                this._thickness = value;
            }
        }

        /// <summary>
        /// Returns the Marker Size.
        /// </summary>
        public int MarkerSize
        {
            get
            {
                return this._markerSize;
            }

            set
            {
                this._markerSize = value;
            }
        }
    }
}
