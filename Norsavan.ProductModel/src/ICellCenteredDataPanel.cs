/*
 * One panel of a cell-centred mesh: its face polyline, centroid, the descriptors naming its
 * channels, and its settable data record.
 */
using System.Collections.Generic;

using FenleLio.Framework;
using FenleLio.Geometry;
using FenleLio.Math;

namespace Norsavan.ProductModel
{
    public interface ICellCenteredDataPanel<TRecord>
        where TRecord : class,IPersistable
    {
        Polyline PolyFace { get; }
        IPoint3d Centroid { get; }
        IList<StateVariableDescriptor> Descriptor { get; }
        Record<TRecord> Data { get; set; }
    }
}
