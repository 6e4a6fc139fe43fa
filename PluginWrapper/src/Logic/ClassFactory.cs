/*
 * Exposes a managed type to COM from a server process. A ClassFactory registers itself as the
 * class object for that type's GUID and creates a new instance on each request. Two static counts
 * are shared by all factories: live server objects and server locks. Program must call
 * RegisterClassObject and then ResumeClassObjects, which also starts a thread that forces a
 * garbage collection every second. When a decrement leaves both counts at zero,
 * OnAttempToRevokeClassObjects handlers may cancel. Otherwise every registration is revoked and a
 * quit message is posted to the thread that first used ClassFactory, ending its message loop.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ErrorLogger = TorraLix.ErrorLogger;
using PluginLibrary;

namespace PluginWrapper.Logic
{
    /// <summary>
    /// Handlers set Cancel on the argument to keep the server running when no objects or locks
    /// remain.
    /// </summary>
    internal delegate void AttempToRevokeClassObjects(CancelEventArgs e);

    /// <summary>
    /// Managed import of the COM class-factory interface; PreserveSig keeps each uint return as the
    /// raw HRESULT instead of turning it into an exception.
    /// </summary>
    [ComImport]
    [Guid("00000001-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    internal interface IClassFactory
    {
        [return: MarshalAs(UnmanagedType.U4)]
        [PreserveSig]
        uint CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

        [return: MarshalAs(UnmanagedType.U4)]
        [PreserveSig]
        uint LockServer(bool fLock);
    }

    internal sealed class ClassFactory : IClassFactory
    {
        /// <summary>
        /// Shared by all factories: every cookie returned by CoRegisterClassObject, revoked
        /// together in RevokeClassObjects.
        /// </summary>
        private static ArrayList lpdwRegisters = new ArrayList();
        private Type comServerType;
        private Guid rclsid;
        private uint lpdwRegister;
        private uint dwClsContext = 4;
        private uint flags = 1 + 4;
        private static Guid IID_IUnknown = new Guid("{00000000-0000-0000-C000-000000000046}");
        private static Guid IID_IDispatch = new Guid("{00020400-0000-0000-C000-000000000046}");
        public static AttempToRevokeClassObjects OnAttempToRevokeClassObjects;
        private static int numberOfComServerObjects = 0;
        private static int numberOfServerLockedComServerObjects = 0;
        /// <summary>
        /// Set in the type initializer, so it names the thread that first touches ClassFactory; in
        /// Program that is Main's thread, which runs the GetMessage loop that the posted quit
        /// message ends.
        /// </summary>
        private static uint mainThreadId = ClassFactory.GetCurrentThreadId();
        /// <summary>
        /// A foreground thread whose loop never returns, so RevokeClassObjects aborts it; it is
        /// started only by ResumeClassObjects.
        /// </summary>
        private static Thread garbageCollector = new Thread(new ThreadStart(ClassFactory.Collect));


        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();

        [DllImport("ole32.dll")]
        internal static extern int CoRegisterClassObject([In] ref Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] object pUnk, uint dwClsContext, uint flags, out uint lpdwRegister);

        [DllImport("ole32.dll")]
        internal static extern int CoResumeClassObjects();

        [DllImport("ole32.dll")]
        internal static extern int CoRevokeClassObject(uint dwRegister);

        [DllImport("user32.dll")]
        internal static extern bool PostThreadMessage(uint idThread, uint MSG, int wParam, int lParam);

        public ClassFactory(Type comServerType)
        {
            this.comServerType = comServerType;
            this.rclsid = Marshal.GenerateGuidForType(comServerType);
        }

        /// <summary>
        /// A non-null outer unknown throws an exception built from that HRESULT. A request for
        /// IUnknown, IDispatch or the class's own GUID creates a fresh instance and returns its
        /// IUnknown pointer, whichever of the three was asked for. Any other interface ID throws,
        /// so reaching the final return means success.
        /// </summary>
        public uint CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;

            if (pUnkOuter != IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0x80040110));
            }

            if (riid == IID_IUnknown || riid == IID_IDispatch || riid == Marshal.GenerateGuidForType(this.comServerType))
            {
                ppvObject = Marshal.GetIUnknownForObject(Activator.CreateInstance(this.comServerType));
            }
            else
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004002));
            }

            return 0;
        }

        /// <summary>
        /// A lock counts like a live object and keeps the server up; each unlock re-runs the
        /// shutdown check.
        /// </summary>
        public uint LockServer(bool fLock)
        {
            if (fLock)
            {
                ClassFactory.IncrementNumberOfServerLockedComServerObjects();
            }
            else
            {
                ClassFactory.DecrementNumberOfServerLockedComServerObjects();
            }

            return 0;
        }

        /// <summary>
        /// Registers this factory under the type's CLSID and records the cookie for later
        /// revocation; a nonzero HRESULT yields false, and an exception is logged and also yields
        /// false.
        /// </summary>
        public bool RegisterClassObject()
        {
            try
            {
                if (CoRegisterClassObject(ref this.rclsid, this, this.dwClsContext, this.flags, out this.lpdwRegister) != 0)
                {
                    return false;
                }

                if (lpdwRegisters == null)
                {
                    lpdwRegisters = new ArrayList();
                }

                lpdwRegisters.Add(this.lpdwRegister);

                return true;
            }
            catch (Exception exception)
            {
                ErrorLogger.Log.Add("#", exception);

                return false;
            }
        }

        /// <summary>
        /// The ThreadState check keeps a second call from starting the collector thread again,
        /// which would throw.
        /// </summary>
        public static bool ResumeClassObjects()
        {
            try
            {
                if (CoResumeClassObjects() != 0)
                {
                    return false;
                }

                if (garbageCollector.ThreadState == ThreadState.Unstarted)
                {
                    garbageCollector.Start();
                }

                return true;
            }
            catch (Exception exception)
            {
                ErrorLogger.Log.Add("#", exception);

                return false;
            }
        }

        /// <summary>
        /// Each cookie is revoked in its own try, so one failure is logged without stopping the
        /// rest; then the collector thread is aborted.
        /// </summary>
        public static void RevokeClassObjects()
        {
            if (lpdwRegisters != null)
            {
                foreach (uint lpdwRegister in lpdwRegisters)
                {
                    try
                    {
                        CoRevokeClassObject(lpdwRegister);
                    }
                    catch (Exception exception)
                    {
                        ErrorLogger.Log.Add("#", exception);
                    }
                }
            }

            try
            {
                garbageCollector.Abort();
            }
            catch (Exception exception)
            {
                ErrorLogger.Log.Add("#", exception);
            }
        }

        public static void IncrementNumberOfComServerObjects()
        {
            Interlocked.Increment(ref numberOfComServerObjects);
        }

        /// <summary>
        /// The decrement comes first so that the check sees the count without this object.
        /// </summary>
        public static void DecrementNumberOfComServerObjects()
        {
            Interlocked.Decrement(ref numberOfComServerObjects);
            AttemptToRevokeClassObjects();
        }

        public static void IncrementNumberOfServerLockedComServerObjects()
        {
            Interlocked.Increment(ref numberOfServerLockedComServerObjects);
        }

        public static void DecrementNumberOfServerLockedComServerObjects()
        {
            Interlocked.Decrement(ref numberOfServerLockedComServerObjects);
            AttemptToRevokeClassObjects();
        }

        /// <summary>
        /// QbComServer instances are counted down only in their finalizer. Forcing a collection
        /// every second lets released instances become eligible for finalization, so the count can
        /// reach zero.
        /// </summary>
        private static void Collect()
        {
            while (true)
            {
                GC.Collect();
                Thread.Sleep(1000);
            }
        }
        
        /// <summary>
        /// Locks on the type because decrements can arrive at the same time from the finalizer
        /// thread and from COM calls. Example: one live object and no locks; its finalizer drops
        /// the object count to 0, so handlers are asked, and without a cancel the registrations are
        /// revoked and Main's loop is told to quit.
        /// </summary>
        private static void AttemptToRevokeClassObjects()
        {
            lock (typeof(ClassFactory))
            {
                try
                {
                    if (numberOfComServerObjects == 0 && numberOfServerLockedComServerObjects == 0)
                    {
                        CancelEventArgs e = new CancelEventArgs();
                        if (OnAttempToRevokeClassObjects != null)
                        {
                            OnAttempToRevokeClassObjects(e);
                        }

                        if (e.Cancel == false)
                        {
                            RevokeClassObjects();
                            try
                            {
                                // post WM_QUIT to the message loop thread so that it ends.
                                PostThreadMessage(mainThreadId, 0x12, 0, 0);
                            }
                            catch (Exception exception)
                            {
                                ErrorLogger.Log.Add("#", exception);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    ErrorLogger.Log.Add("#", exception);
                }
            }
        }
    }
}
