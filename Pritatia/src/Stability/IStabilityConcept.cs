using System.Collections.Generic;
using FenleLio.ProductModel;
using Norsavan.ProductModel;
using Pritatia.Geometry;
using Pritatia.Utilities;
using Section = Pritatia.Geometry.Section;

namespace Pritatia.Stability
{
    /// <summary>
    /// The concept a stability simulation floats: its displacers, the sections and points of
    /// interest it carries, and whether it is the design concept. The callers use both the plain
    /// members and second accessors; each accessor is listed with the plain member it stands for.
    /// </summary>
    public interface IStabilityConcept : IConcept
    {
        /// <summary>True for the design concept.</summary>
        bool IsDesign { get; set; }

        /// <summary>Same as <see cref="IsDesign"/>.</summary>
        bool IsDesignConcept();

        /// <summary>True when half-hull displacers are mirrored across the centreplane.</summary>
        bool Mirror { get; set; }

        /// <summary>Same as <see cref="Mirror"/>.</summary>
        bool GetMirror();

        /// <summary>Sets <see cref="Mirror"/>.</summary>
        void SetMirror(bool mirror);

        /// <summary>The components that displace water.</summary>
        IList<IOrcaComponent> Displacers { get; }

        /// <summary>The displacers as the hydrostatics see them.</summary>
        IList<Displacer> GetDisplacers();

        /// <summary>Same as <see cref="GetDisplacers"/>.</summary>
        IEnumerable<IDisplacer> EnumerateDisplacers();

        /// <summary>The stations the sectional-area history is taken at.</summary>
        IList<Section> History { get; set; }

        /// <summary>Sets <see cref="History"/>.</summary>
        void SetHistory(IList<Section> stations);

        /// <summary>The offset sections the metacentric data are taken from.</summary>
        IList<Section> GMData { get; set; }

        /// <summary>Planes through the points of interest, reported with the results.</summary>
        IList<BodyPlane> BodyPlanes { get; }

        /// <summary>The concept's points of interest.</summary>
        IList<IPointOfInterest> GetPointsOfInterest();
    }
}
