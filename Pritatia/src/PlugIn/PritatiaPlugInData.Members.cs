using System.Collections.Generic;
using Pritatia.Controls;
using Pritatia.HullAssistant.Wizard.Commands;
using Rhino;
using Rhino.FileIO;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// State and helpers of the plug-in data that its other parts name: the section list and the
    /// points of interest kept with the document, the version of the document chunk, and the
    /// readers the open and import paths share.
    /// </summary>
    public partial class PritatiaPlugInData
    {
        /// <summary>Major version of the document chunk this build writes and can read.</summary>
        private const int CurrentChunkMajorVersion = 1;

        /// <summary>Minor version of the document chunk this build writes and can read.</summary>
        private const int CurrentChunkMinorVersion = 1;

        private readonly IList<IPointOfInterest> pointsOfInterest = new List<IPointOfInterest>();

        /// <summary>
        /// Reads the document chunk with the host's current SDK, adding the points read to items.
        /// </summary>
        private bool ReadDocumentChunk<T>(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options, DocumentReadMode readMode, SectionList documentData, IList<T> items)
            where T : class, IPointOfInterest
        {
            var read = new List<PointOfInterest>();
            bool ok = ReadDocumentData(doc, archive, options, readMode, documentData, read);
            foreach (PointOfInterest item in read)
                items.Add((T)(IPointOfInterest)item);
            return ok;
        }

        /// <summary>
        /// Shows the section curves of the open document as the plug-in's visibility says, now
        /// that the manager and the sections have been read.
        /// </summary>
        private void UpdateFromManager()
        {
            MRhinoDoc doc = RhUtil.RhinoApp().ActiveDoc();
            if (doc != null)
                RedrawVisibility(doc);
        }

        /// <summary>
        /// Registers the weight and cost components of the referenced databases.
        /// </summary>
        private void MergeImportedProperties(IList<FenleLio.Framework.IDatabase> databases)
        {
            RegisterReferencedWeightCostComponents(databases);
        }

        /// <summary>
        /// Shows or hides the section curves of one object as the plug-in's visibility says;
        /// returns 1 when the object changed, else 0.
        /// </summary>
        private int ApplyVisibilityMode(MRhinoDoc doc, MRhinoObject rhinoObject, Visible what)
        {
            IOn.object_mode mode = IsVisible(what) ? IOn.object_mode.normal_object : IOn.object_mode.hidden_object;
            MRhinoObjectAttributes attributes = new MRhinoObjectAttributes(rhinoObject.Attributes());
            if (attributes.Mode() == mode)
                return 0;
            attributes.SetMode(mode);
            return doc.ModifyObjectAttributes(new MRhinoObjRef(rhinoObject), attributes) ? 1 : 0;
        }
        /// <summary>
        /// Creates a stability simulation of the given kind; plain hydrostatics keep their results
        /// in the order computed.
        /// </summary>
        public Pritatia.Stability.IStabilitySimulation CreateStabilitySimulation(
            bool isDesign,
            bool isLinkedToWeightCost,
            bool mirrorGeometry,
            Pritatia.Stability.IStabilityConcept stabilityConcept,
            FenleLio.ProductModel.IScenario stabilityScenario,
            double initialHeight,
            bool overrideHeight,
            string description,
            bool computeRA,
            IList<double> heelAngles,
            IDictionary<double, double> targetSac,
            bool hideVCG,
            Pritatia.Stability.StabilityAnalysis.SimulationType simulationType)
        {
            return CreateStabilitySimulation(isDesign, isLinkedToWeightCost, mirrorGeometry, stabilityConcept, stabilityScenario,
                initialHeight, overrideHeight, description, computeRA, heelAngles, targetSac, hideVCG, Sorts.DoNotSort);
        }
    }
}
