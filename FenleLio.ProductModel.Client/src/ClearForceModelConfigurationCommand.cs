/*
 * Clears force models, data services, both or nothing from one selected force model configuration.
 * ValidateArguments adds a check that the selected leaf really holds a configuration on top of the
 * base checks. Execute picks what to clear from the contents enum.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.ProductModel.Client;
using FenleLio.ProductModel;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command to clear force model configuration contents.
  /// </summary>
  public class ClearForceModelConfigurationCommand : CommandBase
  {

    private LeafTaxonCommandArgument<ForceModelConfiguration> _forceModelConfigurationArg;
    private EnumCommandArgument<ForceModelConfigurationContentType> _contentsArg;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ClearForceModelConfigurationCommand()
    {
      _forceModelConfigurationArg = new LeafTaxonCommandArgument<ForceModelConfiguration>("Force Model Configuration",
        "Select the force model configuration to clear.");
      // Defaults to ForceModels, which Execute handles through its default branch.
      _contentsArg = new EnumCommandArgument<ForceModelConfigurationContentType>("Contents",
        "Enter the type of to be cleared from the force model configuration", ForceModelConfigurationContentType.ForceModels);

      AddArgumentRange(new ICommandArgument[] { _forceModelConfigurationArg, _contentsArg });
      _currentArgumentIndex = 0;
    }

    /// <summary>
    /// Checks the arguments for validity.
    /// </summary>
    /// <returns></returns>
    public override ArgumentValidationResultCollection ValidateArguments()
    {
      ArgumentValidationResultCollection validationResults = base.ValidateArguments();
      // The data-type check runs only when the base result is already valid. An earlier rejection
      // therefore keeps its own message, and Value is not inspected in that case.
      if ((validationResults[_forceModelConfigurationArg.Name].IsValid) &&
        (!(_forceModelConfigurationArg.Value.Data is ForceModelConfiguration)))
      {
        validationResults[_forceModelConfigurationArg.Name].SetCanonical(
          false, "Leaf taxon did not contain a force model configuration");
      }

      return validationResults;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <returns></returns>
    public override object Execute()
    {
      if (!this.IsInitialized)
        throw new InvalidOperationException("Cannot execute an uninitialized command.");

      ForceModelConfiguration config = _forceModelConfigurationArg.Value.Data as ForceModelConfiguration;

      // All clears force models and then data services. DataServices and None are handled
      // explicitly. ForceModels, or any other value, falls to the default branch and clears only
      // force models.
      switch (_contentsArg.Value)
      {
        case ForceModelConfigurationContentType.All:
          config.ClearForceModels();
          config.ClearDataServices();
          break;
        case ForceModelConfigurationContentType.DataServices:
          config.ClearDataServices();
          break;
        case ForceModelConfigurationContentType.None:
          break;
        default:
          config.ClearForceModels();
          break;
      }

      // Returns null whichever contents were cleared.
      return null;
    }
  }
}
