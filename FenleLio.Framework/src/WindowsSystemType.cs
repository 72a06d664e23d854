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
        WindowsXp,
        Vista,
        WindowsCE,
        /// <summary>A Windows Forms host; same as WinForm.</summary>
        Windows = WinForm
    }
}
