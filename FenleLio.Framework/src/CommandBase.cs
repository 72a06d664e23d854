using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Reflection;

namespace FenleLio.Framework
{
    /// <summary>
    /// Defines a command that implements the command execution pattern with support
    /// for arguments and command stringing.
    /// </summary>
    public abstract class CommandBase : ICommand, IComparable<ICommand>, IEnumerable<ICommandArgument>
    {
        #region Protected fields

        /// <summary>
        /// The context in which the command is available.
        /// </summary>
        protected IContext _context;

        /// <summary>
        /// Whether or not the command is enabled for execution.  Equivalent to the full command's CanExecute.
        /// </summary>
        protected bool _bEnabled;

        /// <summary>
        /// The list of arguments for this command.
        /// </summary>
        private CommandArgumentCollection _arguments;

        /// <summary>
        /// The possibly-null role required to execute this command.
        /// </summary>
        protected string _requiredRole = string.Empty; 

        /// <summary>
        /// The current argument index for this command.
        /// 0 <= CurrentArgumentIndex <= ArgumentCount.  ArgumentCount indicates that all
        /// arguments have been set.
        /// </summary>
        protected int _currentArgumentIndex;

        private bool _useForms = true;

        private string _customArgumentProviderName;

        private string _defaultArgumentProviderName;

        /// <summary>
        /// Whether or not to attempt presetting values based on existing selection set state
        /// </summary>
        protected bool _allowArgumentPreselect;

        /// <summary>
        /// The custom argument provider, or null if none is selected.
        /// </summary>
        protected IArgumentProvider _argumentProvider;

        #endregion

        /// <summary>
        /// When implemented by a command, represents the operation of that command.
        /// </summary>
        /// <returns>Any opaque object.</returns>
        public abstract object Execute();
        /// <summary>
        /// Constructs a command base object.
        /// </summary>
        public CommandBase()
        {
            _arguments = new CommandArgumentCollection();
            _currentArgumentIndex = 0;
            // A missing app setting becomes an empty string, so Initialize's fallback assignment
            // to CustomArgumentProvider finds no comma-separated pair and leaves the provider
            // null.
            _defaultArgumentProviderName = ConfigurationManager.AppSettings["DefaultArgumentProvider"] != null ? ConfigurationManager.AppSettings["DefaultArgumentProvider"] : "";
            _customArgumentProviderName = string.Empty;
            _allowArgumentPreselect = true;
        }

        /// <summary>
        /// Gets the current argument index.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int CurrentArgumentIndex
        {
            get { return _currentArgumentIndex; }
        }

