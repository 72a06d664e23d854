/*
 * Deletes histories from rigid bodies. The user selects individual history parts or whole
 * simulations, and a selected simulation's bodies lose all their histories. ValidateArguments
 * accepts only those two kinds of item. Execute gathers a per-body list of histories without
 * duplicates, asks for confirmation when Confirm is true, and then removes them. Items that cannot
 * be resolved, and any exceptions, are collected into the returned report.
 */
using System;
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.ProductModel;


namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command to delete histories, or all histories of simulations, from their bodies.
  /// </summary>
  public class ClearHistoriesCommand : CommandBase
  {
    /// <summary>
    /// The set of histories being cleared.
    /// </summary>
    ObjectCollectionCommandArgument<object> _historiesArg;
    /// <summary>
    /// If the user wants to double check the output
    /// </summary>
    private BooleanCommandArgument _confirmDeleteArg;
    /// <summary>
    /// Constructor.
    /// </summary>
    public ClearHistoriesCommand()
    {
      _historiesArg = new ObjectCollectionCommandArgument<object>("Histories",
        "Select histories or simulations containing histories to delete.");

      // Defaults to true, so the user is asked before anything is removed unless this is switched
      // off.
      _confirmDeleteArg = new BooleanCommandArgument("Confirm",
        "True if you want to confirm items to be deleted, otherwise false.", true);

      AddArgumentRange(new ICommandArgument[] { _historiesArg, _confirmDeleteArg });
      _currentArgumentIndex = 0;
    }

    /// <summary>
    /// Checks the arguments for validity.
    /// </summary>
    /// <returns></returns>
    public override ArgumentValidationResultCollection ValidateArguments()
    {
      ArgumentValidationResultCollection validationResult = base.ValidateArguments();
      // Items are checked only if base validation passed. The first bad item marks the whole
      // argument invalid and stops the scan.
      if (validationResult[_historiesArg.Name].IsValid)
      {
        foreach (object obj in _historiesArg.Values)
        {
          IDecomposedPart part = obj as IDecomposedPart;
          ILeafTaxon leaf = obj as ILeafTaxon;
          // An item passes when it is a decomposed part holding a history or a leaf taxon holding
          // a simulation. Anything else fails, including an object that is neither.
          if ((part == null && leaf == null) || 
            ( (part != null && !part.IsDataOfType(typeof(IHistory))) ||
              (leaf != null && !leaf.IsDataOfType(typeof(ISimulation))) ) 
            )          
          {
            validationResult[_historiesArg.Name].SetCanonical(false, "Only select histories or simulations.");
            break;
          }
        }
      }

      return validationResult;
    }


    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <returns></returns>
    public override object Execute()
    {
      if (!this.IsInitialized)
        throw new InvalidOperationException("Cannot execute an uninitialized command.");

      IDocument currentDoc = _context.Document;
      if (currentDoc == null)
        throw new System.InvalidOperationException(
          "Can't delete a component without a valid Document.");
      if (_historiesArg.Values.Count == 0)
        throw new InvalidOperationException("Selection set is empty.");
      // The values are copied into a local list and the selection set is emptied. Only unusable
      // history parts are added back to the selection set below.
      List<object> selectionList = new List<object>(_historiesArg.Values);
      _context.SelectionSet.Clear();

      string unusableComponentsMessage = "";
      string othersMessage = "";

      string itemsToDelete = string.Empty;

      // Maps each body to the histories to remove from it, with no history listed twice for one
      // body. Example: if history H1 of body B is selected before the simulation holding B, the
      // map first holds B -> [H1]. The simulation step then appends B's other histories and skips
      // H1.
      Dictionary<IRigidBody, IList<IHistory>> bodyHistoriesToDelete = new Dictionary<IRigidBody, IList<IHistory>>();

      foreach (object selectedObject in selectionList)
      {
        try
        {
          ILeafTaxon leaf = selectedObject as ILeafTaxon;
          IDecomposedPart part = selectedObject as IDecomposedPart;
          if (leaf != null && leaf.IsDataOfType(typeof(ISimulation)))
          {
            foreach (IRigidBody body in (leaf.Data as ISimulation).Bodies)
            {
              if (body.HasHistory)
              {
                if (bodyHistoriesToDelete.ContainsKey(body))
                {
                  foreach (IHistory history in body.Histories)
                    if(!(bodyHistoriesToDelete[body].Contains(history)))
                      bodyHistoriesToDelete[body].Add(history);
                }
                else
                {
                  // The histories are copied into a new list. The removal loop later enumerates
                  // this copy, not the body's own collection that it removes from.
                  bodyHistoriesToDelete.Add(body, new List<IHistory>(body.Histories));
                }
              }
            }
            itemsToDelete += "All histories in simulation " + leaf.Name + Environment.NewLine;
          }
          else if (part != null && part.IsDataOfType(typeof(IHistory)))
          {
            //find body
            IDecomposedPart bodyDecomposedPart = part.Owner as IDecomposedPart;
            IHistory toDeleteHistory = part.Data as IHistory;

            // A history part must sit under a decomposed part whose owner is the rigid body. If
            // that chain does not lead to a body, the part is reported and put back into the
            // selection set.
            if (bodyDecomposedPart != null && bodyDecomposedPart.Owner is IRigidBody)             
            {
              IRigidBody body = bodyDecomposedPart.Owner as IRigidBody;
              if (bodyHistoriesToDelete.ContainsKey(body))
              {
                if (!(bodyHistoriesToDelete[body].Contains(toDeleteHistory)))
                  bodyHistoriesToDelete[body].Add(toDeleteHistory);
              }
              else
              {
                bodyHistoriesToDelete.Add(body, new List<IHistory>() { toDeleteHistory });
              }

              itemsToDelete += part.DisplayName + Environment.NewLine;
            }

            else
            {
              unusableComponentsMessage +=
                string.Format("{0}\r\n", part.DisplayName);
              _context.SelectionSet.Add(selectedObject);
            }
          }
        }
        catch (Exception e)
        {
          // An exception for one item is recorded and the loop moves on, so one bad selection does
          // not stop the others.
          othersMessage += "Exception: " + e.Message + "\r\n";
        }
      }

      // With Confirm false, the query is skipped and removal runs at once. On Cancel nothing is
      // removed, but the selection set has already been cleared and the report below is still
      // built.
      if (!_confirmDeleteArg.Value || _context.QueryUser(itemsToDelete, "Are you sure you wish to delete these items", QueryOptions.OkCancel) == QueryUserResult.OK)
      {
        foreach (KeyValuePair<IRigidBody, IList<IHistory>> bodyHistories in bodyHistoriesToDelete)
        {
          foreach (IHistory deletedHistory in bodyHistories.Value)
            bodyHistories.Key.Histories.Remove(deletedHistory);
        }
      }

      string result = "";
      if (!string.IsNullOrEmpty(unusableComponentsMessage))
      {
        result += "The following decomposed part(s) could not be deleted\r\n\r\n";
        result += unusableComponentsMessage;
        result += "\r\n\r\n";
      }
      if (!string.IsNullOrEmpty(othersMessage))
      {
        result += "The following other error(s) have occured\r\n\r\n";
        result += othersMessage;
        result += "\r\n\r\n";
      }
      
      if (!string.IsNullOrEmpty(result))
      {
        _context.WriteLine("/* CLEARHISTORIES COMMAND ***********************************/");
        _context.Write(result);

        _context.IsWindowsHost();
      }

      return result;
    }

  }

}
