/*
 * Keeps a counter shared by every instance of the command. It adds the Increment argument on each
 * execution, subtracts it again on undo, and prints the initial value, the increment and the
 * running total through the context.
 */
namespace FenleLio.Framework.Client
{
    public class IncrementCounterCommand : CommandBase
    {
        /// <summary>
        /// Static, so totals accumulate across instances; the initial count is never stored and is
        /// only added when shown. Example: initial 5 and increment 2 give 7, then 9 on a second
        /// Execute, and Undo brings it back to 7.
        /// </summary>
        static int _count = 0;
        IntegerCommandArgument _initialCountArg;
        IntegerCommandArgument _incrementArg;

        public IncrementCounterCommand()
            : base()
        {
            _initialCountArg = new IntegerCommandArgument("Initial Count", "Enter initial integer value.", 0);
            _incrementArg = new IntegerCommandArgument("Increment", "Enter integer increment value.", 1);

            AddArgumentRange(new ICommandArgument[] { _initialCountArg, _incrementArg });

            _currentArgumentIndex = 0;
        }

        #region ICommand Members

        public override bool CanUndo()
        {
            return true;
        }

        public override void Undo()
        {
            _count -= _incrementArg.Value;
            displayMessage(_initialCountArg.Value + _count);
        }

        public override object Execute()
        {
            _count += _incrementArg.Value;

            int currentCount = _initialCountArg.Value + _count;
            displayMessage(currentCount);
            return currentCount;
        }

        #endregion

        private void displayMessage(int currentCount)
        {
            string message = string.Format("Initial value: {0}\nIncrement value: {1}\nCurrent value: {2}",
                                            _initialCountArg.Value,
                                            _incrementArg.Value,
                                            currentCount);
                                            

            _context.WriteLine(message);    
        }
    }
}
