/*
 * Lays out a vertical list of pickable entries: single images, text labels and grids of equally
 * sized image cells. It computes each entry's rectangle and the control's size, paints the
 * entries, highlights the one under the mouse and raises ValuePicked with the clicked entry's
 * value. CalcLayout must run before painting or hit-testing, because it is the only code that
 * fills each item's rectangle. The constructor calls it once, so changing PickItems,
 * PickItemMargin or Font afterwards needs another call and a Size update. The hover state in
 * pickedItem is shared between mouse tracking and painting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pritatia.Controls
{
    public class ImagePickerControl: Control
    {
        /// <summary>
        /// Padding in pixels on every side of each image or text, so it is added twice to each
        /// item's width and height.
        /// </summary>
        int margin = 2;
        /// <summary>
        /// Each entry is a PickImage, a PickString or a two-dimensional PickImage array, and
        /// entries are stacked top to bottom in list order.
        /// </summary>
        IList<object> items;

        public IList<object> PickItems
        {
            get { return items; }
            set { items = value; }
        }

        public int PickItemMargin
        {
            get { return margin; }
            set { margin = value; }
        }

        /// <summary>
        /// Item currently under the mouse and drawn highlighted, or null when the pointer is over
        /// no item.
        /// </summary>
        PickItem pickedItem;

        public event EventHandler<PickEventArgs> ValuePicked;

        public ImagePickerControl(IList<object> items)
        {
            this.items = items;
            this.Size = CalcLayout();
        }

        /// <summary>
        /// Runs two passes: the first stacks items vertically and finds the widest one, and the
        /// second stretches single images and strings to the full width and centres each grid
        /// horizontally. The result is the total width and height.
        /// </summary>
        public Size CalcLayout()
        {
            int height = 0;
            int maxWidth = 0;

            foreach (var o in items)
            {
                // All cells of a grid share one cell size: the largest image width and the largest
                // image height found anywhere in it.
                if (o is PickImage[,])
                {
                    PickImage[,] images = o as PickImage[,];
                    Size imageSize = new Size();
                    
                    int maxr = images.GetUpperBound(0);
                    int maxc = images.GetUpperBound(1);

                    for (int r = images.GetLowerBound(0); r <= maxr; r++)
                    {
                        for (int c = images.GetLowerBound(1); c <= maxc; c++)
                        {
                            imageSize.Height = Math.Max(imageSize.Height, images[r, c].image.Size.Height);
                            imageSize.Width = Math.Max(imageSize.Width, images[r, c].image.Size.Width);
                        }
                    }

                    for (int r = 0; r < images.GetLength(0); r++ )
                    {
                        for (int c = 0; c < images.GetLength(1); c++)
                        {
                            PickImage pi = images[r, c];
                            // Cells sit side by side with no gap beyond their own margins; with
                            // margin 2 and 16-pixel images, cells are 20 wide at X = 0, 20 and 40.
                            pi.rectangle.X = c * (margin * 2 + imageSize.Width);
                            pi.rectangle.Y = height;
                            pi.rectangle.Width = imageSize.Width + 2 * margin;
                            pi.rectangle.Height = imageSize.Height + 2 * margin;
                        }

                        height += imageSize.Height + 2 * margin;
                    }

                    // Grid width counts one margin less than its cells span; in the example above
                    // that is 3 × 20 − 2 = 58.
                    maxWidth = Math.Max(maxWidth, (imageSize.Width + 2 * margin) * images.GetLength(1) - margin);

                }
                else if (o is PickImage)
                {
                    PickImage p = o as PickImage;
                    p.rectangle.X = 0;
                    p.rectangle.Y = height;
                    p.rectangle.Height = p.image.Size.Height + margin * 2;
                    height += p.rectangle.Height;
                    maxWidth = Math.Max(maxWidth, p.image.Size.Width + margin * 2);
                }
                else if (o is PickString)
                {
                    PickString p = o as PickString;
                    p.rectangle.X = 0;
                    p.rectangle.Y = height;
                    Size imageSize = TextRenderer.MeasureText(p.text, this.Font);
                    p.rectangle.Height = imageSize.Height + margin * 2;
                    height += p.rectangle.Height;
                    maxWidth = Math.Max(maxWidth, imageSize.Width + margin * 2);
                }
            }

            // Adds a margin on both sides of the widest entry; for a lone three-column grid of
            // 16-pixel images, 58 + 4 = 62.
            maxWidth += margin * 2;

            foreach (var o in items)
            {
                // Only single items get the full width, so their highlight spans the control and
                // text centres across it; grid cells keep their own width.
                if (o is PickString)
                    (o as PickString).rectangle.Width = maxWidth;
                if (o is PickImage)
                    (o as PickImage).rectangle.Width = maxWidth;
                else if (o is PickImage[,])
                {
                    PickImage[,] images = o as PickImage[,];
                    // The right edge of the last cell is the grid's unshifted width, 60 in the
                    // example, so shift = (62 − 60) / 2 = 1 centres it; integer division drops an
                    // odd pixel.
                    int width2 = images[images.GetLength(0) - 1, images.GetLength(1) - 1].rectangle.Right;
                    int shift = (maxWidth - width2) / 2;

                    int maxr = images.GetUpperBound(0);
                    int maxc = images.GetUpperBound(1);

                    for (int r = images.GetLowerBound(0); r <= maxr; r++)
                    {
                        for (int c = images.GetLowerBound(1); c <= maxc; c++)
                        {
                            images[r, c].rectangle.X += shift;
                        }
                    }
                }
            }

            return new Size(maxWidth, height);
        }

        /// <summary>
        /// Fills the item's rectangle with the highlight colour or the control background. It then
        /// draws the image offset by margin from the rectangle's top-left corner, or draws the text
        /// centred in the rectangle in the matching colour. Both painting and hover tracking go
        /// through this method, so an override changes both.
        /// </summary>
        protected virtual void DrawPickItem(Graphics graphics, PickItem item, bool bHighlight)
        {
            if (bHighlight)
                graphics.FillRectangle(new SolidBrush(Color.FromKnownColor(KnownColor.Highlight)), item.rectangle);
            else
                graphics.FillRectangle(new SolidBrush(BackColor), item.rectangle);

            if (item is PickImage)
            {
                PickImage pi = item as PickImage;
                graphics.DrawImage(pi.image, new Point(pi.rectangle.Left + margin, pi.rectangle.Top + margin));
            }
            else if (item is PickString)
            {
                PickString ps = item as PickString;
                TextRenderer.DrawText(graphics, ps.text, Font, ps.rectangle,
                    bHighlight ? 
                        Color.FromKnownColor(KnownColor.HighlightText) :
                        ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        /// <summary>
        /// Redraws every item and highlights the one matching pickedItem, so the hover highlight
        /// survives a repaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            foreach (var o in items)
            {
                PickImage[,] images = o as PickImage[,];
                if (images != null)
                {
                    int maxr = images.GetUpperBound(0);
                    int maxc = images.GetUpperBound(1);

                    for (int r = images.GetLowerBound(0); r <= maxr; r++)
                    {
                        for (int c = images.GetLowerBound(1); c <= maxc; c++)
                        {
                            var item = images[r, c];
                            DrawPickItem(paintEventArgs.Graphics, item, item == pickedItem);
                        }
                    }
                }
                else
                {
                    PickItem item = o as PickItem;
                    DrawPickItem(paintEventArgs.Graphics, item, o == pickedItem );
                }
            }

            base.OnPaint(paintEventArgs);
        }

        /// <summary>
        /// Only a left click over an item raises ValuePicked; clicks on empty space do nothing
        /// beyond the base handling.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var item = PickItemFromPoint(e.Location);
                if (item != null)
                    OnValuePicked(item);
            }

            base.OnMouseClick(e);
        }

        private void OnValuePicked(PickItem pickItem)
        {
            // if there are no subscribers, just return
            if (ValuePicked == null)
                return;

            // notify subscribers
            ValuePicked(this, new PickEventArgs(pickItem.value));
        }

        /// <summary>
        /// Returns the first item whose rectangle contains the point, searching in list order and
        /// row by row within a grid, or null if none does. Edges are inclusive, and Rectangle.Right
        /// and Bottom lie one past the last pixel. A point on a boundary shared by adjacent cells
        /// therefore matches the earlier cell.
        /// </summary>
        private PickItem PickItemFromPoint(Point point)
        {
            PickItem result = null;

            foreach (var o in items)
            {
                // Any array entry is treated as a grid of PickItem, and foreach over a
                // two-dimensional array visits it row by row.
                Array array = o as Array;
                if (array != null)
                {
                    foreach (PickItem t in array)
                    {
                        if (t.rectangle.Bottom < point.Y)
                            continue;
                        if (t.rectangle.Top > point.Y)
                            continue;
                        if (t.rectangle.Right < point.X)
                            continue;
                        if (t.rectangle.Left > point.X)
                            continue;

                        result = t;
                        break;
                    }

                    // Stops at the first grid hit; otherwise continue skips the single-item checks
                    // below.
                    if (result != null)
                        break;

                    continue;
                }

                PickItem pickItem = o as PickItem;

                if (pickItem.rectangle.Left > point.X)
                    continue;
                if (pickItem.rectangle.Right < point.X)
                    continue;
                if (pickItem.rectangle.Top > point.Y)
                    continue;
                if (pickItem.rectangle.Bottom < point.Y)
                    continue;

                result = pickItem;
                break;
            }

            return result;
        }

        /// <summary>
        /// Paints hover changes straight onto the window instead of invalidating. The previously
        /// hovered item is redrawn plain and the new one highlighted, and pickedItem is updated so
        /// OnPaint shows the same state later.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mouseEventArgs)
        {
            PickItem item = this.PickItemFromPoint(mouseEventArgs.Location);
            if (item != null)
            {
                Graphics g = Graphics.FromHwnd(this.Handle);
                // The old item is unhighlighted only when the pointer has moved onto a different
                // item; the same item is simply redrawn highlighted.
                if (pickedItem != null && pickedItem != item)
                {
                    DrawPickItem(g, pickedItem, false);
                    pickedItem = null;
                }
                DrawPickItem(g, item, true);
                g.Dispose();
                pickedItem = item;
            }
            else if (pickedItem != null )
            {
                // The pointer has left every item, so the old highlight is cleared and forgotten.
                Graphics g = Graphics.FromHwnd(this.Handle);
                DrawPickItem(g, pickedItem, false);
                g.Dispose();
                pickedItem = null;
            }

            base.OnMouseMove(mouseEventArgs);
        }

        /// <summary>
        /// Carries the picked item's value to ValuePicked handlers.
        /// </summary>
        public class PickEventArgs: EventArgs
        {
            object value;
            public PickEventArgs(object value)
            {
                this.value = value;
            }

            public object Value { get { return value; } }
        }

        public class PickItem
        {
            /// <summary>
            /// Set only by CalcLayout; being internal, it cannot be changed by code outside the
            /// assembly.
            /// </summary>
            internal Rectangle rectangle;
            /// <summary>
            /// Object reported through PickEventArgs.Value when this item is clicked.
            /// </summary>
            public object value;
        }

        public class PickImage: PickItem
        {
            public Image image;

            public PickImage(Image image, object value)
            {
                this.image = image;
                this.value = value;
            }
        }

        public class PickString: PickItem
        {
            public string text;

            public PickString(string text, object value)
            {
                this.text = text;
                this.value = value;
            }
        }

    }
}
