/*
 * Display conduit on the overlay channel that redraws one chosen object in near-white on top of
 * the scene.
 */
using RMA.Rhino;
using RMA.OpenNURBS;

namespace Pritatia.Commands
{
  internal class MoveObjHighlightConduit : MRhinoDisplayConduit
  {
    public MoveObjHighlightConduit() : base(new MSupportChannels(MSupportChannels.SC_DRAWOVERLAY))
    { }

    public MRhinoObject mhrinoObject;
    private OnColor m_nearDotColor = new OnColor(254, 254, 254);
    /// <summary>
    /// When mhrinoObject is null nothing is drawn and the viewport is just flushed.
    /// </summary>
    public override bool ExecConduit(ref MRhinoDisplayPipeline mrhinoDisplayPipeline, uint current_channel, ref bool termination_flag)
    {
      if (mhrinoObject != null)
      {
        m_pVP.SetDrawColor((uint)m_nearDotColor);
        mhrinoObject.Draw(mrhinoDisplayPipeline);
        return true;
      }
      m_pVP.Flush();

      return true;
    }
  }
}
