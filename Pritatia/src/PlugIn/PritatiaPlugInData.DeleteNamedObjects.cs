/*
 * Deletes the document objects tagged with a given user-string key and can then remove the layers
 * they leave empty. It first finds candidate layers: for the key "section", layers holding section
 * curves or sitting under "MisaDex Sections"; for other keys, layers holding an object that
 * carries the key. If any tagged object is locked or hidden, or sits under a locked or hidden
 * layer, the user may be asked first. On yes, those layers are unlocked and shown, the objects are
 * deleted, and the layers are put back as they were. ApplyVisibility is a separate show-or-hide
 * helper that reports whether it changed anything.
 */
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
      // Returns 1 only when the object's mode really changed. It returns 0 when the object is
      // already in the requested state or when the show or hide call fails. For example, asking
      // for visible on an object in normal mode returns 0 without touching the document.
      int result;
      if (this.IsVisible(visible))
      {
        if (rhinoObject.Attributes().Mode() != RMA.OpenNURBS.IOn.object_mode.hidden_object)
        {
          result = 0;
          return result;
        }
        // The document's show and hide calls take an object reference, so the object is wrapped
        // first.
        RMA.Rhino.MRhinoObjRef mrhinoObjRef = new RMA.Rhino.MRhinoObjRef(rhinoObject);
        if (!rhinoDoc.ShowObject(mrhinoObjRef))
        {
          result = 0;
          return result;
        }
        result = 1;
      }
      else
      {
        if (rhinoObject.Attributes().Mode() == RMA.OpenNURBS.IOn.object_mode.hidden_object)
        {
          result = 0;
          return result;
        }
        RMA.Rhino.MRhinoObjRef mrhinoObjRef2 = new RMA.Rhino.MRhinoObjRef(rhinoObject);
        if (!rhinoDoc.HideObject(mrhinoObjRef2))
        {
          result = 0;
          return result;
        }
        result = 1;
      }
      return result;
    }

    /// <summary>
    /// Deletes the objects returned by GetObjectWithUserString(pluginObj). bDeleteEmptyLayer turns
    /// on removal of candidate layers that end up with no objects. bSilent skips the prompt and
    /// acts as if the user answered yes.
    /// </summary>
    public void DeleteNamedObjsAndEmptyLayers(RMA.Rhino.MRhinoDoc rhinoDoc, string pluginObj, bool bDeleteEmptyLayer, bool bSilent)
    {
      if (pluginObj == "section")
      {
        // Each section's curvature-graph flag is reset to false and then set to true if any of its
        // referenced curves is in curvature-graph analysis mode. This runs before any deletion, so
        // the lookups still find those curves.
        foreach (Section section in this.sections.AllSections())
        {
          section.SetCurvatureGraph(false);
          foreach (Guid curveId in section.GetGeometryReferences())
          {
            RMA.Rhino.MRhinoObject mrhinoObject = rhinoDoc.LookupObject(curveId);
            if (mrhinoObject != null && mrhinoObject.InAnalysisMode(RMA.Rhino.MRhinoVisualAnalysisMode.RhinoCurvatureGraphAnalysisModeID))
              section.SetCurvatureGraph(true);
          }
        }
      }

      RMA.Rhino.MRhinoLayerTable layerTable = rhinoDoc.m_layer_table;
      // Holds layer indexes, not layer objects, and they are looked up again after the deletions.
      // Because it is a set, a layer index is kept only once however many checks add it.
      Wintellect.PowerCollections.Set<int> candidateLayers = new Wintellect.PowerCollections.Set<int>();
      int layerCnt = layerTable.LayerCount();
      for (int i = 0; i < layerCnt; i++)
      {
        RMA.Rhino.IRhinoLayer rhinoLayer = layerTable[i];
        RMA.Rhino.MRhinoObject[] objects = null;
        LookupLayerObjects(rhinoDoc, rhinoLayer, ref objects);

        if (pluginObj == "section")
        {
          bool found = false;
          // One section curve is enough to make the layer a candidate, so the scan stops at the
          // first match.
          for (int j = 0; j < objects.Length; j++)
          {
            RMA.Rhino.MRhinoObject layerObject = objects[j];
            if (layerObject != null && HostGlue.IsSectionCurve(layerObject))
            {
              candidateLayers.Add(i);
              found = true;
              break;
            }
          }

          // With bDeleteEmptyLayer, a layer without a matching object is still a candidate when
          // its direct parent is named "MisaDex Sections".
          if (!found && bDeleteEmptyLayer)
          {
            RMA.Rhino.IRhinoLayer parentLayer = rhinoLayer.ParentLayer(false);
            if (parentLayer != null && parentLayer.m_name == "MisaDex Sections")
              candidateLayers.Add(i);
          }
        }
        else
        {
          // Only the presence of the key is tested; the value read into userValue is discarded.
          string userValue = "";
          for (int j = 0; j < objects.Length; j++)
          {
            RMA.Rhino.MRhinoObject layerObject = objects[j];
            if (layerObject != null && ((RMA.OpenNURBS.IOnObject)layerObject.Attributes()).GetUserString(pluginObj, ref userValue))
            {
              candidateLayers.Add(i);
              break;
            }
          }
        }
      }

      // Bit flags that can be combined, so a layer that is both locked and hidden is stored as 3.
      int lockedFlag = 1;
      int hiddenFlag = 2;
      List<RMA.Rhino.MRhinoObject> taggedObjects = GetObjectWithUserString(pluginObj);
      IDictionary<RMA.Rhino.IRhinoLayer, int> blockedLayers = new Dictionary<RMA.Rhino.IRhinoLayer, int>();
      int lockedObjectCount = 0;
      int hiddenObjectCount = 0;

      foreach (RMA.Rhino.MRhinoObject taggedObject in taggedObjects)
      {
        // Walks from the object's own layer up through every ancestor. Each locked or hidden level
        // gets its own entry, so each one can be opened and later restored.
        RMA.Rhino.IRhinoLayer rhinoLayer = taggedObject.ObjectLayer();
        while (rhinoLayer != null)
        {
          int layerFlags = 0;
          if (rhinoLayer.IsLocked())
          {
            layerFlags |= lockedFlag;
          }
          if (!rhinoLayer.IsVisible())
          {
            layerFlags |= hiddenFlag;
          }
          if (layerFlags > 0)
          {
            int storedFlags;
            // A layer shared by several tagged objects, or reached through several child layers,
            // is met more than once. For example, a stored value of 1 and new flags of 2 are saved
            // as 3.
            if (blockedLayers.TryGetValue(rhinoLayer, out storedFlags))
            {
              // The flags are merged only when none of the new bits are already set; if the stored
              // value shares a bit with layerFlags, the new bits are not added.
              if ((storedFlags & layerFlags) == 0)
              {
                blockedLayers.Remove(rhinoLayer);
                blockedLayers.Add(rhinoLayer, storedFlags | layerFlags);
              }
            }
            else
            {
              blockedLayers.Add(rhinoLayer, layerFlags);
            }
          }
          rhinoLayer = rhinoLayer.ParentLayer(false);
        }
        // These counts are only used to decide whether the prompt below is needed.
        if (taggedObject.Attributes().Mode() == RMA.OpenNURBS.IOn.object_mode.locked_object)
        {
          lockedObjectCount++;
        }
        if (taggedObject.Attributes().Mode() == RMA.OpenNURBS.IOn.object_mode.hidden_object)
        {
          hiddenObjectCount++;
        }
      }

      bool hasLockedOrHidden = blockedLayers.Count > 0 || lockedObjectCount > 0 || hiddenObjectCount > 0;
      // When nothing is locked or hidden, no prompt is shown and the else branch deletes the
      // objects directly. Answering No also takes that branch, deleting the objects without
      // changing any layer or object state.
      if (hasLockedOrHidden && (bSilent || System.Windows.Forms.MessageBox.Show("Would you like to delete locked and hidden sections?", "Locked/Hidden Deletion", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes))
      {
        // unlock and show the layers holding the objects
        foreach (KeyValuePair<RMA.Rhino.IRhinoLayer, int> pair in blockedLayers)
        {
          RMA.Rhino.IRhinoLayer rhinoLayer = pair.Key;
          // Layer settings are changed on an OnLayer copy and written back with ModifyLayer at the
          // layer's own index.
          RMA.OpenNURBS.OnLayer layerCopy = new RMA.OpenNURBS.OnLayer(rhinoLayer);
          if ((pair.Value & lockedFlag) != 0)
            layerCopy.SetLocked(false);
          if ((pair.Value & hiddenFlag) != 0)
            layerCopy.SetVisible(true);
          layerTable.ModifyLayer(layerCopy, rhinoLayer.m_layer_index, true);
        }

        foreach (RMA.Rhino.MRhinoObject taggedObject in taggedObjects)
        {
          RMA.Rhino.MRhinoObjRef mrhinoObjRef = new RMA.Rhino.MRhinoObjRef(taggedObject);
          // The object is unlocked or shown before DeleteObject is called on it.
          if (taggedObject.Attributes().Mode() == RMA.OpenNURBS.IOn.object_mode.locked_object)
            rhinoDoc.UnlockObject(mrhinoObjRef);
          if (taggedObject.Attributes().Mode() == RMA.OpenNURBS.IOn.object_mode.hidden_object)
            rhinoDoc.ShowObject(mrhinoObjRef);
          rhinoDoc.DeleteObject(mrhinoObjRef);
        }

        // restore the original layer states
        foreach (KeyValuePair<RMA.Rhino.IRhinoLayer, int> pair in blockedLayers)
        {
          RMA.Rhino.IRhinoLayer rhinoLayer = pair.Key;
          RMA.OpenNURBS.OnLayer layerCopy = new RMA.OpenNURBS.OnLayer(rhinoLayer);
          if ((pair.Value & lockedFlag) != 0)
            layerCopy.SetLocked(true);
          if ((pair.Value & hiddenFlag) != 0)
            layerCopy.SetVisible(false);
          layerTable.ModifyLayer(layerCopy, rhinoLayer.m_layer_index, true);
        }
      }
      else
      {
        foreach (RMA.Rhino.MRhinoObject taggedObject in taggedObjects)
        {
          RMA.Rhino.MRhinoObjRef mrhinoObjRef2 = new RMA.Rhino.MRhinoObjRef(taggedObject);
          rhinoDoc.DeleteObject(mrhinoObjRef2);
        }
      }

      if (bDeleteEmptyLayer)
      {
        foreach (int layerIndex in candidateLayers)
        {
          RMA.Rhino.IRhinoLayer rhinoLayer = layerTable[layerIndex];
          RMA.Rhino.MRhinoObject[] objects = null;
          // The candidate indexes were collected before the deletions, so each layer is counted
          // again here. For example, a layer whose only object was a tagged one now returns 0
          // objects and is deleted.
          if (rhinoDoc.LookupObject(rhinoLayer, ref objects) == 0)
          {
            layerTable.DeleteLayer(layerIndex, true);
          }
        }
      }

      // Redraw happens only when objects were tagged, so a call that deletes only empty layers
      // does not redraw.
      if (taggedObjects.Count <= 0)
        return;
      rhinoDoc.Redraw();
    }

    /// <summary>
    /// Returns the object count from the document lookup, and the layer's objects come back through
    /// the ref array.
    /// </summary>
    private static int LookupLayerObjects(RMA.Rhino.MRhinoDoc rhinoDoc, RMA.Rhino.IRhinoLayer rhinoLayer, ref RMA.Rhino.MRhinoObject[] objects)
    {
      return rhinoDoc.LookupObject(rhinoLayer, ref objects);
    }

  }
}
