namespace Pritatia.Forms
{
    /// <summary>An object the move panel is moving.</summary>
    public class MoveTarget
    {
    }

    /// <summary>One applied move, kept by the move panel.</summary>
    public class MoveRecord
    {
    }

    /// <summary>Shared steps of the move panel.</summary>
    public class MoveObjectHelper
    {
    }
}
