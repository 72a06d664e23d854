using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pritatia.Forms
{
    /// <summary>
    /// A hydrostatics input dialog as the Pre-Float check reads it: the LCG/TCG choices, the
    /// centre of gravity fields and the objects picked.
    /// </summary>
    public interface IHydrostaticsForm
    {
        RadioButton RadLCG { get; }

        RadioButton RadTCG { get; }

        TextBox TxtVCG { get; }

        TextBox TxtLCG { get; }

        TextBox TxtTCG { get; }

        /// <summary>Ids of the objects picked, by object id.</summary>
        SortedList<Guid, Guid> RhinoObjectGuids { get; }
    }
}
