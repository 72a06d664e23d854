/*
 * Adds a Rhino command that first checks a licence level against a small accepted window, then
 * either saves the document's non-page views into a list held by OrcaManager or swaps the model
 * views for that saved list. RunCommand does the check and passes control to CacheOrRestore, which
 * prompts for Cache or Restore. Cache also stores the current cull-control-polygon setting in an
 * instance field. Restore applies whatever that field holds, and the field starts out false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Pritatia.PlugIn;
using Pritatia.Utilities;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.Commands;

/// <summary>
/// Script command that saves and restores the document's model views.
/// </summary>
public class OrcaCacheViewportsCommand : MRhinoScriptCommand
{
	/// <summary>
	/// Cache sets this from the application's setting, and Restore switches culling on or off to
	/// match it.
	/// </summary>
	private bool cullControlPolygon;

	private MRhinoGet.BooleanOption booleanOption = new MRhinoGet.BooleanOption(true);

	public override Guid CommandUUID()
	{
		return new Guid("{0EA11663-BF95-41bb-8496-C5A730ADE99E}");
	}

	public override string EnglishCommandName()
	{
		return "OrcaLayout";
	}

	public override bool ContextHelpURL(ref string helpUrl)
	{
		// Points to a topic in a help file kept in a Help folder next to the plug-in assembly.
		helpUrl = $"mk:@MSITStore:{Path.GetDirectoryName(base.PlugIn().OwnerAssembly.Location)}/Help/Misadex.chm::/Orca_MisaDex_Viewports.htm";
		return true;
	}

	public override IRhinoCommand.result RunCommand(IRhinoCommandContext context)
	{
		DateTime dateTime = DateTime.Now;
		dateTime = dateTime.Date;
		TimeSpan timeOfDay = dateTime.TimeOfDay;
		// Next(1, 500) gives 1 to 499, so seed * 223 % 333 is 0 to 332 and offset is 555 to 887.
		int seed = new Random((int)timeOfDay.TotalMilliseconds).Next(1, 500);
		long offset = 555 + seed * 223 % 333;
		long threshold = 0L;
		threshold = threshold + offset + 198024;
		threshold = threshold + 308580 + 41213745;
		// The sum is positive, so the remainder keeps threshold between 0 and 9999.
		threshold %= 10000L;
		string message = null;
		// The call also fills message, which becomes the body of the refusal dialog.
		long licenseLevel = PritatiaMath.Max(ref message, false, false);
		// Only threshold + 1, threshold + 2 and threshold + 3 pass. For threshold t, both t and t
		// + 4 are refused.
		if (licenseLevel <= threshold || licenseLevel > threshold + 3)
		{
			MessageBox.Show(message + "\n\nPlease contact your MisaDex vendor\nif you wish to purchase additional modules.", "MisaDex command not authorized", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return IRhinoCommand.result.failure;
		}
		return CacheOrRestore(context);
	}

	/// <summary>
	/// What the command does once authorised: prompts for Cache or Restore and does it.
	/// </summary>
	private IRhinoCommand.result CacheOrRestore(IRhinoCommandContext context)
	{
		MRhinoGetOption getOption = new MRhinoGetOption();
		getOption.SetCommandPrompt("Choose option");
		getOption.AcceptNothing(true);
		// The options are cleared and added again on each pass. Only Cancel, Cache, or Restore
		// with a non-empty list leave the loop, so Enter or Restore with an empty list prompts
		// again.
		while (true)
		{
			getOption.ClearCommandOptions();
			int cacheOption = getOption.AddCommandOption(new MRhinoCommandOptionName("Cache"));
			int restoreOption = getOption.AddCommandOption(new MRhinoCommandOptionName("Restore"));
			if (getOption.GetOption() == IRhinoGet.result.cancel)
			{
				return IRhinoCommand.result.cancel;
			}
			if (((MRhinoGet)getOption).GetResult() == IRhinoGet.result.option && getOption.Option().m_option_index == restoreOption)
			{
				if (OrcaManager.Instance.CachedViewports().Count > 0)
				{
					break;
				}
			}
			else if (((MRhinoGet)getOption).GetResult() == IRhinoGet.result.option && getOption.Option().m_option_index == cacheOption)
			{
				MRhinoView[] views = null;
				int viewCount = context.m_doc.GetViewList(ref views, true, true);
				// The list is emptied before filling, so earlier saves are never mixed with this
				// one.
				OrcaManager.Instance.CachedViewports().Clear();
				for (int i = 0; i < viewCount; i++)
				{
					if (!views[i].MainViewport().IsPageViewMainViewport())
					{
						MRhinoViewport viewport = new MRhinoViewport();
						// The list keeps a new viewport filled by CopyFrom rather than the view's
						// own viewport object.
						viewport.CopyFrom(views[i].MainViewport());
						OrcaManager.Instance.CachedViewports().Add(viewport);
					}
				}
				cullControlPolygon = RhUtil.RhinoCullControlPolygon();
				return IRhinoCommand.result.success;
			}
		}
		// Restore closes each non-page view first. It then hands ReplaceModelViews the view data
		// of each saved viewport, in saved order.
		MRhinoView[] openViews = null;
		context.m_doc.GetViewList(ref openViews, true, true);
		for (int j = 0; j < openViews.Length; j++)
		{
			MRhinoView view = openViews[j];
			if (!view.MainViewport().IsPageViewMainViewport())
			{
				context.m_doc.CloseRhinoView(view);
			}
		}
		List<On3dmView> modelViews = new List<On3dmView>();
		foreach (MRhinoViewport cachedViewport in OrcaManager.Instance.CachedViewports())
		{
			modelViews.Add(cachedViewport.m_v);
		}
		context.m_doc.ReplaceModelViews(modelViews.ToArray());
		// The script runs only when the current setting differs from the saved one.
		if (cullControlPolygon)
		{
			if (!RhUtil.RhinoCullControlPolygon())
			{
				RhUtil.RhinoApp().RunScript("-_CullControlPolygon _Cull=yes _enter");
			}
		}
		else if (RhUtil.RhinoCullControlPolygon())
		{
			RhUtil.RhinoApp().RunScript("-_CullControlPolygon _Cull=no _enter");
		}
		context.m_doc.Redraw();
		return IRhinoCommand.result.success;
	}
}
