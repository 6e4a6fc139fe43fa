/*
 * Writes diagnostic entries to the trace output and appends them to numbered log files under the
 * common application data folder, in a subfolder named by AppName. Each public Add or AddQb
 * overload turns its input into a message string and passes it to LogEvent. LogEvent takes a lock
 * on the Log type, writes the message to Trace, asks GetLogFileName for the current file, and
 * appends a header line with the event ID and local time followed by the message. AppName should
 * be set before logging, because GetLogFileName builds the folder path from it. Failures inside
 * LogEvent and GetLogFileName are written to Trace instead of being thrown.
 */
using System;
using System.IO;
using QBFC8Lib;
using System.Diagnostics;

namespace TorraLix.ErrorLogger
{
    public sealed class Log
    {
        /// <summary>
        /// Backing field for AppName. GetLogFileName also reads it directly to build the folder
        /// path.
        /// </summary>
        private static string appName;

        /// <summary>
        /// The setter stores null as an empty string and trims other values. The getter trims again
        /// and returns "" if the field was never set.
        /// </summary>
        public static string AppName
        {
            get
            {
                if (Log.appName == null)
                    return "";
                else
                    return Log.appName.Trim();
            }
            set
            {
                if (value == null)
                    Log.appName = "";
                else
                    Log.appName = value.Trim();
            }
        }
       
        public static void Add(string eventId, string message)
        {
            LogEvent(eventId, message);
        }

        /// <summary>
        /// Logs nothing when the exception or its message is null. Otherwise the entry holds the
        /// message, a newline and the stack trace.
        /// </summary>
        public static void Add(string eventId, Exception ex)
        {
            if(ex != null && ex.Message!=null)
                LogEvent(eventId, String.Format("{0}\n{1}",ex.Message, ex.StackTrace));
        }

        /// <summary>
        /// Logs the subscription request as XML whenever it is non-null, whether or not anything
        /// failed. A null request is ignored.
        /// </summary>
        public static void AddQb(string eventId, ISubscriptionMsgSetRequest subReq)
        {
            if (subReq!=null)
                LogEvent(eventId, subReq.ToXMLString());
        }

        /// <summary>
        /// Same as the request overload, for a subscription response.
        /// </summary>
        public static void AddQb(string eventId, ISubscriptionMsgSetResponse subRes)
        {
            if (subRes != null)
                LogEvent(eventId, subRes.ToXMLString());
        }

        /// <summary>
        /// Logs only failures. When any response has a nonzero status code, the whole request XML
        /// is logged once, just before the first failing response. Then one entry is written per
        /// failing response with its request ID and status message. For example, statuses 0, 3, 0,
        /// 1 give the request once and two status entries. Nothing is logged if either message set
        /// or its list is null, and any exception goes to Trace.
        /// </summary>
        public static void AddQb(string eventId, IMsgSetRequest req, IMsgSetResponse res)
        {
            try
            {
                if (req != null && res != null && req.RequestList != null && res.ResponseList != null)
                {
                    bool logRequest = true;
                    for (int index = 0; index < res.ResponseList.Count; index++)
                    {
                        IResponse response = res.ResponseList.GetAt(index);
                        if ( response.StatusCode != 0)
                        {
                            if (logRequest)
                            {
                                Log.Add(eventId, req.ToXMLString());
                                logRequest = false;
                            }
                            LogEvent(eventId, string.Format("Request Id:\n\t{0}\nStatus Message:\n\t{1}", response.RequestID, response.StatusMessage));               
                        }
                    }                    
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(String.Format("{0}\n{1}", err.Message, err.StackTrace));
            }
        }

        private static void LogEvent(string eventId, string message)
        {
            // The lock serializes callers on the Log type, so file selection and appends from
            // different threads do not interleave.
            lock (typeof(Log))
            {
                try
                {
                    // A null message throws here, and a null eventId throws when the header is
                    // formatted. Both end up in the catch, so nothing is written to the file.
                    message = message.Trim();
                   
                    Trace.WriteLine(message);
                    string logFileName = GetLogFileName();
                    // GetLogFileName returns "" when it could not build or reach the log folder.
                    // In that case the entry goes only to Trace.
                    if (logFileName != "")
                    {
                        // The second argument opens the file in append mode, creating it if it
                        // does not exist.
                        using (StreamWriter streamWriter = new StreamWriter(logFileName, true))
                        {
                            streamWriter.WriteLine(String.Format("{0} - {1}\n", eventId.ToString(), DateTime.Now.ToString()));
                            streamWriter.WriteLine(string.Format("{0}\n\n", message));
                            streamWriter.Flush();
                            streamWriter.Close();
                        }
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLine(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                }
            }
        }

        private static string GetLogFileName()
        {
            try
            {
                string fileName = "";
                // The path is CommonApplicationData\appName\Log\, and a null appName leaves that
                // segment empty.
                string logPath = String.Format("{0}\\{1}\\Log\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Log.appName);
                
                if (!Directory.Exists(logPath))
                    Directory.CreateDirectory(logPath);

                DirectoryInfo directoryInfo = new DirectoryInfo(logPath);
                FileInfo[] fileInfos = directoryInfo.GetFiles("*.log");

                if (fileInfos.Length == 0)
                {
                    fileName = String.Format("{0}log0.log", logPath);
                }
                else
                {
                    int fileIndex = -1;
                    int lastFileNumber = -1;
                    for (int index = 0; index < fileInfos.Length; index++)
                    {
                        int fileNumber = -1;
                        try
                        {
                            // Derives the number from names like log7.log: upper-casing gives
                            // LOG7.LOG, and dropping .LOG and then LOG leaves 7. Names not of this
                            // form fail to parse, are traced and keep -1, so they are never
                            // selected.
                            fileNumber = int.Parse(fileInfos[index].Name.ToUpper().Replace(".LOG", "").Replace("LOG", ""));
                        }
                        catch (Exception err)
                        {
                            Trace.WriteLine(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                        }

                        // Keeps the file with the highest number, not the newest by date.
                        if (fileNumber > lastFileNumber)
                        {
                            fileIndex = index;
                            lastFileNumber = fileNumber;
                        }
                    }

                    switch (fileIndex)
                    {
                        // No *.log file had a numeric name, so numbering starts at log0.log.
                        case -1:
                            fileName = String.Format("{0}log0.log", logPath);
                            break;
                        default:
                            // Rolls over once the highest-numbered file exceeds 524536 bytes. With
                            // log2.log at 600000 bytes the next entry goes to log3.log; otherwise
                            // it is appended to log2.log.
                            if (fileInfos[fileIndex].Length > 524536L)
                            {
                                lastFileNumber = lastFileNumber + 1;
                                fileName = String.Format("{0}log{1}.log", logPath, lastFileNumber);
                            }
                            else
                            {
                                fileName = String.Format("{0}log{1}.log", logPath, lastFileNumber);
                            }
                            break;
                    }
                }
                return fileName;
            }
            catch (Exception err)
            {
                Trace.WriteLine(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                return "";
            }
        }
        
    }
}
