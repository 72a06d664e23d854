/*
 * Adapts a command written against the older MRhinoCommand interface so that it can be registered
 * as a RhinoCommon Command. Each closed generic proxy forwards its id, English name, help URL and
 * run call to a T instance created in the constructor.
 */
using System;
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Commands;
using RMA.Rhino;

namespace Pritatia.Commands
{
    /// <summary>Templated version proxy for registering MisaDexCommend derived classes.</summary>
    [CommandStyle(Style.ScriptRunner)]
    public class CommandProxyTemplate<T> : Command where T : MRhinoCommand, new()
    {
        private static CommandProxyTemplate<T> gsCmd;
        /// <summary>
        /// Static per closed generic type, so each T has its own slot, and every new proxy replaces
        /// it with a fresh T.
        /// </summary>
        private static T wrappedCommand;

        public CommandProxyTemplate()
        {
            wrappedCommand = new T();
        }

        public static CommandProxyTemplate<T> Instance
        {
            get { return gsCmd; }
        }

        public override Guid Id
        {
            get { return wrappedCommand.CommandUUID(); }
        }

        public override string EnglishName
        {
            get { return wrappedCommand.EnglishCommandName(); }
        }

        protected override Result RunCommand(RhinoDoc rhinoDoc, RunMode mode)
        {

            MRhinoDoc doc = MRhinoDoc.WrapNativePointer(Rhino.Runtime.Interop.NativeRhinoDocPointer(rhinoDoc), false, true);
            OrcaCommandContext context = new OrcaCommandContext(doc, mode == RunMode.Interactive);

            // Any wrapped result other than success is reported to Rhino as Failure.
            if (wrappedCommand.RunCommand(context) != IRhinoCommand.result.success)
            {
                return Result.Failure;
            }

            return Result.Success;
        }

        protected override string CommandContextHelpUrl
        {
            get
            {
                string url = string.Empty;
                // The wrapped command fills url through the ref argument. When it returns false,
                // the proxy reports no help page.
                if (wrappedCommand.ContextHelpURL(ref url))
                {
                    return url; // return valid URL;
                }

                return string.Empty;
            }
        }

    }
}
