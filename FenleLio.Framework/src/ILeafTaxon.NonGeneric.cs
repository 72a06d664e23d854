/*
 * A taxon holding a settable persistable data object and its moniker.
 */
namespace FenleLio.Framework
{
    public interface ILeafTaxon : ITaxon, IDataObjectHolder
    {
       new IPersistable Data { get; set; }

       IFenleLioMoniker DataMoniker { get; }

       bool HasDataObject { get; }
    }
}
