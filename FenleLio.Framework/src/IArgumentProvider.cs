namespace FenleLio.Framework
{
	/// <summary>
	/// This interface allows a client to get arguments according to the type of interaction for an
	/// argument provider.  
	/// </summary>
  	public interface IArgumentProvider
  	{
		/// <summary>
		/// Provides whether the type of argument provider is live interaction or silent with an argumetn list.
		/// </summary>
    	bool IsForm { get; }

		/// <summary>
		/// Used to bind a command to the argument provider.
		/// </summary>		
	    ICommand Command { get; set; }  

		/// <summary>
		/// Determine if the argument provider is capable of providing the current argument or live interaction if appropriate.
		/// </summary>
    	bool CanProvideCurrentArgument { get; } 

		/// <summary>
		/// Acquire the list of arguments either through the user interface or the visitor depending on the
		/// type of IArgumentProvider.  
		/// </summary>	
		/// <param name="cancelCommand">This return param indicates whether the command is valid or not.  
		/// Visitors will never cancel as long as the argument list is complete.  Cancellation can happen
		/// in GUIs.</param>
		/// <returns>ArgumentValidationResultCollection of validation results for client to use.</returns>
    	ArgumentValidationResultCollection AcquireArguments(out bool cancelCommand);    
  	}
}