        /// <summary>
        /// Gets or sets whether or not to preselect command argument values using existing selection set members.
        /// </summary>
        public bool AllowArgumentPreselect
        {
            get { return _allowArgumentPreselect; }
            internal set
            {
                _allowArgumentPreselect = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the custom argument provider to use.
        /// </summary>
        /// <remarks>Assigning the name of a valid argument provider provides for significant customization in the user's
        /// interaction with the command.  However, using a custom argument provider means hosting full dialogs, or mixed
        /// user interfaces that are presented in dynamically loaded modal dialogs, and it becomes
        /// the responsibility of the caller to handle this.</remarks>
        public string CustomArgumentProvider
        {
            get
            {
                return _customArgumentProviderName;
            }
            set
            {
                // Only use this argument provider if it's valid
                try
                {
                    if (value != null)
                    {
                        string[] names = value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (names.Length == 2)
                        {
                            string typeName = names[0].Trim();
                            string assemblyName = names[1].Trim();

                            // The value must be exactly "TypeName, AssemblyName": one comma and
                            // two non-empty parts. A single name, or any extra comma, is ignored
                            // and leaves the previous provider and name in place.
                            _argumentProvider = Activator.CreateInstance(assemblyName, typeName).Unwrap() as IArgumentProvider;
                            // If the created object is not an IArgumentProvider, the cast yields
                            // null and this line throws. The empty catch swallows it, so
                            // _argumentProvider is left null and the name is not recorded.
                            _argumentProvider.Command = this;

                            // The name is recorded only after the provider was created and bound
                            // to this command. A failed load leaves CustomArgumentProvider
                            // returning the last good name.
                            _customArgumentProviderName = value;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets a new set of arguments to this command.  The command must accept each argument,
        /// and must find it valid as the command's next argument in the current order.
        /// </summary>
        /// <param name="arguments">A dictionary of argument names and values.</param>
        /// <param name="innerException">The exception that caused failure, or null if successul.  The
        /// exception has a special message indicating every argument that was invalid.</param>
        /// <returns>A boolean indicating if the operation succeeded.</returns>
        public bool SetArguments(IDictionary<string, object> arguments, out Exception innerException)
        {
            bool bSuccess = true;
            innerException = null;

            // Every declared argument is overwritten. Names missing from the dictionary fall back
            // to their defaults, so a caller cannot keep a value that was set earlier. Keys that
            // match no argument are ignored.
            for (int i = 0; i < _arguments.Count; i++)
            {
                string argName = _arguments[i].Name;
                if (arguments.ContainsKey(argName))
                {
                    _arguments[i].SetCanonical(arguments[argName], true);
                }
                else if (_arguments[i].IsCollection)
                {
                    _arguments[i].SetCanonical(_arguments[i].DefaultValues, true);
                }
                else
                {
                    _arguments[i].SetCanonical(_arguments[i].Default, true);
                }
            }

            // Validation runs once, after all values are assigned. The message below therefore
            // lists every invalid argument, not just the first.
            var results = ValidateArguments();
            if (!results.AreAllArgumentsValid)
            {
                // The index points at the first argument that still needs input, so prompting
                // resumes there.
                _currentArgumentIndex = results.FirstInvalidArgumentIndex;
                bSuccess = false;
            }
            else
            {
                // An index equal to ArgumentCount means every argument is set; CurrentArgument
                // then returns null.
                _currentArgumentIndex = _arguments.Count;
            }

            if (!bSuccess)
            {
                string msg = "CommandBase.SetArguments: Setting arguments failed on command " + Name + Environment.NewLine;
                foreach (ArgumentValidationResult res in results)
                {
                    if (!res.IsValid)
                    {
                        msg += string.Format("Argument \"{0}\": {1}", res.ArgumentName, res.Message) + Environment.NewLine;
                    }
                }
                innerException = new ArgumentException(msg);
            }

            return bSuccess;
        }

        /// <summary>
        /// Gets an argument by index.  If the index is invalid, null is returned.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ICommandArgument this[int index]
        {
            get
            {
                // Out-of-range indexes return null here, unlike GetArgument(int), which throws.
                if (index >= 0 && index <= _arguments.Count - 1)
                {
                    return _arguments[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets an argument by name.  If the name is not found, null is returned.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ICommandArgument this[string key]
        {
            get
            {
                if (_arguments.Contains(key))
                {
                    return _arguments[key];
                }
                return null;
            }
        }

        public IEnumerator<ICommandArgument> GetEnumerator()
        {
            for (int i = 0; i < _arguments.Count; i++)
            {
                yield return _arguments[i];
            }
        }

        /// <summary>
        /// Gets a dictionary of completed arguments, comprising name-value pairs.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> GetArgumentDictionary()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            for (int i = 0; i < _arguments.Count; i++)
			{
                // Dictionary.Add throws if two arguments share a name, so argument names must be
                // unique.
                dict.Add(_arguments[i].Name, _arguments[i].Value);
			}

            return dict;
        }

        /// <summary>
        /// Validates the command's arguments, indicating which are not valid and/or not complete.
        /// </summary>
        /// <returns>An ArgumentValidationResultCollection, describing the arguments' validation states.</returns>
        public virtual ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection results = new ArgumentValidationResultCollection();

            // Iteration follows argument order, so FirstInvalidArgumentIndex on the result lines
            // up with argument indexes.
            foreach (ICommandArgument arg in this)
            {
                // Collection arguments are judged only on completeness; the null-value rule below
                // applies only to single-value arguments.
                if (arg.IsCollection)
                {
                    if (!arg.IsComplete)
                    {
                        results.Add(new ArgumentValidationResult(arg.Name, false, "The argument's values are incomplete."));
                    }
                    else
                    {
                        results.Add(ArgumentValidationResult.CreateValidResult(arg));
                    }
                }
                else
                {
                    if (!arg.IsComplete)
                    {
                        results.Add(new ArgumentValidationResult(arg.Name, false, "The argument's value has not been set."));
                        // An incomplete argument gets a single result and skips the null check.
                        continue;
                    }

                    // A completed argument may hold null only when IsNullAllowed is set.
                    if (arg.Value != null || ((arg.Value == null) && (arg.IsNullAllowed)))
                    {
                        results.Add(ArgumentValidationResult.CreateValidResult(arg));
                    }
                    else
                    {
                        results.Add(new ArgumentValidationResult(arg.Name, false, "A null value is not allowed for this argument"));
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Initializes a command with a specified context, making this command standalone.
        /// </summary>
        public virtual void Initialize(IContext context)
        {
            if (context == null)
            {
                throw new InvalidOperationException("Cannot initialize command with null context.");
            }

            _context = context;

            // Only fills in a provider when none exists, so a provider set before Initialize, or
            // carried over by Clone, is kept.
            if (_argumentProvider == null)
            {
                // Use the default argument provider
                CustomArgumentProvider = _defaultArgumentProviderName;
            }

            // With preselection off, the shared selection set is cleared, so the first
            // GetCompletionStatus finds nothing to take from it.
            if (!_allowArgumentPreselect)
            {
                _context.SelectionSet.Clear();
            }   
        }

        /// <summary>
        /// Provides for completion of the command in one shot.
        /// </summary>
        /// <returns>The resulting CommandStatus.</returns>
        public virtual CommandStatus GetCompletionStatus(bool completeIfNeeded)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Cannot complete an uninitialized command.");
            }

            ArgumentValidationResultCollection results;

            var status = GetCommandStatus(out results);

            // With completeIfNeeded false this only reports status and never prompts or touches
            // the selection set.
            if ((status == CommandStatus.Complete) || (status == CommandStatus.Cancel) || !completeIfNeeded)
            {
                return status;
            }
        
            // Try to get as many arguments as we can...
            var arg = CurrentArgument;
            // Only the current argument, the first invalid one, is filled from the selection. For
            // a single-value argument this consumes one selected item.
            if (GetArgumentValueFromSelectionSet(arg))
            {
                status = GetCommandStatus(out results);

                // Collection arguments are not alerted, since they may stay incomplete while
                // values are still being gathered.
                if (!arg.IsCollection && !results[arg.Name].IsValid)
                {
                    _context.DisplayErrorAlert(results[arg.Name].Message);
                }
            }

            if ((status == CommandStatus.Complete) || (status == CommandStatus.Cancel))
            {
                return status;
            }

            // Try to get the rest of the arguments, one at a time.
            if (_argumentProvider != null && _argumentProvider.CanProvideCurrentArgument)
            {
                // If the context is a forms-based context, use the custom argument provider if it's a forms provider
                if ((_context.IsWindowsHost() && UseForms) ||
                    (!_argumentProvider.IsForm))
                {
                    bool cancel;
                    _argumentProvider.AcquireArguments(out cancel);
                    if (cancel)
                    {
                        // The user cancelling the provider ends completion at once, without
                        // re-validating.
                        return CommandStatus.Cancel;
                    }
                    status = GetCommandStatus(out results);
                }
            }

            // Success or failure, either way we've done the best we could...
            return status;
        }

        /// <summary>
        /// Returns the command's result status, plus the full set of results for the arguments
        /// </summary>
        /// <param name="results">The full set of ArgumentValidationResults.</param>
        /// <returns>The CommandStatus.</returns>
        public CommandStatus GetCommandStatus(out ArgumentValidationResultCollection results)
        {
            results = ValidateArguments();
            // This also moves the current index to the first invalid argument, so a status query
            // changes what CurrentArgument returns.
            _currentArgumentIndex = results.FirstInvalidArgumentIndex;
            if (_currentArgumentIndex != _arguments.Count)
            {
                return CommandStatus.Incomplete;
            }

            return CommandStatus.Complete;
        }

        /// <summary>
        /// Gets the argument from the selection set if the argument is set to a value.
        /// </summary>
        /// <param name="argument">An argument for the command.</param>
        /// <returns>TRUE if the argument was found in the selection set, FALSE otherwise.</returns>
        private bool GetArgumentValueFromSelectionSet(ICommandArgument argument)
        {
            bool bGotSomething = false;
            // Copied into a list first because the selection set may be changed below while it
            // would otherwise be enumerated.
            List<object> items = new List<object>(_context.SelectionSet);

            object item = null;
            if (items.Count > 0)
            {
                item = items[0];
            }
            else
            {
                return false;
            }
           
            if (argument.IsCollection)
            {
                // A collection argument is cleared and refilled from the whole selection. It
                // succeeds if any single item was accepted, and the selected items are left in the
                // set.
                argument.Reset();
                foreach (object entity in items)
                {
                    if (argument.SetOrAddValue(entity).IsValid)
                    {
                        bGotSomething = true;
                    }
                }
            }
            else
            {    
                // A single-value argument takes only the first item, and removes it from the
                // selection only when accepted. The next argument can then use the following item.
                bGotSomething = argument.SetOrAddValue(item).IsValid;

                if (bGotSomething)
                {
                    _context.SelectionSet.Remove(item);
                }
            }

            return bGotSomething;
        }

        /// <summary>
        /// Return the current argument, or null if there are no more arguments.
        /// </summary>
        public virtual ICommandArgument CurrentArgument
        {
            get
            {
                if (_currentArgumentIndex >= 0)
                {
                    if (_currentArgumentIndex < ArgumentCount)
                    {
                        return _arguments[_currentArgumentIndex];
                    }

                    return null;
                }
                else
                {
                    // A negative index means no argument position has been established.
                    throw new InvalidOperationException("Current argument is not yet set.");
                }
            }
        }

        /// <summary>
        /// Returns the number of arguments for this command.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual int ArgumentCount
        {
            get { return _arguments.Count; }
        }

        /// <summary>
        /// Gets an argument by its index.
        /// </summary>
        /// <param name="index">The zero-based index of the argument.</param>
        /// <returns>The ICommandArgument object for that argument index.</returns>
        /// <example>This sample code gets an argument from a Line command.
        /// <code>
        /// if (CurrentArgumentIndex == ArgumentCount)
        /// {
        ///   // We need two points, so if we have 1 point already, wrap up and go.
        ///   CommandArgument arg = GetArgument(0);
        ///   if (_ptArray.Count > 0)
        ///   {
        ///     EndCommand();
        ///     return new Line(arg.Value, _ptArray[0]);
        ///   }
        /// }
        /// </code></example>
        public virtual ICommandArgument GetArgument(int index)
        {
            if (index >= 0 && index < _arguments.Count)
            {
                return _arguments[index];
            }

            throw new IndexOutOfRangeException("Argument index is out of range.");
        }

        /// <summary>
        /// Gets an argument by its name.
        /// </summary>
        /// <param name="argumentName">The name of the argument.</param>
        /// <returns>The ICommandArgument object for that argument name.</returns>
        /// <example>This sample code gets an argument from a Line command.
        /// <code>
        /// if (CurrentArgumentIndex == ArgumentCount)
        /// {
        ///   // We need two points, so if we have 1 point already, wrap up and go.
        ///   CommandArgument arg = GetArgument("FirstPoint");
        ///   if (_ptArray.Count > 0)
        ///   {
        ///     EndCommand();
        ///     return new Line(arg.Value, _ptArray[0]);
        ///   }
        /// }
        /// </code></example>
        public virtual ICommandArgument GetArgument(string argumentName)
        {
            if (_arguments.Contains(argumentName))
            {
                return _arguments[argumentName];
            }

            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Adds a new argument to this command, naming it by position if it has no name.
        /// </summary>
        /// <param name="arg">The argument to add.</param>
        protected void AddArgument(ICommandArgument arg)
        {
            if (string.IsNullOrEmpty(arg.Name))
            {
                // For example, the third argument added with no name becomes "arg2", its position
                // at the time of adding.
                arg.Name = string.Format("arg{0}", _arguments.Count);
            }
            _arguments.Add(arg);
            arg.Changing += new CancelEventHandler(Argument_Changing);
            arg.Changed += new EventHandler(Argument_Changed);

            // Adding an argument marks all arguments as set. Callers rely on later validation, via
            // GetCommandStatus, to move the index back.
            _currentArgumentIndex = _arguments.Count;
        }
                

        /// <summary>
        /// Adds a new argument to this command, with a specified name.
        /// </summary>
        /// <param name="argumentName">The name of the new argument.</param>
        /// <param name="arg">The argument to add.</param>
        protected void AddArgument(string argumentName, ICommandArgument arg)
        {
            arg.Name = argumentName;
            _arguments.Add(arg);
            arg.Changing += new CancelEventHandler(Argument_Changing);
            arg.Changed += new EventHandler(Argument_Changed);

            _currentArgumentIndex = _arguments.Count;
        }

        /// <summary>
        /// Adds a list of arguments to this command, naming each by position if it has no name.
        /// </summary>
        /// <param name="argList">The arguments to add.</param>
        protected void AddArgumentRange(IList<ICommandArgument> argList)
        {
            foreach (ICommandArgument arg in argList)
            {
                if (string.IsNullOrEmpty(arg.Name))
                {
                    arg.Name = string.Format("arg{0}", _arguments.Count);
                }
                _arguments.Add(arg);
                arg.Changing += new CancelEventHandler(Argument_Changing);
                arg.Changed += new EventHandler(Argument_Changed);

                _currentArgumentIndex = _arguments.Count;
            }
        }

        /// <summary>
        /// Removes an argument by a given name.
        /// </summary>
        /// <param name="argumentName">The name of the argument to remove.</param>
        /// <returns>true if the argument was removed.</returns>
        protected bool RemoveArgument(string argumentName)
        {
            return _arguments.Remove(argumentName);
        }

        /// <summary>
        /// Replaces an argument by a given name with a new one that the caller specifies.
        /// </summary>
        /// <param name="argumentName">The name of the old argument to be replaced by the new one.</param>
        /// <param name="arg">The new argument to replace the old.</param>
        protected void ReplaceArgument(string argumentName, ICommandArgument arg)
        {
            // The argument at the old position keeps its slot, so the order and index-based access
            // stay the same. The new argument keeps its own Name.
            ICommandArgument oldArg = _arguments[argumentName];
            if (oldArg != null)
            {
                // Handlers are unhooked so that changes on the discarded argument no longer move
                // the current index.
                oldArg.Changing -= new CancelEventHandler(Argument_Changing);
                oldArg.Changed -= new EventHandler(Argument_Changed);
                int i = _arguments.IndexOf(oldArg);
                _arguments.RemoveAt(i);
                _arguments.Insert(i, arg);
                arg.Changing += new CancelEventHandler(Argument_Changing);
                arg.Changed += new EventHandler(Argument_Changed);
            }
        }

        /// <summary>
        /// Fired when an argument has changed.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void Argument_Changed(object sender, EventArgs e)
        {
            ICommandArgument arg = (ICommandArgument)sender;
            for (int i = 0; i < _arguments.Count; i++)
            {
                if (_arguments[i].Equals(arg))
                {
                    // A change to argument i advances the index to the next one. Changing an
                    // earlier argument moves the index back, even if later ones are already set.
                    _currentArgumentIndex = i + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Fired when an argument is changing.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void Argument_Changing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Gets whether or not two arguments have equal internal values.
        /// </summary>
        /// <param name="arg1">The first argument to test.</param>
        /// <param name="arg2">The second argument to compare against.</param>
        /// <returns></returns>
        private static bool HaveEqualValues(ICommandArgument arg1, ICommandArgument arg2)
        {
            // Throws if arg1.Value is null.
            return arg1.Value.Equals(arg2.Value);
        }

        /// <summary>
        /// Specifies whether the command may be undone.
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool CanUndo()
        {
            return false;
        }

        /// <summary>
        /// Undoes a command operation.
        /// </summary>
        public virtual void Undo()
        {
            throw new InvalidOperationException("Cannot undo this command.");
        }

        /// <summary>
        /// Specifies whether the command is a composite (macro) command.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsComposite
        {
            get {  return false; }
        }

        /// <summary>
        /// If the command is a composite command, this method enumerates through
        /// the commands's steps, executing each one.
        /// </summary>
        public virtual IEnumerable CompositeExecute()
        {
            yield return Execute();
        }

        public virtual ICommand Clone()
        {
            // Commands without a public parameterless constructor cannot be cloned and return
            // null.
            var ctor = this.GetType().GetConstructor(Array.Empty<Type>());
            if (ctor == null)
            {
                return null;
            }
            var clone = (CommandBase)ctor.Invoke(Array.Empty<object>());

            for(int i=0; i<_arguments.Count; i++)
            {
                // Relies on the new instance's constructor declaring the same arguments in the
                // same order. Values are copied by reference.
                clone._arguments[i].SetCanonical(_arguments[i].Value, _arguments[i].IsComplete);
            }

            // Copied after the values are set, since setting them can fire Changed and move the
            // clone's index.
            clone._currentArgumentIndex = _currentArgumentIndex;
            clone._requiredRole = _requiredRole;
            clone._useForms = _useForms;
            clone._context = _context;

            // Goes through the setter, so the clone gets its own newly created provider bound to
            // itself rather than sharing this one.
            clone.CustomArgumentProvider = _customArgumentProviderName;

            return clone;
        }

        /// <summary>
        /// Gets or sets whether or not the command should use forms for collecting arguments.  If false,
        /// the command uses the automatically selected best alternative method.
        /// </summary>
        public bool UseForms
        {
            get { return _useForms; }
            set { _useForms = value; }
        }

        public virtual string LocalName
        {
            get { return this.Name; }
        }

        public virtual string RequiredRole
        {
            get 
            { 
                return _requiredRole; 
            }
            set
            {
                _requiredRole = value;
            }
        }

        public virtual bool IsInitialized
        {
            get { return _context != null; }
        }

        public virtual string Name
        {
            get
            {
                string name = this.GetType().Name;
                // For example, "DrawLineCommand" becomes "DrawLine". A type named just "Command"
                // keeps its full name, because the match must be at index greater than zero.
                int index = name.LastIndexOf("Command");
                if (index > 0)
                {
                    return name.Substring(0, index);
                }
                return name;
            }
        }

        public virtual event EnabledChangedEventHandler EnabledChanged;

        protected bool Enabled
        {
            get { return _bEnabled; }
            set { 
                // Setting the same value raises no EnabledChanged event.
                if (_bEnabled.Equals(value))
                {
                    return;
                }
                _bEnabled = value;
                RaiseEnabledChanged();
            }
        }

        private void RaiseEnabledChanged() 
        { 
            if (EnabledChanged != null)
                EnabledChanged(this, new EnabledChangedEventArgs(Enabled));
        }

        #region IComparable Members

        public virtual int CompareTo(ICommand other)
        {
            // Comparison ignores case by lowercasing both names. It throws if other is null.
            return string.Compare(this.Name.ToLower(), other.Name.ToLower());
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
