/*
 * Sets the garbage collector latency mode from an enum argument that defaults to Interactive, and
 * returns the mode that was set.
 */
using System;
using System.Runtime;

namespace FenleLio.Framework.Client
{
    public class SetGCLatencyModeCommand : CommandBase
    {
        EnumCommandArgument<GCLatencyMode> _latencyModeArg;

        public SetGCLatencyModeCommand()
            : base()
        {
            _latencyModeArg = new EnumCommandArgument<GCLatencyMode>("Latency Mode", "Enter Latency mode for the garbage collector.", GCLatencyMode.Interactive);
            AddArgument(_latencyModeArg);
            _currentArgumentIndex = 0;
        }

        #region ICommand Members

        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            // GCSettings.LatencyMode applies to the whole process, not only to this command.
            System.Runtime.GCSettings.LatencyMode = _latencyModeArg.Value;

            return _latencyModeArg.Value;
        }

        #endregion
    }
}
