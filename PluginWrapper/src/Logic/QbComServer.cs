/*
 * COM-visible event callback that counts itself as live from construction until finalization;
 * inform passes each event's XML to a new QbEventHandler.
 */
using System;
using System.Runtime.InteropServices;
using TorraLix;

namespace PluginWrapper.Logic
{
    [ComVisible(true)]
    [ProgId("PluginWrapper.Logic.MapAndCallIntegration")]
    [Guid("5C0B3BCF-3022-453d-93F4-6E1C2E8F6809")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public sealed class QbComServer : StandardOleMarshalObject, QBSDKEVENTLib.IQBEventCallback
    {
        public QbComServer()
        {
            ClassFactory.IncrementNumberOfComServerObjects();
        }

        /// <summary>
        /// Runs only after the object has been collected, which ClassFactory's collector thread
        /// forces.
        /// </summary>
        ~QbComServer()
        {
            ClassFactory.DecrementNumberOfComServerObjects();
        }

        public void inform(string eventXml)
        {
            new PluginLibrary.QbEventHandler().Inform(eventXml);
        }
    }
}
