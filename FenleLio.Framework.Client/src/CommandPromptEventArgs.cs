using System;
using System.ComponentModel;

using FenleLio.Framework.Business;

namespace FenleLio.Framework.Client
{
  /// <summary>
  /// This class is used as the event parameter when firing the CommandPrompt event.
  /// </summary>
  [CLSCompliant(true)]
  public class CommandPromptEventArgs : System.EventArgs
  {
    /// <summary>
    /// <see cref="Cancel"/>
    /// </summary>
    private bool cancel;

    /// <summary>
    /// <see cref="Command"/>
    /// </summary>
    private string command;

    /// <summary>
    /// <see cref="Message"/>
    /// </summary>
    private string message;

    /// <summary>
    /// <see cref="Record"/>
    /// </summary>
    private bool record;

    /// <summary>
    /// Constructor for this class.
    /// </summary>
    /// <param name="cmd">The command entered by the user.</param>
    public CommandPromptEventArgs(string cmd)
    {
      command = cmd;
      message = "";
      // By default the command is recorded and not cancelled, with an empty message.
      record  = true;
    }

    /// <summary>
    /// Indicates whether the command will be displayed in the messages list.
    /// </summary>
    [Description("Indicates whether command will be displayed in messages list")]
    public bool Cancel
    {
      get { return cancel; }
      set { cancel = value; }
    }

    /// <summary>
    /// The command entered by the user.
    /// </summary>
    [Description("The command entered by the user")]
    public string Command
    {
      get { return command; }
      set { command = value; }
    }

    /// <summary>
    /// Message to be displayed to user in response to command.
    /// </summary>
    [Description("Message to be displayed to user in response to command")]
    public string Message
    {
      get { return message; }
      set { message = value; }
    }

    /// <summary>
    /// Indicates whether the command should be stored for AutoComplete.
    /// </summary>
    [Description("Indicates whether the command should be stored for AutoComplete")]
    public bool Record
    {
      get { return record; }
      set { record = value; }
    }
  } // public class CommandPromptEventArgs : System.EventArgs
} //namespace FenleLio.Framework.Client
