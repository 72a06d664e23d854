/*
 * Sets the thread count used for parallel operations, with the current count as the argument's
 * default. It then tries to copy the value into the application settings under ThreadsCount and
 * returns the count.
 */
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace FenleLio.Framework.Client
{
    public class SetParallelThreadCountCommand : CommandBase
    {
        IntegerCommandArgument _threadCountArg;

        public SetParallelThreadCountCommand()
            : base()
        {
            _threadCountArg = new IntegerCommandArgument("Thread Count", "Enter the number of Threads to make available for parallel operations.", FenleLio.HPC.Parallel.ThreadsCount);

            AddArgument(_threadCountArg);

            _currentArgumentIndex = 0;
        }

        public override ArgumentValidationResultCollection ValidateArguments()
        {
            ArgumentValidationResultCollection res = base.ValidateArguments();

            // This extra check runs only when base validation already passed; a negative value
            // marks this argument's result invalid.
            ArgumentValidationResult tcRes = res[_threadCountArg.Name];
            if (tcRes.IsValid)
            {
                if (_threadCountArg.Value < 0)
                    tcRes.SetCanonical(false, "Thread Count must be greater than zero");
            }

            return res;
        }

        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            FenleLio.HPC.Parallel.ThreadsCount = _threadCountArg.Value;

            try
            {
                // A write to AppSettings does not touch the configuration file; if the collection
                // refuses it with NotSupportedException, the command still returns the new count.
                ConfigurationManager.AppSettings["ThreadsCount"] = _threadCountArg.Value.ToString();
            }
            catch (NotSupportedException)
            {
                // Mono keeps the loaded AppSettings read-only; the thread count above is already set.
            }

            return _threadCountArg.Value;
        }
    }
}
