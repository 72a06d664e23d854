/*
 * Extends a decomposable object with enumerable parts, structure-change events and checked part
 * deletion.
 */
using System.Collections.Generic;

namespace FenleLio.Framework
{
    public interface IDecomposableEdit : IDecomposable, IEnumerable<IDecomposedPart>, IStructureChangedEvents
    {
        bool CanDelete(IDecomposedPart partToDelete);

        bool Delete(IDecomposedPart partToDelete);
    }
}
