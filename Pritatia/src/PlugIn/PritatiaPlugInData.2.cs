using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pritatia.Geometry;

namespace Pritatia.PlugIn
{
  /// <summary>
  /// Represents the data shared by all Rhino commands in the Pritatia
  /// plug-in.
  /// </summary>
  public partial class PritatiaPlugInData
  {

    /// <summary>
    /// Shows or hides an object according to the requested visibility.
    /// </summary>
    private int ApplyVisibility(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.Rhino.MRhinoObject rhinoObject, PritatiaPlugInData.Visible visible)
    {
      // Returns 1 only when the mode actually changed; 0 when the object is already in the
      // requested state or the document call fails.
      int result;
      if (this.IsVisible(visible))
      {
        if (((RMA.OpenNURBS.IOn3dmObjectAttributes)rhinoObject.Attributes()).Mode() != RMA.OpenNURBS.IOn.object_mode.hidden_object)
        {
          result = 0;
          return result;
        }
        RMA.Rhino.MRhinoObjRef mrhinoObjRef = new RMA.Rhino.MRhinoObjRef((RMA.Rhino.IRhinoObject)rhinoObject);
        if (!rhinoDoc.ShowObject((RMA.Rhino.IRhinoObjRef)mrhinoObjRef))
        {
          result = 0;
          return result;
        }
        result = 1;
      }
      else
      {
        if (((RMA.OpenNURBS.IOn3dmObjectAttributes)rhinoObject.Attributes()).Mode() == RMA.OpenNURBS.IOn.object_mode.hidden_object)
        {
          result = 0;
          return result;
        }
        RMA.Rhino.MRhinoObjRef mrhinoObjRef2 = new RMA.Rhino.MRhinoObjRef((RMA.Rhino.IRhinoObject)rhinoObject);
        if (!rhinoDoc.HideObject((RMA.Rhino.IRhinoObjRef)mrhinoObjRef2))
        {
          result = 0;
          return result;
        }
        result = 1;
      }
      return result;
    }

