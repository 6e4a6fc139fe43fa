// Part of the stand-in for the host's SDK (QBFC8Lib): the session manager. A connection reaches
// the host when the company file named by the environment variable QB_COMPANY_FILE exists, as if
// the host ran with that company open; a session works on the file it is given, or on that one.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace QBFC8Lib
{
    public class QBSessionManagerClass
    {
        private string connectedFile;
        private string sessionFile;

        public void OpenConnection(string appID, string appName)
        {
            string companyFile = Environment.GetEnvironmentVariable("QB_COMPANY_FILE");
            if (string.IsNullOrEmpty(companyFile) || !File.Exists(companyFile))
            {
                throw new COMException("Could not start QuickBooks: no company file is open.");
            }
            this.connectedFile = companyFile;
        }

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            if (this.connectedFile == null)
            {
                throw new COMException("A session needs an open connection.");
            }
            if (!string.IsNullOrEmpty(qbFile) && !File.Exists(qbFile))
            {
                throw new COMException(string.Format("Could not open the company file {0}.", qbFile));
            }
            this.sessionFile = string.IsNullOrEmpty(qbFile) ? this.connectedFile : qbFile;
        }

        public void EndSession()
        {
            this.sessionFile = null;
        }

        public void CloseConnection()
        {
            this.connectedFile = null;
            this.sessionFile = null;
        }

        public IMsgSetRequest CreateMsgSetRequest(string country, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            return QbNode.Build<IMsgSetRequest>(new XElement("MsgSetRequest",
                new XAttribute("country", country), new XAttribute("version", string.Format("{0}.{1}", qbXMLMajorVersion, qbXMLMinorVersion))));
        }

        public ISubscriptionMsgSetRequest CreateSubscriptionMsgSetRequest(short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            return QbNode.Build<ISubscriptionMsgSetRequest>(new XElement("SubscriptionMsgSetRequest",
                new XAttribute("version", string.Format("{0}.{1}", qbXMLMajorVersion, qbXMLMinorVersion))));
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            if (this.sessionFile == null)
            {
                throw new COMException("The request needs a session.");
            }
            return QbNode.Read<IMsgSetResponse>(CompanyFile.Process(QbNode.ElementOf(request), this.sessionFile, "MsgSetResponse"));
        }

        public ISubscriptionMsgSetResponse DoSubscriptionRequests(ISubscriptionMsgSetRequest request)
        {
            if (this.connectedFile == null)
            {
                throw new COMException("The subscription request needs a connection.");
            }
            return QbNode.Read<ISubscriptionMsgSetResponse>(CompanyFile.Process(QbNode.ElementOf(request), this.connectedFile, "SubscriptionMsgSetResponse"));
        }

        /// <summary>
        /// Reads an event's XML, an EventsMsgSet element whose OREvent holds a UIEvent, a
        /// UIExtensionEvent or a DataEventList.
        /// </summary>
        public IEventsMsgSet ToEventsMsgSet(string qbXMLEventsResponse, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            return QbNode.Read<IEventsMsgSet>(XElement.Parse(qbXMLEventsResponse));
        }
    }
}
