/*
 * Declares the capture contract: grab the current frame as a bitmap, or write a frame sequence to
 * disk with a progress callback that also reports the frame rate.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Input;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace FenleLio.Graphics3d
{
  public delegate bool CaptureFramesProgressDelegate(int totalFrames, int lastFrame);

  public interface IGraphic3dCapture
  {
    System.Drawing.Bitmap CaptureCurrent();
    bool CaptureFramesToDisk(string directoryName, string fileNameFormat, System.Drawing.Imaging.ImageFormat format, CaptureFramesProgressDelegate progress, out double frameRate);
  }
}
