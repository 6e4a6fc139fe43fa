// Stand-in for the host accounting program's SDK type library (QBFC8Lib): the types and members
// that the project calls, and no more. Every object behind these interfaces is a QbNode over one
// XML element, so a request, a response, an event and the company file share one shape: each
// member is a child element of the same name.
using System;

namespace QBFC8Lib
{
    /// <summary>
    /// QBFC's ENOpenMode also has omSingleUser and omMultiUser; this stub declares only omDontCare.
    /// </summary>
    public enum ENOpenMode { omDontCare }
    /// <summary>
    /// QBFC's ENRqOnError also has roeStop and roeRollback; only roeContinue exists here.
    /// </summary>
    public enum ENRqOnError { roeContinue }
    /// <summary>
    /// QBFC's ENActiveStatus also has asInactiveOnly, which this stub leaves out.
    /// </summary>
    public enum ENActiveStatus { asActiveOnly, asAll }
    /// <summary>
    /// QBFC's ENMatchCriterion also has mcStartsWith and mcEndsWith; only mcContains exists here.
    /// </summary>
    public enum ENMatchCriterion { mcContains }
    public enum ENDeliveryPolicy { dpDeliverAlways }
    public enum ENCompanyFileEventOperation { cfeoOpen, cfeoClose }
    public enum ENSubscriptionType { stUI, stUIExtension, stData }
    /// <summary>
    /// QBFC's ENListEventType covers many more lists, such as accounts and classes; this stub knows
    /// only customers, vendors and employees.
    /// </summary>
    public enum ENListEventType { letCustomer, letVendor, letEmployee }
    public enum ENListEventOperation { leoAdd, leoModify, leoDelete, leoMerge }
    public enum ENTxnEventType { tetInvoice }
    public enum ENTxnEventOperation { teoAdd, teoModify, teoDelete }
    /// <summary>
    /// QBFC's ENTxnDelType lists many transaction types; this stub knows only invoices.
    /// </summary>
    public enum ENTxnDelType { tdtInvoice }
    public enum ENListType { ltCustomer, ltVendor, ltEmployee }
    /// <summary>
    /// QBFC's ENTxnType also covers many transaction types besides invoices.
    /// </summary>
    public enum ENTxnType { ttInvoice }
    public enum ENOREvent { oreUIEvent, oreUIExtensionEvent, oreDataEventList }
    /// <summary>
    /// QBFC's ENDataExtType also has amount, date-time, integer, percent, price, quantity and
    /// 255-character string types; only the 1024-character string exists here.
    /// </summary>
    public enum ENDataExtType { detSTR1024TYPE }
    /// <summary>
    /// QBFC's ENAssignToObject can also assign a private field to accounts, customers, vendors and
    /// other objects; only the company exists here.
    /// </summary>
    public enum ENAssignToObject { atoCompany }
    public enum ENOtherDataExtType { odetCompany }
    /// <summary>
    /// QBFC's ENAddToMenu offers other host menus too; only the Company menu exists here.
    /// </summary>
    public enum ENAddToMenu { atmCompany }

    public interface IQBValue<T>
    {
        void SetValue(T value);
        T GetValue();
    }

    public interface IQBIDType : IQBValue<string>
    {
    }

    public interface IQBList<T>
    {
        void Add(T value);
    }

    //
    // Message sets
    //

    public interface IMsgSetRequest
    {
        IAttributes Attributes { get; }
        IRequestList RequestList { get; }
        void Verify(out string errorMsg);
        string ToXMLString();
        void ClearRequests();
        ICompanyQuery AppendCompanyQueryRq();
        IDataExtDefQuery AppendDataExtDefQueryRq();
        IDataExtDefAdd AppendDataExtDefAddRq();
        IDataExtAdd AppendDataExtAddRq();
        IDataExtMod AppendDataExtModRq();
        ICustomerQuery AppendCustomerQueryRq();
        IVendorQuery AppendVendorQueryRq();
        IEmployeeQuery AppendEmployeeQueryRq();
        IInvoiceAdd AppendInvoiceAddRq();
        IInvoiceMod AppendInvoiceModRq();
        IInvoiceQuery AppendInvoiceQueryRq();
        ITxnDel AppendTxnDelRq();
    }

    public interface ISubscriptionMsgSetRequest
    {
        void Verify(out string errorMsg);
        string ToXMLString();
        void ClearRequests();
        IUIEventSubscriptionAdd AppendUIEventSubscriptionAddRq();
        IUIEventSubscriptionQuery AppendUIEventSubscriptionQueryRq();
        IUIExtensionSubscriptionAdd AppendUIExtensionSubscriptionAddRq();
        IUIExtensionSubscriptionQuery AppendUIExtensionSubscriptionQueryRq();
        IDataEventSubscriptionAdd AppendDataEventSubscriptionAddRq();
        IDataEventSubscriptionQuery AppendDataEventSubscriptionQueryRq();
        ISubscriptionDel AppendSubscriptionDelRq();
    }

    public interface IAttributes
    {
        ENRqOnError OnError { get; set; }
    }

