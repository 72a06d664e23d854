using FenleLio.Framework;
using FenleLio.Geometry.Plot;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Describes the response amplitude operator information (RAO) of a ship motion computation.
    /// </summary>
    public interface IRAOData
    {
        /// <summary>
        /// Gets the plot of the RAO amplitude.
        /// </summary>
        /// <param name="ijDof">The degree of freedom index.</param>
        /// <param name="iSpeed">The speed index.</param>
        /// <param name="iHeading">The heading index.</param>
        /// <param name="iAmp">The wave amplitude index (only used by a few methods).</param>
        RAODataSetPlot GetPlot(int ijDof, int iSpeed, int iHeading, int iAmp);

        /// <summary>
        /// Gets a set of contour plots showing the amplitude (and optionally phase) of the RAO's at the specified dof and waveamp.
        /// </summary>
        /// <param name="ijDof">The index of the degree of freedom in
        /// the full database to plot.</param>
        /// <param name="iSpeed">The speed index.</param>
        /// <param name="iAmp">The wave amplitude index (only used by a few methods).</param>
        SurfacePlot[] GetContourPlot(int ijDof, int iSpeed, int iAmp);

        /// <summary>
        /// Deserializes this object from a FenleLio compound type stream.
        /// </summary>
        /// <param name="name">The name of the compound object.</param>
        /// <param name="reader">The reader from which the archived object is to be retrieved.</param>
        void Deserialize(string name, IFenleLioCompoundTypeReader reader);

        /// <summary>
        /// Serializes this object to a FenleLio compound type stream.
        /// </summary>
        /// <param name="name">The name of the compound object.</param>
        /// <param name="writer">The writer to which the archived object is to be saved.</param>
        void Serialize(string name, IFenleLioCompoundTypeWriter writer);
    }
}
