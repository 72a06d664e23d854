namespace FenleLio.Framework.Business
{
    /// <summary>
    /// What a CommandStatusEventArgs reports about the running command.
    /// </summary>
    public enum CommandStatusEventType
    {
        Unknown,
        Begin,
        Command,
        Prompt,
        PromptChanged,
        DashedLine,
        Complete,
        Error
    }
}
