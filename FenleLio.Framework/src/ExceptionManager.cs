using System;
using System.Xml;
using System.IO;

namespace FenleLio.Framework
{
    /// <summary>
    /// Singleton class that handles exceptions in a uniform way for the Fenlelio
    /// framework. It saves them into an xml log file that can be examined later.
    /// </summary>
    public class ExceptionManager : IExceptionManager
    {
        // Manage the singleton instance of this class
        private static ExceptionManager _singleton = null;

        /// <summary>
        /// Reads the preference on every access; a value other than "True" or "False" makes
        /// bool.Parse throw, and a value that is not a string makes the cast throw.
        /// </summary>
        private bool IsLoggingEnabled
        {
            get
            {
                return (null != _context &&
                        _context.Preferences.ContainsKey("ExceptionManagerLogging") &&
                        bool.Parse((string)(_context.Preferences["ExceptionManagerLogging"])));
            }
        }

        /// <summary>
        /// Parsed the same way as the logging preference, with the same throwing cases.
        /// </summary>
        private bool AddStackTracesToDisplayMessages
        {
            get
            {
                return (null != _context &&
                        _context.Preferences.ContainsKey("ExceptionManagerLogAddStackTraceToMessage") &&
                        bool.Parse((string)(_context.Preferences["ExceptionManagerLogAddStackTraceToMessage"])));
            }
        }

        /// <summary>
        /// Private constructor for singleton class. It sets up the default
        /// name of the log file.
        /// </summary>
        private ExceptionManager()
        {
            // The file name gets a timestamp when the instance is created, so each run writes a
            // separate file; see GenerateFileName.
            _fileName = GenerateFileName("FenleLioExceptionLog.xml");
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~ExceptionManager()
        {
            // The finalizer passes false, so a log that was not saved by an explicit Dispose is
            // never written.
            Dispose(false);
        }

        /// <summary>
        /// Saves the log, if logging is enabled, and releases the instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if( disposing && IsLoggingEnabled )
                {
                    Save();
                }
                // Marked as disposed whether or not a save happened, so a later Dispose does not
                // save again.
                _disposed = true;
            }
        }

        /// <summary>
        /// Gets the singleton for this class instance. If this is the first time this property is called,
        /// then it will create a new instance.
        /// </summary>
        public static ExceptionManager Singleton
        {
            get 
            {
                // Created lazily without a lock, so two threads that get here first can each
                // create an instance.
                if( null == _singleton )
                {
                    _singleton = new ExceptionManager();
                }
                return _singleton;
            }
        }

