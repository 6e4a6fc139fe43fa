// Stand-in for the host's event callback type library (QBSDKEVENTLib): the interface that a
// plug-in's COM class implements and that the host calls with each event's XML.
namespace QBSDKEVENTLib
{
    public interface IQBEventCallback
    {
        void inform(string eventXml);
    }
}
