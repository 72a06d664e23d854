/*
 * Draws a bar-graph meter: a row or column of LED rectangles lit outward from the middle of the
 * range toward the current value, a bevelled frame, and a blue needle at the value. OnPaint runs
 * DrawVerticalLines, DrawMeterMarks and DrawMeterNeedle in that order, so the frame covers the LED
 * edges and the needle sits on top of both. All three share the range, value and orientation
 * fields, and DrawVerticalLines resets the graphics transform before returning so the later two
 * draw unshifted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PritatiaControls
{
    public class MeterControl : UserControl
    {
        /// <summary>
        /// Range and value of the meter; the LED values and the needle position are derived from
        /// these three on each paint.
        /// </summary>
        private double m_iValue = 0.5, m_iMin = 0, m_iMax = 1;
        private int m_iLEDCount = 15;
        /// <summary>
        /// Limits compared against a line's normalised distance from the centre, which runs from 0
        /// at the middle to about 1 at the outermost LED.
        /// </summary>
        private double m_iMinGreenValue = 0.5, m_iMinRedValue = 0.9;
        /// <summary>
        /// True means horizontal layout; the Orientation property maps it to and from a string.
        /// </summary>
        private bool m_bOrientation = true;
        private System.ComponentModel.IContainer components;

        private void DrawVerticalLines(Graphics graph)
        {
            // Geometry of a single LED; only this one rectangle is built, and each LED is drawn by
            // translating it. Vertical: width is 80% of the client width less the margin, and
            // height is one LED slot minus a 2-pixel gap.
            int x1 = ClientRectangle.Left + ClientRectangle.Width / 10 + 3,
                y = ClientRectangle.Top + 3,
                x2 = (ClientRectangle.Width-6) * 8 / 10,
                height = ClientRectangle.Height / m_iLEDCount - 2;

            // horizontal meters lay the lines out side by side
            if (m_bOrientation)
            {
                // Horizontal: the height takes 80% of the client height and the width takes one
                // slot, so with width 100 and 15 LEDs each LED is 100/15 - 2 = 4 pixels wide.
                x1 = ClientRectangle.Left + 3;
                y = ClientRectangle.Top + ClientRectangle.Height / 10 + 3;
                height = (ClientRectangle.Height - 6) * 8 / 10;
                x2 = ClientRectangle.Width / m_iLEDCount - 2;
            }

            PathGradientBrush gradBrush; GraphicsPath path;
            Rectangle lineRect = new Rectangle(x1, y, x2, height);
            path = new GraphicsPath();
            path.AddRectangle(lineRect);
            gradBrush = new PathGradientBrush(path);

            int tmpOffset = 0;
            // Counts down from LEDCount to 1 while tmpOffset counts up, so the first drawn LED
            // gets line number LEDCount.
            int nCntSquares = m_iLEDCount;

            for (;
                 tmpOffset < m_iLEDCount;
                 )
            {
                // calculate amount for line gradient
                double iRangeGradient = GetValueForLine(nCntSquares);
                if (nCntSquares < m_iLEDCount / 2 && m_bOrientation)
                    iRangeGradient = GetValueForLine(nCntSquares + 1);

                // Lines are lit from this midpoint toward the value, so a value at the centre
                // lights nothing.
                double iCenter = (m_iMax + m_iMin) / 2;

                // a line is lit when it lies between the center and the current value
                bool bLit = (iRangeGradient <= iCenter) ? iRangeGradient > m_iValue : iRangeGradient < m_iValue;

                if (bLit)
                {
                    // colour is green below the green limit, yellow below the red limit, red above
                    gradBrush.CenterColor = Color.White;
                    // Normalised distance from the centre. With range 0..1 and 15 LEDs, a line at
                    // 0.0667 gives 2 * 0.4333 * 15/14 ≈ 0.93, which is at or above the default red
                    // limit of 0.9, so it is red.
                    double grad = 2 * System.Math.Abs((iRangeGradient - iCenter) * m_iLEDCount / ((m_iLEDCount - 1) * (m_iMax - m_iMin)));
                    if (grad < m_iMinGreenValue)
                    {
                        gradBrush.SurroundColors = new Color[] { Color.Green };
                    }
                    else if (grad < m_iMinRedValue)
                    {
                        gradBrush.SurroundColors = new Color[] { Color.Yellow };
                    }
                    else
                    {
                        gradBrush.SurroundColors = new Color[] { Color.Red };
                    }
                }
                else
                {
                    gradBrush.CenterColor = Color.Gray;
                    gradBrush.SurroundColors = new Color[] { Color.Black };
                }

                // The centre is taken from the untranslated rectangle; the transform set below
                // moves it together with the rectangle.
                gradBrush.CenterPoint = new System.Drawing.PointF(lineRect.X + (lineRect.Width / 2), lineRect.Y + (lineRect.Height / 2));

                Matrix translateTransform = new Matrix();

                // render bar graph from left to right
                if (m_bOrientation)
                {
                    // Each step shifts one LED width plus the 2-pixel gap, plus 1 pixel.
                    translateTransform.Translate((tmpOffset * (x2 + 2)) + 1, 0);
                }
                // render bar graph from bottom to top
                else
                {
                    // A positive Y offset moves down, so the first LED, which has the highest line
                    // number and value, is at the top.
                    translateTransform.Translate(0, tmpOffset * (height + 2));
                }

                graph.Transform = translateTransform;
                graph.FillRectangle(gradBrush, lineRect);

                ++tmpOffset;
                nCntSquares--;
            } //for loop

            // Restores an identity transform so the frame and needle drawn next are not shifted by
            // the last LED offset.
            Matrix m = new Matrix(); m.Translate(0, 0); graph.Transform = m;

            path.Dispose();
        }

        private double GetValueForLine(int nLine)
        {
            return (m_bOrientation) ?
                m_iMax - (m_iMax -  m_iMin) * (nLine - 1) / m_iLEDCount :
                (m_iMax - m_iMin) * (nLine - 1) / m_iLEDCount + m_iMin;
        }


        // Needle
        private void DrawMeterNeedle(Graphics graphics)
        {
            try
            {
                // Clamps the value into [min, max] and writes it back to the field, so MeterValue
                // reads the clamped value after a paint. NaN and infinity both become the maximum.
                if (Double.IsNaN(m_iValue))
                    m_iValue = m_iMax;
                else if (Double.IsInfinity(m_iValue))
                    m_iValue = m_iMax;
                else if (m_iValue >= Double.MaxValue)
                    m_iValue = m_iMax;
                else if (m_iValue >= m_iMax)
                    m_iValue = m_iMax;
                else if (m_iValue <= Double.MinValue)
                    m_iValue = m_iMin;
                else if (m_iValue <= m_iMin)
                    m_iValue = m_iMin;


                if (m_bOrientation)
                {
                    Pen centerPen = new Pen(Color.Black, 3);
                    // Fixed black centre line, 3 pixels wide, marking the middle of the control.
                    graphics.DrawLine(centerPen, new Point(ClientRectangle.Width / 2 - 1, ClientRectangle.Bottom - 2),
                                                    new Point(ClientRectangle.Width / 2 - 1, ClientRectangle.Top + 1));
                    // Fraction of the range scaled to the width, then kept inside the frame. With
                    // width 100 and value 0.5 in range 0..1 the result is 100 * 0.5 - 1 = 49.
                    int nValX = (int)(ClientRectangle.Width * System.Math.Max(0, System.Math.Min(1, (m_iValue - m_iMin) / (m_iMax - m_iMin)))) - 1;
                    if (nValX > ClientRectangle.Right - 2)
                        nValX = ClientRectangle.Right - 2;
                    else if (nValX < ClientRectangle.Left + 1)
                        nValX = ClientRectangle.Left + 1;
                    Pen needlePen = new Pen(Color.Blue, 3);
                    graphics.DrawLine(needlePen, new Point(nValX, ClientRectangle.Bottom - 3),
                                                    new Point(nValX, ClientRectangle.Top + 3));
                }
                else
                {
                    Pen p = Pens.Black;
                    graphics.DrawLine(p, new Point(ClientRectangle.Left, ClientRectangle.Height / 2),
                                                    new Point(ClientRectangle.Width, ClientRectangle.Height / 2));
                    // Inverted fraction so the maximum is at the top. With height 100 and value
                    // 0.25 in range 0..1: (0.25 - 1) / (0 - 1) = 0.75, so the line is at y = 75.
                    int nValY = (int)(ClientRectangle.Height * System.Math.Max(0, System.Math.Min(1, (m_iValue - m_iMax) / (m_iMin - m_iMax))));
                    Pen pen = new Pen(Color.Blue, 3);
                    graphics.DrawLine(pen, new Point(ClientRectangle.Left, nValY), new Point(ClientRectangle.Width, nValY));
                }
            }
            catch (Exception ex)
            {
                // Drawing errors are reported to the user in a message box instead of propagating
                // out of OnPaint.
                MessageBox.Show("Error Drawing Meter Lines. Contact MisaDex technical support ifError Persists. \n Error = \"" + ex.Message + "\"", "Meter Control Error");
            }
        }

        private void DrawMeterMarks(Graphics graphics)
        {
            // Only the width of this pen is used; at width 1 it shifts the right and bottom edges
            // inward by one pixel.
            Pen highlightPen = Pens.White; //light

            int width = (int)highlightPen.Width;
            int x1 = ClientRectangle.Left + ClientRectangle.Width / 10 + 3;
            int y = ClientRectangle.Top + 3;
            int x2 = (ClientRectangle.Width - 6) * 8 / 10;

            // In vertical mode this value is the X coordinate of the right edge, despite the Y in
            // its name.
            int maxHighlightY = x2 - width;

            int innerLeft, innerTop, innerRight, innerBottom;

            if (m_bOrientation)
            {
                // horizontal lines
                x1 = ClientRectangle.Left;
                y = ClientRectangle.Top + ClientRectangle.Height / 10 + 3;

                // extreme ends
                graphics.DrawLine(Pens.White, new Point(x1, y - 4), new Point(ClientRectangle.Right - width, y - 4));  // extreme top edge
                graphics.DrawLine(Pens.White, new Point(x1, y - 4), new Point(x1, ClientRectangle.Height - width - 2));    // extreme left edge

                graphics.DrawLine(Pens.DarkGray, new Point(x1, ClientRectangle.Height - width - 2), new Point(ClientRectangle.Right - width, ClientRectangle.Height - width - 2));    // extreme bottom edge
                graphics.DrawLine(Pens.DarkGray, new Point(ClientRectangle.Right - width, y - 4), new Point(ClientRectangle.Right - width, ClientRectangle.Height - width - 2));       // extreme right edge

                // Inner frame corners, inset 2 pixels from the outer bevel, used by the shared
                // sunken-frame code below.
                innerLeft = ClientRectangle.Left + 2;
                innerTop = y - 2;
                innerRight = ClientRectangle.Right - width - 2;
                innerBottom = ClientRectangle.Height - 4 - width;
            }
            else																	// vertical lines
            {
                // extreme ends
                graphics.DrawLine(Pens.White, new Point(x1, ClientRectangle.Top), new Point(maxHighlightY, ClientRectangle.Top));  // extreme top edge
                graphics.DrawLine(Pens.White, new Point(x1, ClientRectangle.Top), new Point(x1, ClientRectangle.Height - width));    // extreme left edge

                graphics.DrawLine(Pens.DarkGray, new Point(x1, ClientRectangle.Height - width), new Point(maxHighlightY, ClientRectangle.Height - width));    // extreme bottom edge
                graphics.DrawLine(Pens.DarkGray, new Point(maxHighlightY, ClientRectangle.Top), new Point(maxHighlightY, ClientRectangle.Height - width));       // extreme right edge

                innerLeft = x1 + 2;
                innerTop = ClientRectangle.Top + 2;
                innerRight = x2 - 3;
                innerBottom = ClientRectangle.Height - 3;
            }

            // sunken inner frame
            graphics.DrawLine(Pens.DarkGray, new Point(innerLeft, innerTop), new Point(innerRight, innerTop));
            graphics.DrawLine(Pens.DarkGray, new Point(innerLeft, innerTop), new Point(innerLeft, innerBottom));
            graphics.DrawLine(Pens.White, new Point(innerLeft, innerBottom), new Point(innerRight, innerBottom));
            graphics.DrawLine(Pens.White, new Point(innerRight, innerTop), new Point(innerRight, innerBottom));
            graphics.DrawLine(Pens.LightGray, new Point(innerLeft, innerBottom + 1), new Point(innerRight, innerBottom + 1));
        }

        public int LEDCount
        {
            get { return m_iLEDCount; }
            // Zero or negative counts are ignored, which keeps the divisions by the LED count in
            // the drawing code away from zero.
            set { if (value > 0) m_iLEDCount = value; }
        }

        public string Orientation
        {
            set
            {
                // Only the exact string "Horizontal" selects horizontal layout; any other value,
                // including null, selects vertical.
                if (value == "Horizontal")
                    m_bOrientation = true;
                else
                    m_bOrientation = false;
            }
            get
            {
                if (m_bOrientation)
                    return "Horizontal";
                else
                    return "Vertical";
            }
        }

        public double MeterValue
        {
            get { return m_iValue; }
            // Stored as given. Clamping happens at paint time, and none of these setters triggers
            // a repaint.
            set { m_iValue = value; }
        }

        public double MeterMin
        {
            // No check against MeterMax; equal limits make the range-based divisions in the
            // drawing code divide by zero.
            get { return m_iMin; }
            set { m_iMin = value; }
        }
        public double MeterMax
        {
            get { return m_iMax; }
            set { m_iMax = value; }
        }


        public MeterControl()
        {
            InitializeComponent();
            Name = "MeterControl";
            Size = new Size(100, 100);
            // Double buffering paints into an off-screen buffer first, so the many LED fills do
            // not flicker.
            DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            Graphics graphics = paintEventArgs.Graphics; // get the graphics object
            // Order matters because later drawing covers earlier drawing: LEDs first, then the
            // frame over their edges, then the needle on top.
            DrawVerticalLines(graphics); // draw vertical lines in the scale
            DrawMeterMarks(graphics);    // then the background
            DrawMeterNeedle(graphics);   // now the needle in the center
        }

        protected override void Dispose(bool disposing)
        {
            // Container components are released only on explicit disposal, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the component container that Dispose releases and sets font-based autoscaling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
