using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pritatia.Properties
{
    /// <summary>
    /// The plug-in's images: small glyphs drawn once on first use (the part ships no image files).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Bitmaps are shared by every caller through this cache, and none is ever removed.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> cache = new Dictionary<string, Bitmap>();

        private static Bitmap Glyph(string key, int size, System.Action<Graphics, int> draw)
        {
            // The lock keeps two threads from drawing the same key and storing two bitmaps.
            lock (cache)
            {
                // Only the first call for a key draws. Later calls return that bitmap whatever the
                // other arguments, so each distinct glyph needs its own key.
                if (!cache.TryGetValue(key, out Bitmap bitmap))
                {
                    bitmap = new Bitmap(size, size);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.Clear(Color.Transparent);
                        draw(g, size);
                    }
                    cache[key] = bitmap;
                }
                return bitmap;
            }
        }

        private static Bitmap Letter(string key, string text, Color color)
        {
            return Glyph(key, 16, (g, s) =>
            {
                // A 7 pt bold font centred in 16 px leaves room for two-character labels such as
                // "DH".
                using (var font = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Bold))
                using (var brush = new SolidBrush(color))
                using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(text, font, brush, new RectangleF(0, 0, s, s), format);
            });
        }

        private static Bitmap Box(string key, Color fill, bool check, bool cross)
        {
            return Glyph(key, 13, (g, s) =>
            {
                using (var brush = new SolidBrush(fill))
                    g.FillRectangle(brush, 1, 1, s - 3, s - 3);
                g.DrawRectangle(Pens.DimGray, 1, 1, s - 3, s - 3);
                if (check)
                    g.DrawLines(new Pen(Color.Black, 2f), new[] { new Point(3, 6), new Point(5, 9), new Point(10, 3) });
                if (cross)
                {
                    // The cross runs from pixel 3 to s - 4, which is 9 at size 13, inside the box.
                    g.DrawLine(Pens.DarkRed, 3, 3, s - 4, s - 4);
                    g.DrawLine(Pens.DarkRed, 3, s - 4, s - 4, 3);
                }
            });
        }

        private static Bitmap Dot(string key, Color color)
        {
            return Glyph(key, 16, (g, s) =>
            {
                using (var brush = new SolidBrush(color))
                    g.FillEllipse(brush, 3, 3, s - 6, s - 6);
                g.DrawEllipse(Pens.Black, 3, 3, s - 6, s - 6);
            });
        }

        private static Bitmap Lock(string key, bool locked, Color color)
        {
            return Glyph(key, 16, (g, s) =>
            {
                using (var pen = new Pen(color, 2f))
                {
                    // The shackle arc spans 180 degrees when locked and 120 degrees when unlocked,
                    // so the unlocked one is open on one side.
                    g.DrawArc(pen, 4, 1, 8, 10, 180, locked ? 180 : 120);
                    using (var brush = new SolidBrush(color))
                        g.FillRectangle(brush, 3, 7, 10, 8);
                }
            });
        }

        private static Bitmap Eye(string key, bool open, Color color)
        {
            return Glyph(key, 16, (g, s) =>
            {
                using (var pen = new Pen(color, 1.5f))
                {
                    g.DrawEllipse(pen, 1, 4, 14, 8);
                    // An open eye gets a filled pupil; a closed one gets a slash across it.
                    if (open)
                        using (var brush = new SolidBrush(color))
                            g.FillEllipse(brush, 5, 5, 6, 6);
                    else
                        g.DrawLine(pen, 2, 14, 14, 2);
                }
            });
        }

        /// <summary>
        /// imageEnabled, imageChecked and imageLayerCurrent look alike, but each is a separate
        /// cached bitmap under its own key.
        /// </summary>
        public static Bitmap imageEnabled { get { return Box("imageEnabled", Color.White, true, false); } }

        public static Bitmap imageDisabled { get { return Box("imageDisabled", Color.Gainsboro, false, false); } }

        public static Bitmap imageChecked { get { return Box("imageChecked", Color.White, true, false); } }

        public static Bitmap imageUnchecked { get { return Box("imageUnchecked", Color.White, false, false); } }

        public static Bitmap imageUnknownCheckState { get { return Box("imageUnknownCheckState", Color.Silver, false, false); } }

        public static Bitmap imageLayerCurrent { get { return Box("imageLayerCurrent", Color.White, true, false); } }

        public static Bitmap imageLayerNotCurrent { get { return Box("imageLayerNotCurrent", Color.White, false, false); } }

        public static Bitmap imageLayerUnlocked { get { return Lock("imageLayerUnlocked", false, Color.DimGray); } }

        public static Bitmap imageLayerLocked { get { return Lock("imageLayerLocked", true, Color.Black); } }

        public static Bitmap imageLayerParentLocked { get { return Lock("imageLayerParentLocked", true, Color.Silver); } }

        public static Bitmap imageLayerVisible { get { return Eye("imageLayerVisible", true, Color.Black); } }

        public static Bitmap imageLayerHidden { get { return Eye("imageLayerHidden", false, Color.Black); } }

        public static Bitmap imageLayerParentHidden { get { return Eye("imageLayerParentHidden", false, Color.Silver); } }

        public static Bitmap imageByLayer { get { return Letter("imageByLayer", "L", Color.Black); } }

        public static Bitmap imageByParent { get { return Letter("imageByParent", "P", Color.Black); } }

        public static Bitmap imageByMaterial { get { return Letter("imageByMaterial", "M", Color.Black); } }

        public static Bitmap DesignHydro { get { return Letter("DesignHydro", "DH", Color.Navy); } }

        public static Bitmap Calculator { get { return Letter("Calculator", "=", Color.Black); } }

        public static Bitmap WeightCost { get { return Letter("WeightCost", "W$", Color.DarkGreen); } }

        public static Bitmap SelectFloatPlane { get { return Letter("SelectFloatPlane", "SF", Color.Navy); } }

        public static Bitmap CreateFloatPlane { get { return Letter("CreateFloatPlane", "CF", Color.Navy); } }

        public static Bitmap AddItem { get { return Letter("AddItem", "+", Color.DarkGreen); } }

        public static Bitmap CopyItem { get { return Letter("CopyItem", "C", Color.Black); } }

        public static Bitmap DeleteItem { get { return Letter("DeleteItem", "x", Color.DarkRed); } }

        public static Bitmap PropCurves { get { return Letter("PropCurves", "~", Color.Navy); } }

        public static Bitmap EditCriteria { get { return Letter("EditCriteria", "E", Color.Black); } }

        public static Bitmap View2 { get { return Letter("View2", "V", Color.Black); } }

        public static Bitmap segments
        {
            get
            {
                return Glyph("segments", 64, (g, s) =>
                {
                    // The baseline is at y = s - 10, which is 54 at size 64.
                    g.DrawLine(Pens.Black, 2, s - 10, s - 2, s - 10);
                    for (int i = 0; i < 4; i++)
                        g.DrawRectangle(Pens.Navy, 4 + i * 14, s - 10 - (10 + 6 * i), 12, 10 + 6 * i);
                });
            }
        }

        public static Bitmap boundary
        {
            get
            {
                return Glyph("boundary", 64, (g, s) =>
                {
                    g.DrawLine(Pens.Black, 2, s - 10, s - 2, s - 10);
                    // The outline rises from the baseline at both sides, peaking 45 px above the
                    // bottom at mid width.
                    g.DrawLines(Pens.Navy, new[] { new Point(4, s - 10), new Point(4, s - 30), new Point(s / 2, s - 45), new Point(s - 4, s - 20), new Point(s - 4, s - 10) });
                });
            }
        }
    }
}
