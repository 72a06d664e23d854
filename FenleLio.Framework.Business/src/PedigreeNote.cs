/*
 * Records a snapshot of one file (its name, checksum, creation and last-write times, and length)
 * taken when the note is constructed and never refreshed afterwards. The public Body formats all
 * five values, while the explicit INote.Body gives a shorter name-and-checksum form. The five
 * values are written and read as simple members alongside NoteBase's own, so a reloaded note shows
 * the original snapshot rather than the file's current state.
 */
using System;
using System.ComponentModel;
using FenleLio.Framework.Utilities;
using System.IO;

namespace FenleLio.Framework.Business
{
    [TypeConverter(typeof(NoteConverter))]
    public class PedigreeNote : NoteBase, INote<string>
    {
        private string _fileName;
        private string _checksum;
        private DateTime _fileCreatedOn;
        private DateTime _fileLastModifiedOn;
        private long _fileLength;

        /// <summary>
        /// Produces an empty note: empty strings, DateTime.MinValue times and zero length.
        /// </summary>
        public PedigreeNote()
        {
            _fileName = string.Empty;
            _checksum = string.Empty;

            _fileCreatedOn = DateTime.MinValue;
            _fileLastModifiedOn = DateTime.MinValue;
            _fileLength = 0;
        }

        /// <summary>
        /// Requires an existing file; a missing one throws FileNotFoundException after the base
        /// constructor has run. The checksum is computed by SecurityHelper from fileName, then
        /// FileInfo supplies the times in local time and the length in bytes. A later change to the
        /// file is not reflected here.
        /// </summary>
        public PedigreeNote(string title, string author, string description, string fileName)
            : base(title, author, description)
        {
            // Verify that the file exists
            if (File.Exists(fileName))
            {
                _fileName = fileName;
                _checksum = SecurityHelper.SHA512ChecksumFIPS (fileName);

                FileInfo info = new FileInfo(_fileName);
                _fileCreatedOn = info.CreationTime;
                _fileLastModifiedOn = info.LastWriteTime;
                _fileLength = info.Length;
            }
            else
                throw new FileNotFoundException("File not found:", fileName);
        }

        #region Public Implementation of INote<string>
        [DisplayName("Body")]
        [Category("Note Info")]
        [Description("The Body of the note object.")]
        [PropertyOrderAttribute(20)]
        public string Body
        {
            get
            {
                // Each value sits on its own line after the comma, and the times use the current
                // culture's default DateTime format.
                return string.Format("Pedigree: Filename = {0},\n Created on: {1},\n Last Modified on: {2},\n File size in bytes: {3},\n CheckSum = {4}",
                    _fileName, _fileCreatedOn, _fileLastModifiedOn, _fileLength, _checksum);
            }
        }

        [DisplayName("FileName")]
        [Category("Note Info")]
        [Description("The filename being tracked by this note.")]
        [PropertyOrderAttribute(10)]
        public string FileName
        {
            get { return _fileName; }
        }

        [DisplayName("File Created On")]
        [Category("Note Info")]
        [Description("The date and time the file was created on.")]
        [PropertyOrderAttribute(11)]
        public DateTime FileCreatedOn
        {
            get { return _fileCreatedOn; }
        }

        [DisplayName("File Last Modified On")]
        [Category("Note Info")]
        [Description("The date and time the file was last modified on.")]
        [PropertyOrderAttribute(12)]
        public DateTime FileLastModifiedOn
        {
            get { return _fileLastModifiedOn; }
        }

        [DisplayName("File Length")]
        [Category("Note Info")]
        [Description("The files length in bytes.")]
        [PropertyOrderAttribute(13)]
        public long FileLength
        {
            get { return _fileLength; }
        }

        [DisplayName("Checksum")]
        [Category("Note Info")]
        [Description("The checksum of the file being tracked by this note.")]
        [PropertyOrderAttribute(14)]
        public string Checksum
        {
            get { return _checksum; }
        }
        #endregion

        #region Private Implementation of INote

        [DisplayName("Body")]
        [Category("Note Info")]
        [Description("The filename being tracked by this note.")]
        [PropertyOrderAttribute(20)]
        object INote.Body
        {
            get
            {
                // Omits the times and length that the public Body shows.
                return string.Format("Pedigree: File = {0}, CheckSum = {1}", _fileName, _checksum);
            }
        }

        #endregion

        #region IFenleLioSerializable Members

        /// <summary>
        /// These field names must match the ones read in DeserializeSimpleTypeMembers.
        /// </summary>
        public override void SerializeSimpleTypeMembers(IFenleLioSimpleTypeWriter writer)
        {
            base.SerializeSimpleTypeMembers(writer);
            writer.WriteValue("fileName", _fileName);
            writer.WriteValue("fileCreatedOn", _fileCreatedOn);
            writer.WriteValue("fileLastModifiedOn", _fileLastModifiedOn);
            writer.WriteValue("fileLength", _fileLength);
            writer.WriteValue("checksum", _checksum);
        }

        /// <summary>
        /// Each field is replaced only when its value was actually read, so missing entries keep
        /// the constructor defaults (empty strings, DateTime.MinValue, zero). The variable dt is
        /// reused for both timestamps, which is harmless because each read is applied before the
        /// next.
        /// </summary>
        public override void DeserializeSimpleTypeMembers(IFenleLioSimpleTypeReader reader)
        {
            base.DeserializeSimpleTypeMembers(reader);
            string fileName;
            if (reader.ReadValue("fileName", out fileName))
                _fileName = fileName;
            DateTime dt;
            if (reader.ReadValue("fileCreatedOn", out dt))
                _fileCreatedOn = dt;
            if (reader.ReadValue("fileLastModifiedOn", out dt))
                _fileLastModifiedOn = dt;
            long len;
            if (reader.ReadValue("fileLength", out len))
                _fileLength = len;
            string checksum;
            if (reader.ReadValue("checksum", out checksum))
                _checksum = checksum;
        }

        #endregion

    }
}
