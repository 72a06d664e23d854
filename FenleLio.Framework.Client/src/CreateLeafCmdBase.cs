using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using FenleLio.Framework.Business;
using FenleLio.Math;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// Base command for creating leaf objects
    /// </summary>
    public abstract class CreateLeafCmdBase<TChild> : CommandBase
        where TChild : IReferenceable
    {
        /// <summary>
        /// Relative path of the new object.
        /// </summary>
        protected StringCommandArgument _path;
        /// <summary>
        /// Name of the new object; joined after the relative path by GenerateFullPath.
        /// </summary>
        protected StringCommandArgument _name;

        /// <summary>
        /// Creates a new CreateLeafCmdBase
        /// </summary>
        public CreateLeafCmdBase()
            : base()
        {
            // Arguments are collected first so derived overrides of CreateCommandArguments can
            // insert or reorder them before they are registered.
            List<ICommandArgument> args = new List<ICommandArgument>();

            CreateCommandArguments(args);
            // Do not change the initialization order. Add full path (i.e., path + name) argument last because
            // when selecting path from the grid the path must be populated before the name can be generated properly.

            AddArgumentRange(args.ToArray());
            _currentArgumentIndex = 0; // Reset current argument index since default constructor created new objects.
        }

        /// <summary>
        /// Creates the command arguments.
        /// </summary>
        public virtual void CreateCommandArguments(IList<ICommandArgument> args)
        {
            _path = new StringCommandArgument("relativepath", "Enter the relative path", "");
            _name = new StringCommandArgument("name", "Enter the name of this " + ShortPromptName, DefaultName);

            args.Add(_path);
            args.Add(_name);
        }

        /// <summary>
        /// Determines the completion status.
        /// </summary>
        /// <param name="completeIfNeeded"></param>
        /// <returns></returns>
        public sealed override CommandStatus GetCompletionStatus(bool completeIfNeeded)
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot complete an uninitialized command.");

            // Starting at -1 guarantees at least one pass; the loop stops once a dispatch no
            // longer advances the current argument, so a stuck argument cannot loop forever.
            int previousArgumentIndex = -1;

            // Helpers are only dispatched when completion was requested; otherwise the base status
            // is returned unchanged.
            while (base.GetCompletionStatus(completeIfNeeded) == CommandStatus.Incomplete && completeIfNeeded && previousArgumentIndex != _currentArgumentIndex)
            {
                previousArgumentIndex = _currentArgumentIndex;

                // A Fault from the helper ends completion at once instead of re-evaluating the
                // base status.
                if (CommandStatus.Fault == DispatchArgumentHelper())
                    return CommandStatus.Fault;
            }

            return base.GetCompletionStatus(completeIfNeeded);
        }

        /// <summary>
        /// Creates a new child object, to be implemented in derived classes.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public abstract TChild DerivedCreateNewObject(IDocument doc);

        /// <summary>
        /// Gets the creation taxonomy.
        /// </summary>
        /// <value>The creation taxonomy.</value>
        public abstract ITaxonomy CreationTaxonomy
        {
            get;
        }

        /// <summary>
        /// If derived class is Intermittent this is called when the current argument is one specified in the derived command
        /// this allows user to populate UI indirectly without setting the currentargument index to the Selection argument.
        /// </summary>
        /// <returns></returns>
        public virtual CommandStatus DispatchArgumentHelper()
        {
            // Base implementation has no indirect argument to populate, so it reports Complete and
            // lets the base status decide.
            return CommandStatus.Complete;
        }

        /// <summary>
        /// Name of the object 
        /// </summary>
        public virtual string ObjectTypeName
        {
            get { return typeof(TChild).Name; }
        }

        /// <summary>
        /// Name that is used in the PromptName for the child object being created. To be used by Intermittent classes.
        /// </summary>
        public virtual string LongPromptName
        {
            get { return ShortPromptName; }
        }

        /// <summary>
        /// Name that is used in the ChildName Prompt for the object being created.  To be used by Intermittent classes.
        /// </summary>
        public virtual string ShortPromptName
        {
            get { return ObjectTypeName; }
        }

        /// <summary>
        /// Default name for the new object
        /// </summary>
        public virtual string DefaultName
        {
            get { return "New " + LongPromptName; }
        }

        /// <summary>
        /// Creates multiple objects by some derived commands, do not implement if using a one-to-one command creation.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="szSeparator"></param>
        /// <returns>CollectionKeyPairing of fullname as key and child object as value</returns>
        public virtual IDictionary<string, TChild> DerivedCreateMultipleObjects(IDocument doc, char szSeparator)
        {
            // Null means "not a multi-object command"; Execute then falls back to the single
            // object from DerivedCreateNewObject.
            return null;
        }

        /// <summary>
        /// Generates the full path string from the path and name components.
        /// </summary>
        /// <param name="szSeparator"></param>
        /// <returns></returns>
        public virtual string GenerateFullPath(char szSeparator)
        {
            // With path "A.B", separator '.' and name "New X" this yields "A.B.New X"; an empty
            // path gives ".New X", whose leading separator is trimmed later.
            return string.Format("{0}{1}{2}", _path.Value, szSeparator, _name.Value);
        }

        #region ICommand Members

        /// <summary>
        /// executes the command and creates a new object
        /// </summary>
        /// <returns>The new child object</returns>
        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            IDocument doc = _context.Document;

            if (doc == null)
                throw new InvalidOperationException("Can't create a " + ObjectTypeName + " without a valid Document.");

            // Fetched once so the separator and the later insertion use the same taxonomy; a null
            // taxonomy throws here on Root.
            ITaxonomy thetaxonomy = this.CreationTaxonomy;

            char szSeparator = thetaxonomy.Root.FullnameSeparator;

            //Create the object
            TChild newObject = DerivedCreateNewObject(doc);
            // Both creation methods are always called; when both return objects, only the
            // dictionary entries are added to the taxonomy.
            IDictionary<string, TChild> newObjects = DerivedCreateMultipleObjects(doc, szSeparator);

            // Failure is reported on the console only outside a Windows host, but the exception is
            // thrown in both cases.
            if (newObject == null && newObjects == null)
            {
                if (!_context.IsWindowsHost())
                    System.Console.WriteLine(string.Format("{0} has failed.", this.Name));

                throw new InvalidOperationException(ObjectTypeName + " could not be created.");
            }

            if (newObjects != null)
            {
                foreach (KeyValuePair<string, TChild> kvp in newObjects)
                {
                    CreateAndAddChildObject(doc, kvp.Key, thetaxonomy, kvp.Value);
                }
            }
            else
                CreateAndAddChildObject(doc, this.GenerateFullPath(szSeparator), thetaxonomy, newObject);

            // For a multi-object creation this may be null even though objects were added.
            return newObject;
        }

        /// <summary>
        /// helper method for creating and adding new object to a taxonomy
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="szFullName"></param>
        /// <param name="thetaxonomy"></param>
        /// <param name="theobj"></param>
        protected void CreateAndAddChildObject(IDocument doc, string szFullName, ITaxonomy thetaxonomy, TChild theobj)
        {
            // Kept outside the try so the catch can tell whether a taxon was already attached and
            // must be removed.
            ILeafTaxon newTaxon = null;
            try
            {
                char[] szSeparator = new char[] { thetaxonomy.Root.FullnameSeparator };
                // Leading and trailing separators are stripped so no empty path segment is created
                // at either end.
                szFullName = szFullName.Trim(szSeparator);

                string szClean1 = "";
                string szClean2 = new string(szSeparator);
                // Repeats until nothing changes because one Replace pass halves runs of
                // separators: "a...b" becomes "a..b" and then "a.b".
                while (szClean1 != szFullName)
                {
                    szClean1 = szFullName;
                    szFullName = szClean1.Replace(szClean2 + szClean2, szClean2);
                }

                // The object is added to the document before the taxon is created, so a failure
                // below must remove it again in the catch.
                doc.AddInstance(theobj);

                // A null result from CreateLeafFromPath is turned into an exception so the same
                // rollback path runs.
                if (thetaxonomy == null || (newTaxon = thetaxonomy.CreateLeafFromPath(szFullName, theobj)) == null)
                    throw new System.NullReferenceException("CreateLeafFromPath() returned null taxon");
            }
            catch (Exception e)
            {
                // Rolls back the document insertion; DeleteInstance runs even if AddInstance
                // itself threw.
                doc.DeleteInstance(theobj);
                if (newTaxon != null) // Clean up the taxonomy after the creation failed
                {
                    newTaxon.Parent.RemoveChildTaxonAt(newTaxon.Parent.IndexOf(newTaxon));
                }
                // Every failure surfaces as InvalidOperationException with the original error kept
                // as the inner exception.
                throw new InvalidOperationException(ObjectTypeName + " was not successfully created.", e);
            }
        }
        #endregion
    }

    /// <summary>
    /// Create command base for internal tax tree child nodes
    /// </summary>
    /// <typeparam name="TParent"></typeparam>
    /// <typeparam name="TChild"></typeparam>
    public abstract class CreateLeafIntCmdBase<TParent, TChild> : CreateLeafCmdBase<TChild>
        where TChild : IReferenceable
    {
        /// <summary>
        /// parenttaxon
        /// </summary>
        protected ObjectCommandArgument<TParent> _parent;

        /// <summary>
        /// Creates a new CreateLeafCmdBase
        /// </summary>
        public CreateLeafIntCmdBase()
            : base()
        {
        }

        /// <summary>
        /// CreateCommandArguments defines the arguments for our subclass component commands.
        /// </summary>
        public override void CreateCommandArguments(IList<ICommandArgument> args)
        {
            base.CreateCommandArguments(args);
            // Created after the base arguments but inserted at index 0, so the parent is prompted
            // first and path and name keep their relative order.
            _parent = new ObjectCommandArgument<TParent>("parenttaxon", "Select the parent " + this.ParentName + " object for this " + ShortPromptName);

            //insert it at the start so it will get selected by default.
            args.Insert(0, _parent);
        }

        /// <summary>
        /// If overriden decendents dispatch will be called when the current argument is one specified in the derived command
        /// this allows user to populate UI indirectly without setting the currentargument index to the Selection argument. 
        /// </summary>
        /// <returns></returns>
        public override CommandStatus DispatchArgumentHelper()
        {
            if (this.CurrentArgument == _parent)
            {
                // When the parent argument is current, it is filled from the existing selection
                // set if a matching object is selected.
                CommandHelpers.CheckSelectionSetForObject(_context, _parent);
            }

            return base.DispatchArgumentHelper();
        }

        /// <summary>
        /// Parent taxonomy that is used in base class 'Execute' call.
        /// </summary>
        public override ITaxonomy CreationTaxonomy
        {
            // Null when the chosen parent is not an ITaxonomy; Execute then fails on Root with
            // NullReferenceException.
            get { return _parent.Value as ITaxonomy; }
        }

        /// <summary>
        /// Name of the parent used in Promt name, defaults to the type name but override for more meaninful name.
        /// </summary>
        public virtual string ParentName
        {
            get { return typeof(TParent).Name; }
        }
    }


    /// <summary>
    /// CreateLeafObjCmdBase fills out create command preselecting for you
    /// TParent is a type of Taxonomy
    /// TChild is a new empty IReferenceable object added to the TParent
    /// </summary>
    /// <typeparam name="TParent"></typeparam>
    /// <typeparam name="TChild"></typeparam>
    public class CreateLeafObjCmdBase<TParent, TChild> : CreateLeafIntCmdBase<TParent, TChild>
        where TParent : IReferenceable
        where TChild : IReferenceable, new()
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CreateLeafObjCmdBase()
            : base()
        {
        }

        public override TChild DerivedCreateNewObject(IDocument doc)
        {
            // Requires a public parameterless constructor on TChild; the object starts empty and
            // is attached by the base Execute.
            return new TChild();
        }
    }
}
