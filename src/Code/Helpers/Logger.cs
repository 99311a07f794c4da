/*
 * Appends timestamped info and error lines to a text log file. The file name is built from a path
 * constant and the time the single instance was created, so every entry from that instance goes to
 * the same file. GetInstance creates the instance on first use. Each write first makes sure the
 * configured folder and the file exist, then opens the file for append, writes one line and closes
 * it. Failures during the open and write are sent to the log4net logger instead of being thrown.
 */
using log4net;
using System;
using System.IO;
using DRANOVAN.Scanner.Elements.Code.Helpers;

namespace DRANOVAN.Scanner.Elements.Code.Helpers
{
    class Logger
    {
        private static readonly ILog log = LogHelper.GetLogger();
        private static Logger instance = null;

        internal DateTime CreationDate { get; set; }

        #region Constructors

        /// <summary>
        /// CreationDate is fixed here, and it determines the log file name for as long as this
        /// instance is used.
        /// </summary>
        public static Logger GetInstance()
        {
            if (instance == null)
            {
                instance = new Logger();
                instance.CreationDate = DateTime.Now;
            }

            return instance;
        }

        #endregion

        #region Private Methods

        private string LogFileName
        {
            get { return Constants.Paths.LogFilePath + " " + CreationDate.ToString(Constants.Format.LogDateTimeFormat) + ".log"; }
        }
        
        private string InfoPrefix
        {
            get { return String.Format("Info  {0}: ", GetFormattedDate()); }
        }

        private string ErrorPrefix
        {
            get { return String.Format("Error {0}: ", GetFormattedDate()); }
        }

        /// <summary>
        /// Runs before every write. A newly created file gets a "Log file created!" entry through
        /// LogInfo, which calls WriteToLog and so calls this method again. By then the file exists,
        /// so the recursion stops after one level.
        /// </summary>
        private void InitializeLogFile()
        {
            if (!Directory.Exists(Constants.Logger.LogFileFolder))
            {
                Directory.CreateDirectory(Constants.Logger.LogFileFolder);
            }

            if (!File.Exists(LogFileName))
            {
                // Close releases the handle that File.Create opened, so the StreamWriter that
                // follows can open the same file.
                File.Create(LogFileName).Close();
                LogInfo("Log file created!");
            }
        }

        #endregion

        #region Public Methods

        internal void LogInfo(string message)
        {
            var entryText = CreateEntryText(InfoPrefix, message);
            WriteToLog(entryText);
        }

        internal void LogError(string message)
        {
            var entryText = CreateEntryText(ErrorPrefix, message);
            WriteToLog(entryText);
        }

        internal void LogError(string message, string stackTrace)
        {
            var entryText = CreateEntryText(ErrorPrefix, CreateErrorMessageWithTrace(message, stackTrace));
            WriteToLog(entryText);
        } 

        #endregion

        #region Methods

        private string GetFormattedDate()
        {
            return DateTime.Now.ToString(Constants.Format.DefaultDateTimeFormat);
        }

        private void WriteToLog(string logEntry)
        {
            // This call runs outside the try block. A failure to create the folder or file
            // therefore reaches the caller; only the open and the write below are caught.
            InitializeLogFile();

            try
            {
                // The true argument opens the file in append mode, so earlier entries are kept.
                // The using block disposes the writer even if WriteLine throws.
                using (TextWriter writer = new StreamWriter(LogFileName, true))
                {
                    writer.WriteLine(logEntry);
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private string CreateEntryText(string prefix, string message)
        {
            return string.Format("{0} --- {1}", prefix, message);
        }

        private string CreateErrorMessageWithTrace(string message, string trace)
        {
            // Each marker becomes a line break. For example, message "Timeout" gives "Timeout ",
            // then a line " StackTrace: ", then the trace on its own line.
            return String.Format("{0} [br] StackTrace: [br]{1}", message, trace).Replace("[br]", Environment.NewLine);
        }

        #endregion
    }
}
