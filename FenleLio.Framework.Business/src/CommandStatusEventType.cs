namespace FenleLio.Framework.Business
{
    /// <summary>
    /// What a CommandStatusEventArgs reports about the running command. The command manager
    /// raises Begin, Prompt, Complete and Error; the prompt window reads a prompt for the next
    /// argument as DashedLine and a finished command as Command.
    /// </summary>
    public enum CommandStatusEventType
    {
        Unknown,
        Begin,
        Prompt,
        PromptChanged,
        Complete,
        Error,
        Command = Complete,
        DashedLine = Prompt
    }
}
