/*
 * Command that takes a double base and an integer power as arguments, computes the power with
 * Math.Pow, reports the result through the context as both an alert and a written line, and
 * returns it.
 */
using System;

namespace FenleLio.Framework.Client
{
	public class RaiseToPowerCommand : CommandBase
	{
		#region Fields
		private DoubleCommandArgument _initialValueArg;
		private IntegerCommandArgument _powerArg;
		#endregion

		#region ctor
		public RaiseToPowerCommand()
		{
			_initialValueArg = new DoubleCommandArgument("Initial Value",
														 "Enter initial double value.",
														 1.0);
			_powerArg = new IntegerCommandArgument("Power",
												   "Enter power as integer",
												   1);
			AddArgumentRange(new ICommandArgument[] { _initialValueArg, _powerArg });
			_currentArgumentIndex = 0;
		}
		#endregion

		#region CommandBase overrides
		public override Object Execute()
		{
			// Execution is refused until the command reports itself initialized.
			if (!this.IsInitialized)
			{
				throw new InvalidOperationException("Cannot execute an uninitialized command.");
			}
			Double x = (Double)_initialValueArg.Value;
			Double y = Convert.ToDouble(_powerArg.Value);
			Double result = System.Math.Pow(x, y);

			String message = String.Format("x={0}\ny={1}\nx^y={2}", x, y, result);
			_context.DisplayInformationAlert(message);
			_context.WriteLine(message);
			return result;
		}
		#endregion
	}
}
