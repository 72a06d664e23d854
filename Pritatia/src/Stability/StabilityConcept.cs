using System.Collections.Generic;
using FenleLio.Framework;
using FenleLio.ProductModel;
using Norsavan.ProductModel;
using Pritatia.Utilities;
using Section = Pritatia.Geometry.Section;

namespace Pritatia.Stability
{
    /// <summary>
    /// The concept a stability simulation floats: its displacers live in the component taxonomy;
    /// it also carries the stations, the offset sections and the points of interest the results
    /// report.
    /// </summary>
    public class StabilityConcept : Concept, IStabilityConcept
    {
        private bool isDesign;
        private bool mirror;
        private IList<Section> history = new List<Section>();
        private IList<Section> gmData = new List<Section>();
        private readonly List<BodyPlane> bodyPlanes = new List<BodyPlane>();
        private readonly List<IPointOfInterest> pointsOfInterest = new List<IPointOfInterest>();

        public StabilityConcept()
        {
        }

        public bool IsDesign
        {
            get { return isDesign; }
            set { isDesign = value; }
        }

        public bool IsDesignConcept()
        {
            return isDesign;
        }

        public bool Mirror
        {
            get { return mirror; }
            set { mirror = value; }
        }

        public bool GetMirror()
        {
            return mirror;
        }

        public void SetMirror(bool mirror)
        {
            Mirror = mirror;
        }

        /// <summary>The displacers as model components.</summary>
        public IList<IOrcaComponent> Displacers
        {
            get
            {
                List<IOrcaComponent> list = new List<IOrcaComponent>();
                // A new list is built on each read, so adding to or removing from it does not
                // change the concept.
                foreach (Displacer displacer in GetDisplacers())
                    list.Add(displacer);
                return list;
            }
        }

        /// <summary>The displacers bound in the component taxonomy.</summary>
        public IList<Displacer> GetDisplacers()
        {
            List<Displacer> list = new List<Displacer>();
            // Without a component taxonomy there are no displacers; the result is empty, never
            // null.
            if (ComponentTaxonomy == null)
                return list;
            foreach (ILeafTaxon leaf in ComponentTaxonomy.GetLeafDescendents())
            {
                // Leaves whose data is not a Displacer are skipped.
                Displacer displacer = leaf.Data as Displacer;
                if (displacer != null)
                    list.Add(displacer);
            }
            return list;
        }

        public IEnumerable<IDisplacer> EnumerateDisplacers()
        {
            foreach (Displacer displacer in GetDisplacers())
                yield return displacer;
        }

        public IList<Section> History
        {
            get { return history; }
            // Assigning null stores an empty list, so History is never null.
            set { history = value ?? new List<Section>(); }
        }

        public void SetHistory(IList<Section> stations)
        {
            History = stations;
        }

        public IList<Section> GMData
        {
            get { return gmData; }
            // As with History, null becomes an empty list.
            set { gmData = value ?? new List<Section>(); }
        }

        /// <summary>
        /// The list itself cannot be replaced; callers change its contents.
        /// </summary>
        public IList<BodyPlane> BodyPlanes
        {
            get { return bodyPlanes; }
        }

        public IList<IPointOfInterest> GetPointsOfInterest()
        {
            // This returns the live list, not a copy, so callers add and remove points of interest
            // through it.
            return pointsOfInterest;
        }

        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            // Only IsDesign and Mirror are written here; the key names must match those read in
            // DeserializeSimpleTypeMembers.
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("IsDesign", isDesign);
            writer.WriteValue("Mirror", mirror);
        }

        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            reader.ReadValue("IsDesign", out isDesign);
            reader.ReadValue("Mirror", out mirror);
        }
    }
}
