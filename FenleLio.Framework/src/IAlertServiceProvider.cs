namespace FenleLio.Framework
{
	/// <summary>
	/// This interface allows the domain to display information/warning/error messages to
	/// users in graphical or text-based shells through the
	/// <see cref="IContext.IAlertServiceProvider">IContext.AlertServiceProvider</see>.  
	/// This service provider service is available on the UI thread as part of the document's context.
	/// The display may take the form of a message box or possibly other controls.
	/// </summary>
  	public interface IAlertServiceProvider
  	{
    	/// <summary>
    	/// Display information in a graphical or textual format according to the view type.  
    	/// </summary>
    	/// <param name="message">The information to be displayed.</param>
    	void DisplayInformationAlert(string message);

    	/// <summary>
	    /// Display warning in a graphical or textual format according to the view type.  
	    /// </summary>
    	/// <param name="message">The information to be displayed.</param>
    	void DisplayWarningAlert(string message);

    	/// <summary>
    	/// Display error in a graphical or textual format according to the view type.  
    	/// </summary>
    	/// <param name="message">The information to be displayed.</param>
    	void DisplayErrorAlert(string message);	
  	}
}
