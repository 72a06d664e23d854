namespace FenleLio.Framework.Data
{
    /// <summary>
    /// Top level class for databases managed by relational database systems.
    /// </summary>
    public abstract class RelationalDatabaseBase : DatabaseBase
    {
        /// <summary>
        /// Only gives relational stores a shared base type; it adds no behaviour.
        /// </summary>
        protected RelationalDatabaseBase()
            : base()
        {
        }
    }
}