        /// <summary>
        /// Save the current state of the exception log file to disk. This is not normally
        /// necessary, because the exception log is saved when the app exits and
        /// each time an exception is added to the log.
        /// However, you can force an update to the log file to disk by calling
        /// this method at any time.
        /// </summary>
        public void Save()
        {
            try
            {
                // Nothing is written until Publish has created the XML log.
                if (IsLoggingEnabled && (null != _exceptionLog) && !string.IsNullOrEmpty(_fileName))
                {
                    _exceptionLog.Save(_fileName);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns null for a null exception; inner exceptions become nested child elements,
        /// outermost first.
        /// </summary>
        public static XmlElement CreateExceptionElement(XmlDocument doc, Exception exception)
        {
            XmlElement newException = null;

            // Create an element within the document root representing the exception
            //
            if (null != exception)
            {
                string exceptionMethod = "null";
                string stackTrace = "null";
                if (null != exception.TargetSite)
                {
                    // Ampersands are replaced with '-' only in the stack trace and target site;
                    // the message and source keep theirs.
                    exceptionMethod = exception.TargetSite.ToString().Replace('&', '-');
                }
                if (null != exception.StackTrace)
                {
                    stackTrace = exception.StackTrace.ToString().Replace('&', '-');
                }
                string exceptionData = string.Format(@"<Exception type=""{0}""><Message>{1}</Message><Source>{2}</Source><StackTrace>{3}</StackTrace><TargetSite>{4}</TargetSite></Exception>", exception.GetType().ToString(), exception.Message, exception.Source, stackTrace, exceptionMethod);
                
                newException = doc.CreateElement("FenleLioError");
                if (null != newException )
                {
                    newException.SetAttribute("dateTime", System.DateTime.Now.ToString());
                    // Assigning InnerText escapes the markup, so the exception details are stored
                    // as text, not as child elements; only inner exceptions become real child
                    // nodes.
                    newException.InnerText = exceptionData;
                }

                if (null != exception.InnerException)
                {
                    // Recursion follows the InnerException chain, one nested level per inner
                    // exception.
                    newException.AppendChild(CreateExceptionElement(doc, exception.InnerException));
                }
            }

            return newException;
        }

        /// <summary>
        /// Publishes information about an exceptions.
        /// </summary>
        /// <remarks>
        /// This is the core method for the ExceptionManager class. If a context is set, it
        /// shows the exception to the user through an error alert (and writes it out on a console).
        /// If logging is enabled, it also adds the exception to a log file, marked up in XML format.
        /// </remarks>
        /// <param name="exception">An exception object, as passed to a try catch block.</param>
        /// <returns>Returns true if the exception was logged; otherwise false.
        /// </returns>
        public bool Publish(Exception exception)
        {
            bool published = false;

            // Publish the exception to the UI...
            if (null != _context)
            {
                // Builds "outer message" followed by numbered, tab-indented inner messages, for
                // example "\r\n\t1. inner" for the first inner exception.
                string callStackInfo = exception.Message;
                Exception innerException = exception.InnerException;
                // The counter numbers inner exceptions from 1.
                int innerExCount = 1;
                for (; null != innerException; innerException = innerException.InnerException)
                {
                    callStackInfo += string.Format("\r\n\t{0}. {1}", innerExCount++, innerException.Message);
                }

                if (AddStackTracesToDisplayMessages)
                {
                    _context.DisplayErrorAlert(string.Format("Message: {0}\r\n\r\nStack Trace:\r\n{1}", callStackInfo, exception.StackTrace));
                    if (WindowsSystemType.Console == _context.WindowSystem)
                    {
                        _context.WriteLine(string.Format("\r\nMessage: {0}\r\n\r\nStack Trace:\r\n{1}", callStackInfo, exception.StackTrace));
                    }
                }
                else
                {
                    _context.DisplayErrorAlert(string.Format("Message: {0}", callStackInfo));
                    if (WindowsSystemType.Console == _context.WindowSystem)
                    {
                        _context.WriteLine(string.Format("\r\nMessage: {0}", callStackInfo));
                    }
                }
            }
            // We'll publish into the _exceptionLog DOM object, then flush the whole thing to disk.
            //
            if (IsLoggingEnabled)
            {
                // The XML log is created on the first publish while logging is on, so nothing
                // exists to save before then.
                if ((null == _exceptionLog) || (null == _rootLogElement))
                {
                    _exceptionLog = new XmlDocument();
                    _exceptionLog.LoadXml("<FenlelioExceptionManagerLog/>");
                    _rootLogElement = _exceptionLog.DocumentElement;
                }

                // create a new element node for the exception
                XmlElement exceptionNode = CreateExceptionElement(_exceptionLog, exception);
                // Throws if exception is null, since CreateExceptionElement then returns null; the
                // UI block above has already dereferenced it anyway.
                _rootLogElement.AppendChild(exceptionNode);

                published = null != exceptionNode;

                // Finally, save it to disk...
                Save();
            }

            return published;
        }

        public IContext Context
        {
            get { return _context; }
            set
            {
                _context = value;
                if( null != _context && _context.Preferences.ContainsKey("ExceptionManagerLog"))
                {
                    // A log name from preferences still gets the timestamp and the Temp folder
                    // added.
                    _fileName = GenerateFileName((string)_context.Preferences["ExceptionManagerLog"]);
                }
                else
                {
                    _fileName = GenerateFileName("FenleLioExceptionLog.xml");
                }
            }
        }

        /// <summary>
        /// Turns "Log.xml" into "&lt;LocalApplicationData&gt;\Temp\Log-(2024-01-31T12-00-00).xml";
        /// the colons of the sortable date pattern are replaced because they are not allowed in
        /// Windows file names.
        /// </summary>
        private string GenerateFileName(string fileName)
        {
            string path = string.Empty;
            string nameOnly = System.IO.Path.GetFileNameWithoutExtension(fileName);
            string nameExtension = System.IO.Path.GetExtension(fileName);
            string datestamp = System.DateTime.Now.ToString("s");
            datestamp = datestamp.Replace(":", "-");
            path = String.Format("Temp\\{0}-({1}){2}", nameOnly, datestamp, nameExtension);
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), path);
        }

        private XmlDocument _exceptionLog;
        private XmlElement _rootLogElement;
        private IContext _context;
        private string _fileName;
        private bool _disposed = false;
    }
}
