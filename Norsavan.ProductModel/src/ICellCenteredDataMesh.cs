/*
 * Generic mesh contract that pairs each panel, addressed by index below PanelCount, with a record
 * of TRecord whose channels are named by the shared RecordDescriptors. Channel minimum and maximum
 * queries take a channel index, and SetCanonical installs descriptors, mesh and data in one call
 * without re-verifying them.
 */
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provides an interface for instantiating a <see cref="CellCenteredDataMesh{TRecord}"/>
    /// when deserializing.
    /// </summary>
    public interface ICellCenteredDataMesh<TRecord> : IGeometry, IMesh
        where TRecord : class, IPersistable
    {
        Record<TRecord> GetPanelData(int index);
        void SetPanelData(int index, Record<TRecord> value);
        CellCenteredDataPanel<TRecord> GetPanel(int index);
        int PanelCount { get; }

        IList<StateVariableDescriptor> RecordDescriptors { get; }

        double MaxDataForChannel(int index);
        double MinDataForChannel(int index);

        // Sets the data for this without reverification
        void SetCanonical(IEnumerable<StateVariableDescriptor> descriptors, IMesh mesh, IList<Record<TRecord>> data);

        /// <summary>
        /// VeresDataMesh sets these three together and then checks that RowCount times ColumnCount
        /// equals the mesh face count.
        /// </summary>
        bool IsRectangular { get; }
        int RowCount { get; }
        int ColumnCount { get; }
    }
}
