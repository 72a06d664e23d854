using System.Collections.Generic;

namespace FenleLio.Framework.Client
{
    /// <summary>
    /// This interface defines the set of menus that are associated with UI elements 
    /// displaying different types of objects (context menus, main menu, toolbars, etc.)
    /// </summary>
    public interface IUIContext
    {
        /// <summary>
        /// Removes all context menu associations without destroying any menus.
        /// </summary>
        void ClearContextMenuAssociations();

        /// <summary>
        /// Adds the given menu an association with the given type - any object of the
        /// designated type will get this menu when the context menu is requested.
        /// </summary>
        void AddContextMenuAssociation(System.Type type, IMenu menu);

        /// <summary>
        /// Removes an existing association between the given type and menu. An exception 
        /// will be thrown if there is no pre-existing association.
        /// </summary>
        void RemoveContextMenuAssociation(System.Type type, IMenu menu);

        /// <summary>
        /// Retrieve a menu for a given type of object - we first see if there are any matches for
        /// the type of this exact object, and if not we look for more base classes it may implement.
        /// The owning control lets you distinguish between different clients who want the same
        /// type of context menu. An exception will be thrown if the resulting menu has multiple
        /// sub menus with the same name - i.e., multiple sub menus are fine, as long as they are 
        /// all uniquely identified.
        /// </summary>
        /// <param name="selectedObject">Object for which we are trying to fetch the context menu</param>
        /// <param name="owningUIControl">The control that is asking for the context menu; may be null.</param>
        IMenu GetContextMenu(object selectedObject, object owningUIControl);

        /// <summary>
        /// The number of menus managed by this context
        /// </summary>
        int Count { get; }

        /// <summary>
        /// An iterator over all the menus.
        /// </summary>
        IEnumerable<IMenu> Menus { get; }

        /// <summary>
        /// An iterator over the names of all the menus.
        /// </summary>
        IEnumerable<string> MenuKeys { get; }

        /// <summary>
        /// Indexer to retrieve menu - null if no such menu exists.
        /// </summary>
        /// <param name="key">name of the menu to retrieve</param>
        /// <returns>The designated menu or null</returns>
        IMenu this[string key] { get; }
    }
}
