/*
 * Shows a bitmap as a billboard sized to the image's pixel width and height; assigning Image
 * refreshes the cached image and raises a scene update.
 */
using OpenTK.Graphics;
using OpenTK;
using System.Drawing;
using FenleLio.Utilities;
using FenleLio.Framework;
using FenleLio.Geometry;

namespace FenleLio.Graphics3d
{
    public class ImageBillboard3d : Billboard3d
    {
        public ImageBillboard3d(Matrix4? pos, Bitmap image) : base(pos, image.Width, image.Height)
        {
            Image = image;
        }

        public Bitmap Image
        {
            get { return base.CachedImage; }
            set
            {
                base.UpdateCache(value);
                RaiseNotifyUpdateScene();
            }
        }
    }
}
