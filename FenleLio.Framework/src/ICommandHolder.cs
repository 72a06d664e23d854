/*
 * Declares a settable slot for an object's associated ICommand.
 */
namespace FenleLio.Framework
{
    public interface ICommandHolder
    {
        ICommand Command { get; set; }
    }
}
