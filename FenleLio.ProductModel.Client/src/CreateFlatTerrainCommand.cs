/*
 * Builds a flat terrain environment from a fixed rectangular mesh and files it under a chosen
 * taxonomy with a given name. ValidateArguments makes sure the taxonomy's restrictions accept
 * environments. Execute adds the new environment to the document before appending it to the
 * taxonomy. If either call throws, it removes the environment from the document again.
 */
using System;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.Geometry;
using FenleLio.Geometry.Client;
using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command to create a flat terrain
  /// </summary>
  public class CreateFlatTerrainCommand : CommandBase
  {
    /// <summary>
    /// Argument for new flat terrain taxonomy.
    /// </summary>
    TaxonomyCommandArgument _parentTaxonomyArg;
    /// <summary>
    /// The initial name of the flat terrain.
    /// </summary>
    StringCommandArgument _flatTerrainNameArg;

    /// <summary>
    /// Constructor.
    /// </summary>
    public CreateFlatTerrainCommand()
    {
      _parentTaxonomyArg = new TaxonomyCommandArgument("Parent Taxonomy",
        "Select the parent taxonomy");
      _flatTerrainNameArg = new StringCommandArgument("FlatTerrain Name",
        "Enter FlatTerrain name to create:", "My FlatTerrain");

      this.AddArgumentRange(new ICommandArgument[] { _parentTaxonomyArg,
        _flatTerrainNameArg});
      _currentArgumentIndex = 0;
    }

    /// <summary>
    /// Checks the arguments for correctness.
    /// </summary>
    /// <returns></returns>
    public override ArgumentValidationResultCollection ValidateArguments()
    {
      ArgumentValidationResultCollection validationResults = base.ValidateArguments();
      // The restriction check is skipped when base validation has already rejected the argument.
      if ((validationResults[_parentTaxonomyArg.Name].IsValid) &&
        (!_parentTaxonomyArg.Value.IsAcceptable(typeof(IEnvironment))))
      {
        validationResults[_parentTaxonomyArg.Name].SetCanonical(false,
          "Restrictions on parent taxonomy are incompatable with Flat Terrain");
      }

      return validationResults;
    }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <returns></returns>
    public override object Execute()
    {
      // The mesh size comes from literals, so every terrain gets the same mesh. Only the name and
      // parent taxonomy vary.
      RectangularMesh mesh =
            MeshFactory.RectangularBoundedPlane(1000, 1000, 25, 25);

      Transformation transform = new Transformation();
      // Moves the mesh by -500 in x and y, which is half of the 1000 passed for each side, and
      // leaves z unchanged.
      transform.Translate(new Vector3DVal(-500, -500, 0));
      mesh.Transform(transform);

      FlatTerrainEnvironment flatTerrainEnvironment = new FlatTerrainEnvironment(
        new TerrainSystem(mesh));

      try
      {
        _context.Document.AddInstance(flatTerrainEnvironment);
        _parentTaxonomyArg.Value.AppendChildTaxon(_flatTerrainNameArg.Value,
          flatTerrainEnvironment);
      }
      catch (Exception err)
      {
        // On failure the instance is deleted from the document again, so no environment is left
        // there without a taxonomy entry. The original message is carried into the new exception.
        if (_context != null && _context.Document != null)
        {
          _context.Document.DeleteInstance(flatTerrainEnvironment);
        }
        flatTerrainEnvironment = null;
        throw new InvalidOperationException(err.Message +
          "Flat Terrain Environment was not successfully created.");
      }
      // On success, the new environment is the command's result.
      return flatTerrainEnvironment;
    }
  }
}
