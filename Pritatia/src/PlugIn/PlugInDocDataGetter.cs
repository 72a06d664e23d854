using RMA.OpenNURBS;

namespace Pritatia.PlugIn
{
    /// <summary>
    /// Reads the document's criteria sets and heeling arms with the older SDK's archive: the block
    /// <see cref="CriteriaDocumentData"/> writes (one XML string).
    /// </summary>
    public class PlugInDocDataGetter
    {
        private static readonly PlugInDocDataGetter instance = new PlugInDocDataGetter();

        public static PlugInDocDataGetter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Reads the block; an import adds the sets read to those held, an open replaces them.
        /// False when the block cannot be read or parsed.
        /// </summary>
        public bool Read(OnBinaryArchive archive, DocumentReadMode readMode)
        {
            string xml = string.Empty;
            if (archive == null || !archive.ReadString(ref xml))
                return false;
            return CriteriaDocumentData.ReadSets(xml, readMode);
        }
    }
}
