/*
 * Deletes the selected objects from the current document and returns a text log of what could not
 * be removed. Execute sorts each selected object into a deletable candidate or into one of the
 * rejection texts. A candidate is either a taxon paired with its parent or a decomposed part
 * paired with its owner. When Confirm is true the user is asked first, and then DeleteItems
 * removes the candidates. Rejected objects go back into the selection set so they stay visible,
 * and RecursiveFindRefObjects gathers the referenceable data of deleted leaf taxa so the log can
 * warn that it may be orphaned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Command that will delete objects
    /// </summary>
    public class DeleteCommand : CommandBase
    {
        /// <summary>
        /// When true, Execute shows the candidate list and deletes only on a Yes answer; when false
        /// it deletes without asking. Defaults to true.
        /// </summary>
        BooleanCommandArgument _confirmDeleteArg;
        /// <summary>
        /// Accepts objects of any type; Execute decides for each one whether and how it can be
        /// deleted.
        /// </summary>
        ObjectCollectionCommandArgument<object> _objsArg;

        /// <summary>
        /// Constructor
        /// </summary>
        public DeleteCommand()
            : base()
        {
            _objsArg = new ObjectCollectionCommandArgument<object>("Objects", "Select objects to delete.");
            _confirmDeleteArg = new BooleanCommandArgument("Confirm", "True if you want to confrm items to be deleted, otherwise false.", true);

            AddArgumentRange(new ICommandArgument[] { _objsArg, _confirmDeleteArg });

            _currentArgumentIndex = 0; // Reset current argument index since default constructor created new objects.
        }

        /// <summary>
        /// Executes the command and returns the log of the delete operation.
        /// </summary>
        /// <returns>Log of the delete operation.</returns>
        public override object
        Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            IDocument doc = _context.Document;
            if (doc == null)
                throw new System.InvalidOperationException("Can't delete a component without a valid Document.");

            // An empty selection is rejected before the selection set is cleared, so nothing
            // changes in the UI when there is nothing to delete.
            if (_objsArg.Values.Count == 0)
                throw new InvalidOperationException("Selection set is empty.");

            // The loop works on this copy rather than on the argument's own collection.
            List<object> objects = new List<object>(_objsArg.Values);

            _context.SelectionSet.Clear(); // If this succeeds, we directly manipulate objects in the document, so remove them from the UI first.

            string szOrphans = "";
            string szUndeletableParts = "";
            string szUndeletableObjs = "";
            List<PersistableTuple<object, object, string>> deletableCandidates = new List<PersistableTuple<object, object, string>>();

            // Each object ends up in one place: the candidate list, a rejection text plus
            // re-selection, or, when a check throws, only the exception text.
            foreach (object currentObj in objects)
            {

                try
                {
                    ITaxon ltObj = currentObj as ITaxon;
                    IDecomposedPart dpObj = currentObj as IDecomposedPart;
                    if (ltObj != null)
                    {
                        // Immutable taxa are never deleted; they are reported and put back into
                        // the selection.
                        if (MutabilityHelpers.IsImmutable(ltObj))
                        {
                            szUndeletableObjs += string.Format("Immutable: {0}\r\n", ltObj.Name);
                            _context.SelectionSet.Add(currentObj);
                        }
                        else
                        {
                            //Report referneceable objects that may orphaned by the deletion
                            RecursiveFindRefObjects(ltObj as ILeafTaxon, ref szOrphans);
                            // Item1 is the parent and Item2 the taxon; DeleteItems and the
                            // confirmation text act on it only when the parent is an ITaxonomy.
                            deletableCandidates.Add(new PersistableTuple<object, object, string>(ltObj.Parent, ltObj, szOrphans));
                        }
                    }
                    else if (dpObj != null)
                    {
                        // A part is deletable only when its owner implements IDecomposableEdit and
                        // that owner's CanDelete accepts it; otherwise its display name goes into
                        // the undeletable-parts text.
                        IDecomposableEdit edObj = dpObj.Owner as IDecomposableEdit;
                        if (edObj == null || !edObj.CanDelete(dpObj))
                        {
                            szUndeletableParts += string.Format("{0}\r\n", dpObj.DisplayName);
                            _context.SelectionSet.Add(currentObj);
                        }
                        else
                        {
                            deletableCandidates.Add(new PersistableTuple<object, object, string>(edObj, dpObj, ""));
                        }
                    }
                    else
                    {
                        // Objects that are neither taxa nor decomposed parts are reported by their
                        // ToString text and re-selected.
                        szUndeletableObjs += string.Format("could not delete object: {0}\r\n", currentObj.ToString());
                        _context.SelectionSet.Add(currentObj);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    // A failing check records only the message; the object is neither a candidate
                    // nor put back into the selection.
                    szUndeletableObjs += "Exception: " + e.Message + "\r\n";
                }
            }
            //Set what items are to be deleted in the confirmation dialog
            string itemsToDelete = string.Empty;
            // Builds the confirmation text with one name per line: the taxon Name for taxonomy
            // parents and the DisplayName for decomposable owners; candidates whose first item is
            // neither are not listed.
            foreach (PersistableTuple<object, object, string> curOjbTuple in deletableCandidates)
            {
                if (curOjbTuple.Item1 is ITaxonomy)
                {
                    ITaxon ltObj = curOjbTuple.Item2 as ITaxon;
                    itemsToDelete += ltObj.Name + Environment.NewLine;
                }
                if (curOjbTuple.Item1 is IDecomposableEdit)
                {
                    IDecomposedPart dpObj = curOjbTuple.Item2 as IDecomposedPart;
                    itemsToDelete += dpObj.DisplayName + Environment.NewLine;
                }

            }

            //Delete confirmation
            if (_confirmDeleteArg.Value)
            {
                // Only a Yes answer deletes; any other answer leaves every candidate in place,
                // while the log below is still built and returned.
                if (_context.QueryUser(itemsToDelete, "Are you sure you wish to delete these items", QueryOptions.YesNo) == QueryUserResult.Yes)
                {
                    DeleteItems(deletableCandidates);
                }
            }
            else
            {
                DeleteItems(deletableCandidates);
            }

            // Create output
            string szLog = "";

            // Up to three sections are added in a fixed order: orphans, then undeletable parts,
            // then other errors. Each section appears only when its text is non-empty, and an
            // empty log writes nothing to the context.
            if (!String.IsNullOrEmpty(szOrphans))
            {
                szLog += "The following referenceable object(s) may have been orphaned as a result of the delete operation\r\n\r\n";
                szLog += szOrphans;
                szLog += "\r\n\r\n";
            }
            if (!String.IsNullOrEmpty(szUndeletableParts))
            {
                szLog += "The following decomposed part(s) could not be deleted\r\n\r\n";
                szLog += szUndeletableParts;
                szLog += "\r\n\r\n";
            }
            if (!String.IsNullOrEmpty(szUndeletableObjs))
            {
                szLog += "The following other error(s) have occured\r\n\r\n";
                szLog += szUndeletableObjs;
                szLog += "\r\n\r\n";
            }

            if (!string.IsNullOrEmpty(szLog))
            {
                _context.WriteLine("/* DELETE COMMAND ***********************************/");
                _context.Write(szLog);

                _context.IsWindowsHost();
            }

            return szLog;
        }

        /// <summary>
        /// Removes the candidates from their owners in list order.
        /// </summary>
        private void DeleteItems(List<PersistableTuple<object, object, string>> deletableCandidates)
        {
            foreach (PersistableTuple<object, object, string> curOjbTuple in deletableCandidates)
            {
                if (curOjbTuple.Item1 is ITaxonomy)
                {
                    ITaxonomy parentTax = curOjbTuple.Item1 as ITaxonomy;
                    ITaxon childTax = curOjbTuple.Item2 as ITaxon;

                    // The index is looked up just before each removal, so earlier removals from
                    // the same parent do not leave it stale.
                    parentTax.RemoveChildTaxonAt(childTax.Parent.IndexOf(childTax));
                }
                if (curOjbTuple.Item1 is IDecomposableEdit)
                {
                    IDecomposableEdit parentDEdit = curOjbTuple.Item1 as IDecomposableEdit;
                    IDecomposedPart dpObj = curOjbTuple.Item2 as IDecomposedPart;
                    // Parts are removed through the same owner whose CanDelete approved them.
                    parentDEdit.Delete(dpObj);
                }
            }

        }

        /// <summary>
        /// For a leaf taxon whose data is referenceable with a valid moniker, appends a line of the
        /// form name, colon, instance GUID. If that data is itself a root taxon, each of its leaf
        /// descendants is checked the same way. Taxa that are not leaves arrive as null and add
        /// nothing.
        /// </summary>
        private void RecursiveFindRefObjects(ILeafTaxon ltObj, ref string errors)
        {
            if (ltObj != null)
            {
                IReferenceable refObj = ltObj.Data as IReferenceable;

                if (refObj != null && refObj.Moniker != null && refObj.Moniker.IsValid)
                {
                    errors += string.Format("{0}: {1}\r\n", ltObj.Name, refObj.Moniker.InstanceGuid.ToString());

                    IRootTaxon rt = refObj as IRootTaxon;
                    if (rt != null)
                    {
                        foreach (ILeafTaxon lt in rt.GetLeafDescendents())
                        {
                            RecursiveFindRefObjects(lt, ref errors);
                        }
                    }
                }
            }
        }
    }
}
