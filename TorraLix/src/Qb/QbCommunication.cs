using System;
using System.Windows.Forms;
using System.IO;
using QBFC8Lib;
using TorraLix.ErrorLogger;

namespace TorraLix.Qb
{
    /// <summary>
    /// Provides methods that allow communication with a QuickBooks system.
    /// </summary>
    public sealed class QbCommunication
    {
        /// <summary>
        /// Reference count shared by both Initialize methods and both Release methods. The manager
        /// is created only while it is 0 and closed only by the release that finds it at 1.
        /// </summary>
        private static int numberOfInstances = 0; 

        /// <summary>
        /// Shared default version (US, 4, 0) used by every request built without an explicit
        /// version. Changing Country or the version properties affects all requests created
        /// afterwards.
        /// </summary>
        private static QbQueryVersion queryVersion = new QbQueryVersion();

        // QuickBooks session manager.
        private static QBSessionManagerClass qbSessionManager = null;

        /// <summary>
        /// Gets the number of instances.
        /// </summary>
        public static int NumberOfInstances { get { return QbCommunication.numberOfInstances; } }

        //
        // QbQueryVersion properties
        //

        /// <summary>
        /// Gets or sets the country used by the qbXML version from the QuickBooks system.\n
        /// Valid inputs: US.
        /// </summary>
        public static string Country { get { return queryVersion.Country; } set { queryVersion.Country = value; } }

        /// <summary>
        /// Gets or sets the qbXML major version.
        /// </summary>
        public static short QbXmlMajorVersion 
        { 
            get { return queryVersion.QbXmlMajorVersion; } 
            set { queryVersion.QbXmlMajorVersion = value; }
        }

        /// <summary>
        /// Gets or sets the qbXML minor version.
        /// </summary>
        public static short QbXmlMinorVersion
        {
            get { return queryVersion.QbXmlMinorVersion; }
            set { queryVersion.QbXmlMinorVersion = value; }
        }

        /// <summary>
        /// Gets the QuickBooks session manager.
        /// </summary>
        public static QBSessionManagerClass QbSessionManager { get { return QbCommunication.qbSessionManager; } }

