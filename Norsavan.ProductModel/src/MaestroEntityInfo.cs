namespace Norsavan.ProductModel
{
    /// <summary>
    /// The identity of one node or element of a MAESTRO finite element model: its FE ID, its name
    /// and its kind.
    /// </summary>
    public class MaestroEntityInfo
    {
        /// <summary>
        /// Creates the record of one entity.
        /// </summary>
        /// <param name="feId">The finite element ID of the entity.</param>
        /// <param name="name">The name given to the entity in the file.</param>
        /// <param name="entityType">Node or element, wet or dry.</param>
        public MaestroEntityInfo(int feId, string name, MaestroEntityType entityType)
        {
            FeId = feId;
            Name = name;
            EntityType = entityType;
        }

        /// <summary>Gets the finite element ID.</summary>
        public int FeId { get; }

        /// <summary>Gets the name.</summary>
        public string Name { get; }

        /// <summary>Gets the kind of entity.</summary>
        public MaestroEntityType EntityType { get; }

        public override string ToString()
        {
            return EntityType.ToString() + " " + FeId.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + Name;
        }
    }
}