    /// <summary>
    /// Removes every object carrying the user string pluginObj; "section" also refreshes each
    /// section's curvature-graph flag. Hidden or locked objects and layers are revealed only in
    /// silent mode or after a Yes answer, and the layers are restored afterwards.
    /// </summary>
    public void DeleteNamedObjsAndEmptyLayers(RMA.Rhino.MRhinoDoc rhinoDoc, string pluginObj, bool bDeleteEmptyLayer, bool bSilent)
    {
      if (pluginObj == "section")
      {
        // Each section's flag is cleared first, then set if any of its curves is in
        // curvature-graph analysis mode; a curve no longer in the document is skipped.
        foreach (Section section in this.f_0.AllSections())
        {
          section.SetCurvatureGraph(false);
          foreach (Guid current in ((PlanarGeometry)section).GetGeometryReferences())
          {
            RMA.Rhino.MRhinoObject mrhinoObject = rhinoDoc.LookupObject(current);
            if (mrhinoObject != null && mrhinoObject.InAnalysisMode(RMA.Rhino.MRhinoVisualAnalysisMode.RhinoCurvatureGraphAnalysisModeID))
              section.SetCurvatureGraph(true);
          }
        }
      }

      // Candidate layers are collected before any deletion, since a layer is only known to have
      // held tagged objects while those objects still exist.
      RMA.Rhino.MRhinoLayerTable mrhinoLayerTable_ = rhinoDoc.m_layer_table;
      Wintellect.PowerCollections.Set<int> set = new Wintellect.PowerCollections.Set<int>();
      int layerCnt = mrhinoLayerTable_.LayerCount();
      for (int i = 0; i < layerCnt; i++)
      {
        RMA.Rhino.IRhinoLayer rhinoLayer = mrhinoLayerTable_[i];
        RMA.Rhino.MRhinoObject[] objects = null;
        rhinoDocLookup(rhinoDoc, rhinoLayer, ref objects);

        if (pluginObj == "section")
        {
          bool found = false;
          for (int j = 0; j < objects.Length; j++)
          {
            RMA.Rhino.MRhinoObject layerObject = objects[j];
            if (layerObject != null && cf.a((RMA.Rhino.IRhinoObject)layerObject))
            {
              set.Add(i);
              found = true;
              break;
            }
          }

          // With bDeleteEmptyLayer, a layer without a matching object is still a candidate when
          // its direct parent is named "MisaDex Sections".
          if (!found && bDeleteEmptyLayer)
          {
            RMA.Rhino.IRhinoLayer parentLayer = rhinoLayer.ParentLayer(false);
            if (parentLayer != null && ((RMA.OpenNURBS.IOnLayer)parentLayer).m_name == "MisaDex Sections")
              set.Add(i);
          }
        }
        else
        {
          // Only the presence of the key is tested; the value read into b is discarded.
          string b = "";
          for (int j = 0; j < objects.Length; j++)
          {
            RMA.Rhino.MRhinoObject layerObject = objects[j];
            if (layerObject != null && ((RMA.OpenNURBS.IOnObject)layerObject.Attributes()).GetUserString(pluginObj, ref b))
            {
              set.Add(i);
              break;
            }
          }
        }
      }

      int lockedFlag = 1;
      int hiddenFlag = 2;
      List<RMA.Rhino.MRhinoObject> list = GetObjectWithUserString(pluginObj);
      IDictionary<RMA.Rhino.IRhinoLayer, int> dictionary = new Dictionary<RMA.Rhino.IRhinoLayer, int>();
      int num = 0;
      int num2 = 0;

      foreach (RMA.Rhino.MRhinoObject current in list)
      {
        RMA.Rhino.IRhinoLayer rhinoLayer = current.ObjectLayer();
        // Walks up through every ancestor layer, since a locked or hidden parent also blocks
        // deleting the objects beneath it.
        while (rhinoLayer != null)
        {
          int num3 = 0;
          if (((RMA.OpenNURBS.IOnLayer)rhinoLayer).IsLocked())
          {
            num3 |= lockedFlag;
          }
          if (!((RMA.OpenNURBS.IOnLayer)rhinoLayer).IsVisible())
          {
            num3 |= hiddenFlag;
          }
          if (num3 > 0)
          {
            int current2;
            if (dictionary.TryGetValue(rhinoLayer, out current2))
            {
              // The flags are merged only when none of the new bits are already set; if the stored
              // value shares a bit with num3, the new bits are not added.
              if ((current2 & num3) == 0)
              {
                dictionary.Remove(rhinoLayer);
                dictionary.Add(rhinoLayer, current2 | num3);
              }
            }
            else
            {
              dictionary.Add(rhinoLayer, num3);
            }
          }
          rhinoLayer = rhinoLayer.ParentLayer(false);
        }
        if (((RMA.OpenNURBS.IOn3dmObjectAttributes)current.Attributes()).Mode() == RMA.OpenNURBS.IOn.object_mode.locked_object)
        {
          num++;
        }
        if (((RMA.OpenNURBS.IOn3dmObjectAttributes)current.Attributes()).Mode() == RMA.OpenNURBS.IOn.object_mode.hidden_object)
        {
          num2++;
        }
      }

      // The prompt appears only when something is locked or hidden; otherwise the plain deletion
      // below runs without asking.
      bool hasLockedOrHidden = dictionary.Count > 0 || num > 0 || num2 > 0;
      if (hasLockedOrHidden && (bSilent || System.Windows.Forms.MessageBox.Show("Would you like to delete locked and hidden sections?", "Locked/Hidden Deletion", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes))
      {
        // unlock and show the layers holding the objects
        foreach (KeyValuePair<RMA.Rhino.IRhinoLayer, int> pair in dictionary)
        {
          RMA.Rhino.IRhinoLayer rhinoLayer = pair.Key;
          RMA.OpenNURBS.OnLayer onLayer_ = new RMA.OpenNURBS.OnLayer((RMA.OpenNURBS.IOnLayer)rhinoLayer);
          if ((pair.Value & lockedFlag) != 0)
            onLayer_.SetLocked(false);
          if ((pair.Value & hiddenFlag) != 0)
            onLayer_.SetVisible(true);
          // The layer is modified through a copy written back by index, and the original state is
          // kept in the dictionary value for the restore pass.
          mrhinoLayerTable_.ModifyLayer((RMA.OpenNURBS.IOnLayer)onLayer_, ((RMA.OpenNURBS.IOnLayer)rhinoLayer).m_layer_index, true);
        }

        foreach (RMA.Rhino.MRhinoObject mrhinoObject_ in list)
        {
          RMA.Rhino.MRhinoObjRef mrhinoObjRef = new RMA.Rhino.MRhinoObjRef((RMA.Rhino.IRhinoObject)mrhinoObject_);
          // An object is unlocked or shown before DeleteObject so the deletion is not blocked by
          // its locked or hidden mode.
          if (((RMA.OpenNURBS.IOn3dmObjectAttributes)mrhinoObject_.Attributes()).Mode() == RMA.OpenNURBS.IOn.object_mode.locked_object)
            rhinoDoc.UnlockObject((RMA.Rhino.IRhinoObjRef)mrhinoObjRef);
          if (((RMA.OpenNURBS.IOn3dmObjectAttributes)mrhinoObject_.Attributes()).Mode() == RMA.OpenNURBS.IOn.object_mode.hidden_object)
            rhinoDoc.ShowObject((RMA.Rhino.IRhinoObjRef)mrhinoObjRef);
          rhinoDoc.DeleteObject((RMA.Rhino.IRhinoObjRef)mrhinoObjRef);
        }

        // restore the original layer states
        foreach (KeyValuePair<RMA.Rhino.IRhinoLayer, int> pair in dictionary)
        {
          RMA.Rhino.IRhinoLayer rhinoLayer = pair.Key;
          RMA.OpenNURBS.OnLayer onLayer_ = new RMA.OpenNURBS.OnLayer((RMA.OpenNURBS.IOnLayer)rhinoLayer);
          if ((pair.Value & lockedFlag) != 0)
            onLayer_.SetLocked(true);
          if ((pair.Value & hiddenFlag) != 0)
            onLayer_.SetVisible(false);
          mrhinoLayerTable_.ModifyLayer((RMA.OpenNURBS.IOnLayer)onLayer_, ((RMA.OpenNURBS.IOnLayer)rhinoLayer).m_layer_index, true);
        }
      }
      else
      {
        // Reached when nothing is locked or hidden, or when the user answers No; locked or hidden
        // objects then go through DeleteObject without being revealed.
        foreach (RMA.Rhino.MRhinoObject current in list)
        {
          RMA.Rhino.MRhinoObjRef mrhinoObjRef2 = new RMA.Rhino.MRhinoObjRef((RMA.Rhino.IRhinoObject)current);
          rhinoDoc.DeleteObject((RMA.Rhino.IRhinoObjRef)mrhinoObjRef2);
        }
      }

      // Candidate layers are deleted only if the lookup now finds no objects on them.
      if (bDeleteEmptyLayer)
      {
        foreach (int current6 in set)
        {
          RMA.Rhino.IRhinoLayer rhinoLayer = mrhinoLayerTable_[current6];
          RMA.Rhino.MRhinoObject[] objects = null;
          if (rhinoDoc.LookupObject(rhinoLayer, ref objects) == 0)
          {
            mrhinoLayerTable_.DeleteLayer(current6, true);
          }
        }
      }

      // Redraws only when at least one tagged object was found.
      if (list.Count <= 0)
        return;
      rhinoDoc.Redraw();
    }

    private static int rhinoDocLookup(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.Rhino.IRhinoLayer rhinoLayer, ref RMA.Rhino.MRhinoObject[] objects)
    {
      return rhinoDoc.LookupObject(rhinoLayer, ref objects);
    }

  }
}
