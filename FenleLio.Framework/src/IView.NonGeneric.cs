using System;
using System.Collections;

namespace FenleLio.Framework
{
    // IViewAble - handles queries on IEntitys. This is how you look at your "data".
    public interface IView : IEntity
    {
        /// <summary>
        /// Identifies the view.
        /// </summary>
        Guid ViewID { get; }

        /// <summary>
        /// The items the view selects.
        /// </summary>
        ICollection Items { get; }
    }
}
