/*
 * Prints help for the command shell. With no keywords it lists the name of every command that
 * CommandMgr.Singleton reports; otherwise it describes the named command and its arguments. The
 * Keywords argument carries a type converter built from the same name list, so a host can offer
 * the names as choices and map typed text to their registered spelling. The printed lines are
 * written to the context and also returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace FenleLio.Framework.Client
{
    public class HelpCommand : CommandBase
    {
        private StringCommandArgument _keywords;

        /// <summary>
        /// Supplies the command names as standard values for the Keywords argument.
        /// </summary>
        private class CommandNameTypeconverter : TypeConverter
        {
            /// <summary>
            /// Filled once in the constructor, so commands that appear after the converter is
            /// created are not offered.
            /// </summary>
            private List<string> _names = new List<string>();

            public CommandNameTypeconverter()
            {
                for (int i = 0; CommandMgr.Singleton.AvailableCommandsCount() != i; i++)
                {
                    _names.Add(CommandMgr.Singleton.GetCommandName(i));
                }
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(_names);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            /// <summary>
            /// Compares the text with each name while ignoring case under the given culture and
            /// returns the registered spelling, so typing EXIT yields Exit when that is the stored
            /// name. With no match it returns null, and non-string input goes to the base
            /// converter.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is String)
                {
                    var src = from n in _names
                              where n.ToLower(culture) == (value as String).ToLower(culture)
                              select n;

                    if (src != null)
                        return src.FirstOrDefault<string>(); // If one found return it, otherwise return null
                }
                return base.ConvertFrom(context, culture, value);
            }
        }

        public HelpCommand() 
            : base()
        {
            // Blank by default, which makes Execute list all commands.
            _keywords = new StringCommandArgument("Keywords", "Enter name of the command or keywords you would like help on or leave blank for a list of all available commands", "", new Attribute[] { new TypeConverterAttribute(typeof(CommandNameTypeconverter)) });
            AddArgument(_keywords);
            _currentArgumentIndex = 0;
        }

        #region ICommand Members

        public override object Execute()
        {
            if (!this.IsInitialized)
                throw new InvalidOperationException("Cannot execute an uninitialized command.");

            List<string> helpLines = new List<string>();

            if (string.IsNullOrEmpty(_keywords.Value))
            {
                for (int i = 0; CommandMgr.Singleton.AvailableCommandsCount() != i; i++)
                {
                    helpLines.Add(CommandMgr.Singleton.GetCommandName(i));
                }
                
            }
            else if (_keywords.Value.ToLower() == "beatles")
            {
                helpLines.Add("Help, I need somebody...\r\n(The Beatles, 1965)");
            }
            else
            {
                // Looked up by the keyword text as entered; an unknown name produces a single
                // not-found line.
                ICommand cmd = CommandMgr.Singleton.GetCommand(_keywords.Value);

                if (cmd != null)
                {
                    helpLines.Add(string.Format("Command name= {0} Full name= {1}", cmd.LocalName, cmd.Name));
                    // An empty RequiredRole is shown as Any.
                    helpLines.Add(string.Format("\tRequired role= {0} Preselect= {1} Forms= {2}",
                        string.IsNullOrEmpty(cmd.RequiredRole) ? "Any" : cmd.RequiredRole,
                        cmd.AllowArgumentPreselect ? "Yes" : "No",
                        cmd.UseForms ? "Yes" : "No"));

                    foreach (ICommandArgument arg in cmd)
                    {
                        // Each argument gets one line with its name, its value type name (plus []
                        // for collections), its prompt and its default formatted for the current
                        // culture, e.g. "\tCount (Int32): prompt (default)".
                        helpLines.Add(string.Format("\t{0} ({1}{2}): {3} ({4})", arg.Name, arg.GetValueType().Name, arg.IsCollection ? "[]" : "", arg.Prompt, arg.DefaultToString(Globalization.CurrentCulture)));
                    }
                }
                else
                {
                    helpLines.Add(string.Format("Help: Command {0} not found", _keywords.Value));
                }
            }

            // Add extra line before prompt to indicate command is complete.
            helpLines.Add("");

            // The same list is both written to the context and returned as the command's result.
            _context.WriteLines(helpLines);
            return helpLines;
        }

        #endregion
    }
}