        /// <summary>
        /// Initializes the QuickBooks session manager. 
        /// </summary>
        /// <param name="appName">Application name.</param>
        /// <param name="qbFile">QuickBooks file. If qbFile is or empty, it must be exists. Otherwise, a windows
        /// dialog window will be shown to get QuickBooks file if the application can not find it.</param>
        public static bool InitializeQbSessionManager(string appName, string qbFile)
        {
            // Locking on the type keeps the count and the manager consistent when several threads
            // initialize or release at once.
            lock (typeof(QbCommunication))
            {
                try
                {
                    // Only the first caller opens a connection. Later callers only increment the
                    // count and reuse the existing manager, so their appName and qbFile are not
                    // used.
                    if (QbCommunication.numberOfInstances == 0)
                    {
                        //
                        // ValidateQbFile
                        //
                        if (qbFile == null)
                        {
                            // Null is treated like an empty name: the existence check is skipped
                            // and the empty name is passed to BeginSession.
                            qbFile = "";
                        }
                        else
                        {
                            qbFile = qbFile.Trim();
                        }

                        if (qbFile != "")
                        {
                            // A missing file raises ApplicationException. The outer handler
                            // catches it and shows this message as is, instead of the generic
                            // text.
                            if (File.Exists(qbFile) == false)
                            {
                                throw new ApplicationException(string.Format("Unable to initialize the QuickBooks session manager.\n\nFile {0} not found.", qbFile));
                            }
                        }

                        // Loops until both the connection and the session open, or until the user
                        // picks Cancel. Each attempt creates a fresh manager.
                        while (true)
                        {
                            try
                            {
                                qbSessionManager = new QBSessionManagerClass();
                                qbSessionManager.OpenConnection("", appName);
                                qbSessionManager.BeginSession(qbFile, ENOpenMode.omDontCare);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Log.Add("#", ex);

                                // A connection opened before BeginSession failed is closed here,
                                // before a retry replaces the manager or Cancel leaves it.
                                try
                                {
                                    // CloseConnection may itself throw, depending on how far the
                                    // attempt got. That failure is logged and swallowed so the
                                    // retry prompt is still shown.
                                    qbSessionManager.CloseConnection();
                                }
                                catch (Exception closeEx)
                                {
                                    Log.Add("#", closeEx);
                                }

                                if (MessageBox.Show("Unable to initialize the QuickBooks session manager.\n\nTry again?", appName,
                                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) == DialogResult.Cancel)
                                {
                                    // Cancel returns before the increment, so the count stays 0
                                    // and a later call starts over.
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    Log.Add("#", ex);

                    MessageBox.Show(ex.Message, appName, 
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                catch (Exception ex)
                {
                    Log.Add("#", ex);

                    MessageBox.Show("Unable to initialize the QuickBooks session manager.", appName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                // Reached both after a successful open and when a manager already existed.
                QbCommunication.numberOfInstances++;
                
                return true;
            }
        }

        /// <summary>
        /// Releases the QuickBooks session.
        /// </summary>
        public static void ReleaseQbSessionManager()
        {
            lock (typeof(QbCommunication))
            {
                // Only the last release ends the session and closes the connection. Errors there
                // are logged, and the count is still decremented below.
                if (QbCommunication.numberOfInstances == 1)
                {
                    try
                    {
                        qbSessionManager.EndSession();
                        qbSessionManager.CloseConnection();
                    }
                    catch (Exception ex)
                    {
                        Log.Add("#", ex);
                    }
                }

                // Keeps the count from going below zero when Release is called more often than
                // Initialize.
                if (QbCommunication.numberOfInstances >= 1)
                {
                    QbCommunication.numberOfInstances--;
                }
            }
        }

        /// <summary>
        /// Initializes the QuickBooks session manager.
        /// </summary>
        /// <param name="appName">Application name.</param>
        public static bool InitializeSubscriptionQbSessionManager(string appName)
        {
            lock (typeof(QbCommunication))
            {
                try
                {
                    // Opens a connection only, with no BeginSession. If the count is already
                    // non-zero from either kind of initialize, nothing is opened and the shared
                    // manager is reused.
                    if (QbCommunication.numberOfInstances == 0)
                    {
                        while (true)
                        {
                            try
                            {
                                qbSessionManager = new QBSessionManagerClass();
                                qbSessionManager.OpenConnection("", appName);
                                break;
                            }
                            catch (Exception ex)
                            {
                                Log.Add("#", ex);

                                if (MessageBox.Show("Unable to initialize the QuickBooks session manager.\n\nTry again?", appName,
                                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand) == DialogResult.Cancel)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Add("#", ex);

                    MessageBox.Show("Unable to initialize the QuickBooks session manager.", appName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                QbCommunication.numberOfInstances++;
                
                return true;
            }
        }

        /// <summary>
        /// Releases the QuickBooks subscription session.
        /// </summary>
        public static void ReleaseSubscriptionQbSessionManager()
        {
            lock (typeof(QbCommunication))
            {
                // Closes the connection without EndSession, since this path never begins a
                // session.
                if (QbCommunication.numberOfInstances == 1)
                {
                    try
                    {
                        qbSessionManager.CloseConnection();
                    }
                    catch (Exception ex)
                    {
                        Log.Add("#", ex);
                    }
                }

                if (QbCommunication.numberOfInstances >= 1)
                {
                    QbCommunication.numberOfInstances--;
                }
            }
        }

        /// <summary>
        /// Creates a new msgSetRequest.
        /// </summary>
        public static IMsgSetRequest CreateMsgSetRequest()
        {
            // Every request set continues on error, so one failing request does not stop the later
            // ones. Callers must check each response's own status.
            IMsgSetRequest reqSet = qbSessionManager.CreateMsgSetRequest(queryVersion.Country, QbCommunication.QbXmlMajorVersion, QbCommunication.QbXmlMinorVersion);
            reqSet.Attributes.OnError = ENRqOnError.roeContinue;
            return reqSet;
        }

        /// <summary>
        /// Creates a new msgSetRequest.
        /// </summary>
        /// <param name="newQueryVersion">New query version. E.g. US, 4, 0</param>
        public static IMsgSetRequest CreateMsgSetRequest(QbQueryVersion newQueryVersion)
        {
            IMsgSetRequest reqSet = qbSessionManager.CreateMsgSetRequest(
                newQueryVersion.Country, newQueryVersion.QbXmlMajorVersion, newQueryVersion.QbXmlMinorVersion);
            reqSet.Attributes.OnError = ENRqOnError.roeContinue;
            return reqSet;
        }

        /// <summary>
        /// Sends the messages to QuickBooks system for processing and returns a message
        /// set response to the qbSessionManager.
        /// </summary>
        public static IMsgSetResponse DoRequests(IMsgSetRequest req)
        {
            string error;

            // Verify reports problems through error instead of throwing. A non-null error becomes
            // QbInvalidQuery, and nothing is sent.
            req.Verify(out error);
            if (error != null)
            {
                throw new QbInvalidQuery(error);
            }

            return qbSessionManager.DoRequests(req);
        }

        /// <summary>
        /// Creates a subscription message set request.
        /// </summary>
        public static ISubscriptionMsgSetRequest CreateSubscriptionMsgSetRequest()
        {
            return qbSessionManager.CreateSubscriptionMsgSetRequest(QbCommunication.QbXmlMajorVersion, QbCommunication.QbXmlMinorVersion);
        }

        /// <summary>
        /// Creates a subscription message set request.
        /// </summary>
        /// <param name="newQueryVersion">New query version. E.g. US, 4, 0</param>
        public static ISubscriptionMsgSetRequest CreateSubscriptionMsgSetRequest(QbQueryVersion newQueryVersion)
        {
            // Country from newQueryVersion is not used here; subscription requests take only the
            // version numbers.
            return qbSessionManager.CreateSubscriptionMsgSetRequest(newQueryVersion.QbXmlMajorVersion, newQueryVersion.QbXmlMinorVersion);
        }

        /// <summary>
        /// Sends the messages to QuickBooks system for processing and returns a message
        /// set response to the qbSessionManager.
        /// </summary>
        public static ISubscriptionMsgSetResponse DoSubscriptionRequests(ISubscriptionMsgSetRequest subReq)
        {
            string error;

            subReq.Verify(out error);
            if (error != null)
            {
                throw new QbInvalidQuery(error);
            }

            return qbSessionManager.DoSubscriptionRequests(subReq);
        }

        /// <summary>
        /// Parses a QuickBooks event XML.
        /// </summary>
        public static void ParseEventXml(string eventXml, out ENOREvent eventType, out object eventDetails)
        {
            // -1 is not one of the checked event values. It marks that no event was recognized, in
            // which case eventDetails stays null.
            eventType = (ENOREvent)(-1);
            eventDetails = null;

            // Always parsed with the shared default version, not with any version passed to the
            // Create overloads.
            IEventsMsgSet msg = QbCommunication.QbSessionManager.ToEventsMsgSet(eventXml, QbCommunication.QbXmlMajorVersion, QbCommunication.QbXmlMinorVersion);

            // Checked in this order; the first non-null event kind wins and the others are
            // ignored.
            if (msg.OREvent.UIEvent != null)
            {
                eventType = ENOREvent.oreUIEvent;
                eventDetails = msg.OREvent.UIEvent;
            }
            else if (msg.OREvent.UIExtensionEvent != null)
            {
                eventType = ENOREvent.oreUIExtensionEvent;
                eventDetails = msg.OREvent.UIExtensionEvent;
            }
            else if (msg.OREvent.DataEventList != null)
            {
                eventType = ENOREvent.oreDataEventList;
                eventDetails = msg.OREvent.DataEventList;
            }
        }
    }

}
