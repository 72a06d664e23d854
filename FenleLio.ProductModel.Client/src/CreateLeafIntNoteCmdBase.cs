/*
 * Adds title, author and description string arguments to leaf note creation commands, after the
 * arguments the base class creates. Prompts and defaults are built from ShortPromptName and
 * LongPromptName, so a long name of "Requirement" gives the title default "Requirement Title".
 * Initialize sets the author to the context's current user name and returns to the first argument.
 */
using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.Framework.Client;

namespace FenleLio.ProductModel.Client
{
    /// <summary>
    /// Base class for leaf-internal note creation commands.  It thus has three arguments:
    /// A path for the parent taxonomy, a title, author, and description.  As well as a 
    /// set of arguments related to the creation of the leaf object.
    /// </summary>
    public abstract class CreateLeafIntNoteCmdBase<TParent, TChild> : CreateLeafIntCmdBase<TParent, TChild> where TParent : IReferenceable where TChild : IReferenceable
    {
        protected StringCommandArgument _title;
        protected StringCommandArgument _author;
        protected StringCommandArgument _description;


        public CreateLeafIntNoteCmdBase()
        {

        }

        /// <summary>
        /// base.CreateCommandArguments runs first, so these three follow the base arguments in
        /// args. The fields stay null until this method runs, and Initialize dereferences _author,
        /// so this method must be called first.
        /// </summary>
        public override void CreateCommandArguments(IList<ICommandArgument> args)
        {
            base.CreateCommandArguments(args);
            string shortPromptName = this.ShortPromptName;
            string longPromptName = this.LongPromptName;

            _title = new StringCommandArgument("title", "Enter the title of this " + shortPromptName, longPromptName + " Title");
            _author = new StringCommandArgument("author", "Enter the author of this " + shortPromptName, longPromptName + " Author");
            _description = new StringCommandArgument("description", "Enter the description of the " + shortPromptName, longPromptName + " Description");


            args.Add(_title);
            args.Add(_author);
            args.Add(_description);

        }

        public override void Initialize(IContext context)
        {
            base.Initialize(context);
            _author.SetCanonical(this._context.CurrentUserName, false);
            // Other commands save and restore the index; this one always goes back to the first
            // argument after the author default is filled.
            this._currentArgumentIndex = 0;
        }

        public override CommandStatus DispatchArgumentHelper()
        {
            if (this.CurrentArgument == this._path ||
                this.CurrentArgument == this._name ||
                this.CurrentArgument == this._title ||
                this.CurrentArgument == this._author ||
                this.CurrentArgument == this._description)
            {
                if (this._context.IsWindowsHost())
                {
                    if( this.UseForms ) 
                    {
                    }
                }
            }
            return base.DispatchArgumentHelper();
        }
    }
}
