namespace FenleLio.Framework
{
    /// <summary>
    /// The window system the host runs under.
    /// </summary>
    public enum WindowsSystemType
    {
        WinForm,
        Gtk,
        Script,
        None,
        Console,
        CommandLOnly,
        Windows,
        WindowsXp,
        Vista,
        WindowsCE
    }
}
