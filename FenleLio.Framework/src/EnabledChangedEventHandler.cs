using System;

namespace FenleLio.Framework
{
  /// <summary>
  /// Delegate used to handle enabled changed events.
  /// </summary>
  /// <param name="sender">Sender of the enabled changed events.</param>
  /// <param name="e">Event arguments for the enabled changed events.</param>
  public delegate void EnabledChangedEventHandler(object sender, EnabledChangedEventArgs e);
}
