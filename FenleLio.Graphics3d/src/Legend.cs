/*
 * Renders a color map key into a bitmap billboard: an optional heading and subheading, then one
 * filled band per map color labeled with that color's mean value. Color map changes only set a
 * flag. The bitmap is regenerated in PreDrawGeometry, and only after the base preparation
 * succeeds.
 */
using OpenTK;
using OpenTK.Graphics;
using System.ComponentModel;
using FenleLio.Framework;
using System.Drawing;
using FenleLio.Utilities;

namespace FenleLio.Graphics3d
{
    public class Legend : ImageBillboard3d
    {
        private ColorMap _cm;
        /// <summary>
        /// Starts true so that the first successful PreDrawGeometry paints the legend over the
        /// blank bitmap handed to the base.
        /// </summary>
        bool _needsUpdate = true;
        Font _f16 = new Font(SystemFonts.CaptionFont.FontFamily, 16);
        Font _f12 = new Font(SystemFonts.CaptionFont.FontFamily, 12);
        Font _f10 = new Font(SystemFonts.CaptionFont.FontFamily, 10);

        public Legend(int width, int height, ColorMap cm) : base(null, new Bitmap(width, height))
        {
            _cm = cm;
            _cm.PropertyChanged += _cm_PropertyChanged;
            Heading = "Legend";
            Alignment = ContentAlignment.MiddleCenter;
        }

        void _cm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _needsUpdate = true;
        }

        public override bool PreDrawGeometry(IRenderContext rc)
        {
            bool returnVal = base.PreDrawGeometry(rc);
            // If the base preparation fails, the flag stays set and the repaint is tried again on
            // the next draw.
            if (returnVal && _needsUpdate)
            {
                UpdateCache(GetBitmap());
                _needsUpdate = false;
            }
            return returnVal;
        }

        protected override Bitmap GetBitmap()
        {
            Size size = new Size((int)Width, (int)Height);
            Bitmap bm = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bm))
            {
                // Fully transparent background, so only the text and the bands appear on the
                // billboard.
                g.Clear(Color.FromArgb(0, Color.White));
                int pad = 5;
                int w = size.Width - 2 * pad;
                float vPos = pad;
                float midPos = size.Width / 2;
                var stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;

                if (!string.IsNullOrEmpty(Heading))
                {
                    g.DrawString(Heading, _f16, Brushes.Black, new RectangleF(pad, vPos, w, 0), stringFormat);
                    vPos += g.MeasureString(Heading, _f16, w, stringFormat).Height;
                }
                if (!string.IsNullOrEmpty(Subheading))
                {
                    g.DrawString(Subheading, _f12, Brushes.Black, new RectangleF(pad, vPos, w, 0), stringFormat);
                    vPos += g.MeasureString(Subheading, _f12, w, stringFormat).Height;
                }

                SolidBrush br = new SolidBrush(Color.White);
                // Every band is as tall as a short sample label in the 10-point font. With N
                // colors the bands take N times that height below the headings, and anything past
                // Height is clipped by the bitmap.
                float rectH = g.MeasureString("0.12", _f10, w, stringFormat).Height;
                string dimName = _cm.Unit?.DimensionName;
                string format;
                for (int ii = 0; _cm.Count != ii; ii++)
                {
                    br.Color = _cm[ii];
                    g.FillRectangle(br, pad, vPos, w, rectH);
                    g.DrawRectangle(Pens.Black, pad, vPos, w, rectH);
                    double val = _cm.GetMeanValueForColor(ii);

                    if (!string.IsNullOrEmpty(dimName))
                    {
                        // Values whose unit has a dimension name are formatted by the current unit
                        // scale manager; the rest use the globalized number format.
                        format = UnitScaleManager.Current.GetDisplayedValue(dimName, val);
                    }
                    else
                    {
                        format = val.ToGlobalizedString();
                    }
                    // XOR with 0xFFFFFF inverts red, green and blue but keeps alpha, so the label
                    // contrasts with its band: 0xFF336699 becomes 0xFFCC9966.
                    br.Color = Color.FromArgb(0xFFFFFF ^ br.Color.ToArgb());
                    g.DrawString(format, _f10, br, midPos, vPos, stringFormat);
                    vPos += rectH;
                }
                g.Flush();
            }
            return bm;
        }

        public string Heading { get; set; }

        public string Subheading { get; set; }
    }
}
