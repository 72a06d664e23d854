using System.Collections.Generic;
using Pritatia.PlugIn;
using Rhino.FileIO;

namespace Pritatia
{
    /// <summary>
    /// The criteria sets and heeling arms as the document and the new-criterion dialog reach
    /// them: a() the instance, b() back to defaults, c() the sets, a(archive) writes and
    /// a(archive, mode) reads the document's copy.
    /// </summary>
    public class ai
    {
        private static ai instance;

        public static ai a()
        {
            if (instance == null)
                instance = new ai();
            return instance;
        }

        /// <summary>Drops what a document brought and goes back to the default and saved sets.</summary>
        public void b()
        {
            CriteriaSetManager.Instance().Reset();
        }

        public List<aj> c()
        {
            return new List<aj>(CriteriaSetManager.Instance().GetCriticsManager().ToArray());
        }

        /// <summary>Writes the sets and heeling arms into the document archive.</summary>
        public bool a(BinaryArchiveWriter archive)
        {
            archive.WriteString(CriteriaSetManager.Instance().ToXml());
            return true;
        }

        /// <summary>Writes the sets and heeling arms into a document archive of the older SDK.</summary>
        public bool a(RMA.OpenNURBS.OnBinaryArchive archive)
        {
            return archive.WriteString(CriteriaSetManager.Instance().ToXml());
        }

        /// <summary>Reads the sets and heeling arms a document carries and adds them to those held.</summary>
        public bool a(BinaryArchiveReader archive, DocumentReadMode readMode)
        {
            return ReadSets(archive.ReadString(), readMode);
        }

        /// <summary>
        /// Adds the sets and heeling arms of the block's XML to those held (an import) or puts them
        /// in their place (an open); false when the XML cannot be parsed.
        /// </summary>
        internal static bool ReadSets(string xml, DocumentReadMode readMode)
        {
            if (string.IsNullOrEmpty(xml))
                return true;
            try
            {
                CriteriaSetManager.Instance().Read(xml, readMode != DocumentReadMode.Import);
                return true;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }
    }
}
