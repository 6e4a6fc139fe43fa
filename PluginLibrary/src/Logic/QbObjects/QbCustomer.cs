using QBFC8Lib;

namespace PluginLibrary.Logic.QbObjects
{
    /// <summary>
    /// QuickBooks customers, kept by ListID.
    /// </summary>
    public sealed class QbCustomer : QbLists<ICustomerRet, ICustomerRetList, ICustomerQuery>
    {
    }
}
