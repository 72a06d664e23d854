/*
 * Writes the consolidated mesh of a selected component's boundary representation to a file. The
 * file name argument carries a save-file path semantic with a PLY filter. ValidateArguments checks
 * that the target directory exists and that the component and its brep can be read. Execute then
 * builds the mesh and writes it.
 */
using System;
using System.ComponentModel;
using System.IO;
using FenleLio.Framework;
using FenleLio.Framework.Client;
using FenleLio.Geometry;
using FenleLio.ProductModel;
using FenleLio.ProductModel.Client;

namespace FenleLio.ProductModel.Client
{
  /// <summary>
  /// Command to export the mesh of a component to a PLY file.
  /// </summary>
  public class ExportComponentMeshCommand : CommandBase
  {
    /// <summary>
    /// The component argument
    /// </summary>
    LeafTaxonCommandArgument<IComponent> _componentTaxonArg;

    /// <summary>
    /// The file path and name to export the file. Has a filter for ply.
    /// </summary>
    StringCommandArgument _fileNameArg;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ExportComponentMeshCommand()
    {
      _componentTaxonArg = new LeafTaxonCommandArgument<IComponent>("Component Taxon",
        "Select the taxon for the component whose geometry you would like to export.");
      _fileNameArg = new StringCommandArgument("Filename",
        "Enter file name to export to:", 
        "ArgoComponent.ply");

      // The filter uses the file dialog format of description and pattern pairs separated by bars:
      // PLY files first, then all files.
      StringSemanticAttribute attrib = new StringSemanticAttribute(StringSemantic.FilePath);
      attrib.AuxiliaryInformation.Add("Operation", "Save");
      attrib.AuxiliaryInformation.Add("Filter", "PLY Files (*.ply)|*.ply|All Files (*.*)|*.*");
      _fileNameArg.Attributes = new Attribute[] {attrib};

      this.AddArgumentRange(new ICommandArgument[] { _componentTaxonArg, _fileNameArg });
      _currentArgumentIndex = 0;
    }

    /// <summary>
    /// Checks the arguments for correctness.
    /// </summary>
    /// <returns></returns>
    public override ArgumentValidationResultCollection ValidateArguments()
    {
      ArgumentValidationResultCollection validationResults = base.ValidateArguments();

      bool isValidPath = false;
      try
      {
        // Example: a relative name such as out\mesh.ply is made absolute against the current
        // directory, and its folder must already exist; the file itself need not. Any exception
        // from the path calls, such as one for invalid characters, is swallowed and leaves the
        // path invalid.
        if(!String.IsNullOrEmpty(_fileNameArg.Value))
        {
          isValidPath = Directory.Exists(Path.GetDirectoryName(
            Path.GetFullPath(_fileNameArg.Value)));
        }
      }
      catch {}

      if(!isValidPath)
      {
        validationResults[_fileNameArg.Name].IsValid = false;
        validationResults[_fileNameArg.Name].Message = "Specified directory does not exist or filename is invalid.";
      }

      // BoundData casts the selected leaf's data. A missing component and a component without a
      // brep each get their own message.
      IComponent component = _componentTaxonArg.BoundData as IComponent;
      if (component == null || component.Brep == null)
      {
        validationResults[_componentTaxonArg.Name].IsValid = false;
        validationResults[_componentTaxonArg.Name].Message = component == null ?
        "Could not retrieve component from selected taxon." : "Could not retrieve brep geometric information from component.";
      }

      return validationResults;
    }

    /// <summary>
    /// Initialize the command.
    /// </summary>
    public override void Initialize(IContext context)
    {
      base.Initialize(context);
    }
    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <returns></returns>
    public override object Execute()
    {
      if (!IsInitialized)
        throw new InvalidOperationException("Cannot execute an uninitialized command.");

      IComponent component = _componentTaxonArg.BoundData;
      IMesh mesh = null;

      // The file is written only when consolidation reports success; otherwise the command throws
      // and nothing is written.
      if (component.Brep.CreateConsolidatedMesh(out mesh))
      {
        MeshUtility.WriteRhinoPolygonFile(_fileNameArg.Value, mesh);
      }
      else
      {
        throw new InvalidOperationException("Could not create mesh from component.");
      }

      // The consolidated mesh is returned as the command's result.
      return mesh;
    }
  }
}