    public interface IRequestList
    {
        int Count { get; }
    }

    public interface IMsgSetResponse
    {
        IResponseList ResponseList { get; }
        string ToXMLString();
    }

    public interface ISubscriptionMsgSetResponse
    {
        IResponseList ResponseList { get; }
        string ToXMLString();
    }

    public interface IResponseList
    {
        int Count { get; }
        IResponse GetAt(int index);
    }

    public interface IResponse
    {
        string RequestID { get; }
        int StatusCode { get; }
        string StatusMessage { get; }
        object Detail { get; }
    }

    //
    // Subscriptions
    //

    public interface ISubscriberID
    {
        IQBValue<string> SubscriberID { get; }
    }

    public interface ICOMCallbackInfo
    {
        IQBValue<string> AppName { get; }
        IORProgCLSID ORProgCLSID { get; }
    }

    public interface IORProgCLSID
    {
        IQBValue<string> ProgID { get; }
    }

    public interface IUIEventSubscriptionAdd : ISubscriberID
    {
        ICOMCallbackInfo COMCallbackInfo { get; }
        IQBValue<ENDeliveryPolicy> DeliveryPolicy { get; }
        ICompanyFileEventSubscription CompanyFileEventSubscription { get; }
    }

    public interface ICompanyFileEventSubscription
    {
        IQBList<ENCompanyFileEventOperation> CompanyFileEventOperationList { get; }
    }

    public interface IUIExtensionSubscriptionAdd : ISubscriberID
    {
        ICOMCallbackInfo COMCallbackInfo { get; }
        IMenuExtensionSubscription MenuExtensionSubscription { get; }
    }

    public interface IMenuExtensionSubscription
    {
        IQBValue<ENAddToMenu> AddToMenu { get; }
        IORMenuSubmenu ORMenuSubmenu { get; }
    }

    public interface IORMenuSubmenu
    {
        ISubmenu Submenu { get; }
    }

    public interface ISubmenu
    {
        IMenuItemList MenuItemList { get; }
    }

    public interface IMenuItemList
    {
        IMenuItem Append();
    }

    public interface IMenuItem
    {
        IQBValue<string> MenuText { get; }
        IQBValue<string> EventTag { get; }
    }

    public interface IDataEventSubscriptionAdd : ISubscriberID
    {
        ICOMCallbackInfo COMCallbackInfo { get; }
        IQBValue<ENDeliveryPolicy> DeliveryPolicy { get; }
        IQBValue<bool> DeliverOwnEvents { get; }
        IListEventSubscriptionList ListEventSubscriptionList { get; }
        ITxnEventSubscriptionList TxnEventSubscriptionList { get; }
    }

    public interface IListEventSubscriptionList
    {
        IListEventSubscription Append();
    }

    public interface IListEventSubscription
    {
        IQBList<ENListEventType> ListEventTypeList { get; }
        IQBList<ENListEventOperation> ListEventOperationList { get; }
    }

    public interface ITxnEventSubscriptionList
    {
        ITxnEventSubscription Append();
    }

    public interface ITxnEventSubscription
    {
        IQBList<ENTxnEventType> TxnEventTypeList { get; }
        IQBList<ENTxnEventOperation> TxnEventOperationList { get; }
    }

    public interface IUIEventSubscriptionQuery : ISubscriberID
    {
    }

    public interface IUIExtensionSubscriptionQuery : ISubscriberID
    {
    }

    public interface IDataEventSubscriptionQuery : ISubscriberID
    {
    }

    public interface ISubscriptionDel : ISubscriberID
    {
        IQBValue<ENSubscriptionType> SubscriptionType { get; }
    }

    //
    // Events
    //

    public interface IEventsMsgSet
    {
        IOREvent OREvent { get; }
    }

    public interface IOREvent
    {
        IUIEvent UIEvent { get; }
        IUIExtensionEvent UIExtensionEvent { get; }
        IDataEventList DataEventList { get; }
    }

    public interface IUIEvent
    {
        IQBValue<ENCompanyFileEventOperation> CompanyFileEventOperation { get; }
    }

    public interface IUIExtensionEvent
    {
        IQBValue<string> EventTag { get; }
        ICurrentWindow CurrentWindow { get; }
    }

    public interface ICurrentWindow
    {
        IORCurrentWindow ORCurrentWindow { get; }
    }

    public interface IORCurrentWindow
    {
        IListTypeID ListTypeID { get; }
        ITxnTypeID TxnTypeID { get; }
    }

    public interface IListTypeID
    {
        IQBValue<ENListType> ListType { get; }
    }

    public interface ITxnTypeID
    {
        IQBValue<ENTxnType> TxnType { get; }
    }

    public interface IDataEventList
    {
        int Count { get; }
    }

    //
    // Company and private fields
    //

    public interface ICompanyQuery
    {
        IQBList<string> OwnerIDList { get; }
    }

    public interface ICompanyRet
    {
        IDataExtRetList DataExtRetList { get; }
    }

    public interface IDataExtRetList
    {
        int Count { get; }
        IDataExtRet GetAt(int index);
    }

