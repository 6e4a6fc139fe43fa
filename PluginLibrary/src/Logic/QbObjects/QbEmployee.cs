using QBFC8Lib;

namespace PluginLibrary.Logic.QbObjects
{
    /// <summary>
    /// QuickBooks employees, kept by ListID.
    /// </summary>
    public sealed class QbEmployee : QbLists<IEmployeeRet, IEmployeeRetList, IEmployeeQuery>
    {
    }
}
