using QBFC8Lib;

namespace PluginLibrary.Logic.QbObjects
{
    /// <summary>
    /// QuickBooks vendors, kept by ListID.
    /// </summary>
    public sealed class QbVendor : QbLists<IVendorRet, IVendorRetList, IVendorQuery>
    {
    }
}