    public interface IDataExtRet
    {
        IQBValue<string> DataExtName { get; }
        IQBValue<string> DataExtValue { get; }
    }

    public interface IDataExtDefQuery
    {
        IORDataExtDefQuery ORDataExtDefQuery { get; }
    }

    public interface IORDataExtDefQuery
    {
        IQBList<string> OwnerIDList { get; }
    }

    public interface IDataExtField
    {
        IQBValue<string> OwnerID { get; }
        IQBValue<string> DataExtName { get; }
    }

    public interface IDataExtDefAdd : IDataExtField
    {
        IQBValue<ENDataExtType> DataExtType { get; }
        IQBList<ENAssignToObject> AssignToObjectList { get; }
    }

    public interface IDataExtAdd : IDataExtField
    {
        IORListTxn ORListTxnWithMacro { get; }
        IQBValue<string> DataExtValue { get; }
    }

    public interface IDataExtMod : IDataExtField
    {
        IORListTxn ORListTxn { get; }
        IQBValue<string> DataExtValue { get; }
    }

    public interface IORListTxn
    {
        IQBValue<ENOtherDataExtType> OtherDataExtType { get; }
    }

    //
    // Customers, vendors and employees
    //

    public interface IListFilter
    {
        IQBValue<ENActiveStatus> ActiveStatus { get; }
        IORNameFilter ORNameFilter { get; }
    }

    public interface IORNameFilter
    {
        INameFilter NameFilter { get; }
    }

    public interface INameFilter
    {
        IQBValue<ENMatchCriterion> MatchCriterion { get; }
        IQBValue<string> Name { get; }
    }

    public interface ICustomerQuery
    {
        IORCustomerListQuery ORCustomerListQuery { get; }
    }

    public interface IORCustomerListQuery
    {
        IListFilter CustomerListFilter { get; }
    }

    public interface IVendorQuery
    {
        IORVendorListQuery ORVendorListQuery { get; }
    }

    public interface IORVendorListQuery
    {
        IListFilter VendorListFilter { get; }
    }

    public interface IEmployeeQuery
    {
        IORListQuery ORListQuery { get; }
    }

    public interface IORListQuery
    {
        IListFilter ListFilter { get; }
    }

    public interface IAddress
    {
        IQBValue<string> Addr1 { get; }
        IQBValue<string> Addr2 { get; }
        IQBValue<string> City { get; }
        IQBValue<string> State { get; }
        IQBValue<string> PostalCode { get; }
    }

    // The ret and ret-list types declare their members themselves, because the project finds
    // them by reflection on the type alone.
    public interface ICustomerRet
    {
        IQBIDType ListID { get; }
        IQBValue<string> Name { get; }
        IQBValue<bool> IsActive { get; }
        IQBValue<int> Sublevel { get; }
        IQBValue<string> Phone { get; }
        IQBValue<string> Email { get; }
        IAddress BillAddress { get; }
        IQBValue<double> Balance { get; }
        IQBValue<double> TotalBalance { get; }
    }

    public interface ICustomerRetList
    {
        int Count { get; }
        ICustomerRet GetAt(int index);
    }

    public interface IVendorRet
    {
        IQBIDType ListID { get; }
        IQBValue<string> Name { get; }
        IQBValue<bool> IsActive { get; }
        IQBValue<string> Phone { get; }
        IQBValue<string> Email { get; }
        IAddress VendorAddress { get; }
        IQBValue<double> Balance { get; }
    }

    public interface IVendorRetList
    {
        int Count { get; }
        IVendorRet GetAt(int index);
    }

    public interface IEmployeeRet
    {
        IQBIDType ListID { get; }
        IQBValue<string> Name { get; }
        IQBValue<bool> IsActive { get; }
        IQBValue<string> Phone { get; }
        IQBValue<string> Email { get; }
        IAddress EmployeeAddress { get; }
        IQBValue<DateTime> ReleasedDate { get; }
    }

    public interface IEmployeeRetList
    {
        int Count { get; }
        IEmployeeRet GetAt(int index);
    }

    //
    // Transactions: invoices
    //

    public interface IInvoiceAdd
    {
        IQBValue<string> RefNumber { get; }
        IQBValue<string> Memo { get; }
    }

    public interface IInvoiceMod
    {
        IQBIDType TxnID { get; }
        IQBValue<string> RefNumber { get; }
        IQBValue<string> Memo { get; }
    }

    /// <summary>
    /// This stub's invoice query has no members, while QBFC's offers filters such as TxnID,
    /// RefNumber and dates.
    /// </summary>
    public interface IInvoiceQuery
    {
    }

    public interface IInvoiceRet
    {
        IQBIDType TxnID { get; }
        IQBValue<string> RefNumber { get; }
        IQBValue<string> Memo { get; }
    }

    public interface IInvoiceRetList
    {
        int Count { get; }
        IInvoiceRet GetAt(int index);
    }

    public interface ITxnDel
    {
        IQBValue<ENTxnDelType> TxnDelType { get; }
        IQBIDType TxnID { get; }
    }
}
