using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command to add a component to an existing concept.
  /// </summary>
  public class AddComponentToConceptCommand : CommandBase
  {
    /// <summary>
    /// The concept to which you wish to add the component.
    /// </summary>
    LeafTaxonCommandArgument<IConcept> _parentConceptArg;
    /// <summary>
    /// The component to add to the parent concept
    /// </summary>
    LeafTaxonCommandArgument<IComponent> _componentToAddArg;
    /// <summary>
    /// User designated name for the the added component.  This is the
    /// name of the component within the parent concept's component taxonomy. 
    /// </summary>
    StringCommandArgument _componentNameArg;

    /// <summary>
    /// Constructor
    /// </summary>
    public AddComponentToConceptCommand()
    {
      // The generic type arguments make validation reject taxa whose data is not a concept or a
      // component respectively.
      _parentConceptArg = new LeafTaxonCommandArgument<IConcept>(
        "Parent Concept", "Select parent concept");
      _componentToAddArg = new LeafTaxonCommandArgument<IComponent>(
        "Added Component", "Select componet to add to concept");
      _componentNameArg = new StringCommandArgument("Added Component Name",
        "Enter the name for the added component in the context of parent concept",
        "Added component");

      // The argument order here is the order in which the user is prompted.
      AddArgumentRange(new ICommandArgument[]{_parentConceptArg, _componentToAddArg, 
        _componentNameArg});
      _currentArgumentIndex = 0;
    }

    /// <summary>
    /// Attempts to execute the command.
    /// </summary>
    /// <returns></returns>
    public override object Execute()
    {
      if (!this.IsInitialized)
        throw new InvalidOperationException("Cannot execute an uninitialized command.");

      // The selected taxon and its Data come from the picked arguments. The as-casts turn wrong
      // data into the null checks below.
      IConcept parentConcept = _parentConceptArg.Value.Data as IConcept;
      if (parentConcept == null)
        throw new ArgumentException("Parent concept cannot be null");

      IComponent addedComponent = _componentToAddArg.Value.Data as IComponent;
      if (addedComponent == null)
        throw new ArgumentException("Component to add cannot be null");

      string name = _componentNameArg.Value;

      // The name is the child's label inside the concept's component taxonomy. Duplicate-name
      // handling is left to AppendChildTaxon.
      parentConcept.ComponentTaxonomy.AppendChildTaxon(name, addedComponent);

      return null;
    }
  }
}
