using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenleLio.Framework.Utilities;
using System.Collections;

namespace FenleLio.Framework.Client
{

	/// <summary>
	/// Instances of CompositeCommand group several commands and expose them
	/// for composite execution.
	/// </summary>
	public abstract class CompositeCommandBase : CommandBase
	{

		private List<ICommand> _commands;

		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of CompositeCommand.
		/// </summary>
		public CompositeCommandBase():
		base()
		{
			_commands = new List<ICommand>();
		}

		/// <summary>
		/// Initializes an instance of CompositeCommand.
		/// </summary>
		public CompositeCommandBase(IEnumerable<ICommand> commands, bool aggregateArguments = true):
		base()
		{
			_commands = new List<ICommand>();
			AddRange(commands, aggregateArguments);
		}

		#endregion



		#region OperationOverrides

		/// <inheritdoc />
		public override bool IsComposite
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Children take the composite's context, so commands added after Initialize stay
		/// uninitialized until it is called again.
		/// </summary>
		public override void Initialize(IContext context)
		{
			// local base implementation
			base.Initialize(context);

			// initialize child commands
			foreach (ICommand command in _commands)
			{
				command.Initialize(context);
			}
		}

		/// <summary>
		/// Executes a command; should not be used for composite commands.
		/// </summary>
		public override object Execute()
		{
			throw new InvalidOperationException(
				ExceptionStringHelper.FormatExceptionString(
				this,
				"This operation is not valid for a composite command; use CompositeExecute() instead."));
		}

		/// <inheritdoc />
		public override IEnumerable CompositeExecute()
		{
			// Yields the child commands without running them; the caller is expected to execute
			// each one.
			foreach (ICommand command in _commands)
			{
				yield return command;
			}
		}

		/// <summary>
		/// Static helper which sets arguments from dictionary onto
		/// the command and then returns the originally supplied command.
		/// </summary>
		/// <param name="command">Original command.</param>
		/// <param name="arguments">Argument mapping to apply to the command.</param>
		/// <returns>The original command upon success or
		/// an exception detailing the error.</returns>
		public static object CommandWithSetArguments(ICommand command, IDictionary<string, object> arguments)
		{
			Exception e;
			// Errors are returned rather than thrown, so callers must check whether the result is
			// an Exception.
			command.SetArguments((IDictionary<string, object>)arguments, out e);
			if (e == null)
				return command;
			else
				return e;
		}

		#endregion


		#region CommandImplementationHelpers

		protected void AggregateArguments(ICommand cmd)
		{
			List<Attribute> attribs = new List<Attribute>();
			for (int i = 0; i < cmd.ArgumentCount; i++)
			{
				attribs.Clear();
				// Each child argument is renamed by joining the command name and ":", and grouped
				// under a category with the command name, so that same-named arguments of
				// different children stay apart.
				ICommandArgument arg = new CommandArgumentCustomNameDecorator(
					cmd.GetArgument(i), cmd.Name, ":");
				attribs.AddRange(arg.Attributes);
				attribs.Add(new CategoryAttribute(cmd.Name));
				arg.Attributes = attribs.ToArray();
				// Only add if convertible from string
				TypeConverter converter = TypeDescriptor.GetConverter(arg.GetValueType());
				// Arguments that cannot be typed in as text are left out of the aggregate.
				if (converter.CanConvertFrom(typeof(string)))
					base.AddArgument(arg);
			}
		}

		protected void RemoveAggregatedArguments(ICommand cmd)
		{
			for (int i = 0; i < cmd.ArgumentCount; i++)
			{
				// The decorator rebuilds the same name that AggregateArguments added, so removal
				// finds it by name.
				ICommandArgument arg = new CommandArgumentCustomNameDecorator(
					cmd.GetArgument(i), cmd.Name, ":");
				base.RemoveArgument(arg.Name);
			}
		}

		#endregion

		#region CommandOperations

		public int Count
		{
			get
			{
				return _commands.Count;
			}
		}

		public void Add(ICommand command, bool aggregateArguments = true)
		{
			_commands.Add(command);
			if (aggregateArguments)
				AggregateArguments(command);
		}

		public void AddRange(IEnumerable<ICommand> commands, bool aggregateArguments = true)
		{
			// The sequence is enumerated twice, so it must give the same commands both times.
			_commands.AddRange(commands);
			if (aggregateArguments)
			{
				foreach (ICommand cmd in commands)
				{
					AggregateArguments(cmd);
				}
			}
		}

		public bool Remove(ICommand command)
		{
			bool rslt;
			// Aggregated arguments are removed only for a command that is actually held.
			if (_commands.Contains(command))
				RemoveAggregatedArguments(command);
			rslt = _commands.Remove(command);
			return rslt;
		}

		public bool RemoveAt(int index)
		{
			if (index >= 0 && index < _commands.Count)
			{
				RemoveAggregatedArguments(_commands[index]);
				_commands.RemoveAt(index);
				return true;
			}
			return false;
		}

		#endregion


	}
}
