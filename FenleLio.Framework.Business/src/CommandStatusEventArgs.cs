/*
 * Carries the details of a command status event: its kind, the command name, a prompt, the
 * beginning text of an argument and, optionally, an interactive agent. Values are fixed when the
 * object is constructed and can only be read through getters afterwards.
 */
using System;

namespace FenleLio.Framework.Business
{
    public class CommandStatusEventArgs : EventArgs
    {
        private CommandStatusEventType _type;
        private string _argumentPrompt;
        private string _argumentBeginning;
        private string _commandName;
        private IInteractiveAgent _argumentAgent;

        /// <summary>
        /// The defaults are empty strings, the Unknown event type and no agent.
        /// </summary>
        public CommandStatusEventArgs()
        {
            _argumentPrompt = string.Empty;
            _argumentBeginning = string.Empty;
            _argumentAgent = null;
            _commandName = string.Empty;
            _type = CommandStatusEventType.Unknown;
        }

        /// <summary>
        /// Works like the five-argument form with Agent left null. The strings are stored exactly
        /// as given, including null.
        /// </summary>
        public CommandStatusEventArgs(CommandStatusEventType type, string prompt, string command, string beginning)
        {
            _argumentPrompt = prompt;
            _argumentAgent = null;
            _argumentBeginning = beginning;
            _commandName = command;
            _type = type;
        }

        public CommandStatusEventArgs(CommandStatusEventType type, string prompt, string command, string beginning, IInteractiveAgent agent)
        {
            _argumentPrompt = prompt;
            _argumentAgent = agent;
            _argumentBeginning = beginning;
            _commandName = command;
            _type = type;
        }

        public string Beginning
        {
            get { return _argumentBeginning; }
        }

        public CommandStatusEventType EventType
        {
            get { return _type; }
        }

        public string Prompt
        {
            get { return _argumentPrompt; }
        }

        public IInteractiveAgent Agent
        {
            get { return _argumentAgent; }
        }

        public string Command
        {
            get { return _commandName; }
        }
    }

}
