using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Reflection;
using QBFC8Lib;
using TorraLix.Ui;
using TorraLix.ErrorLogger;

namespace TorraLix.Qb
{
    /// <summary>
    /// Provides basic resources for QuickBooks query transactions. 
    /// </summary>
    public abstract class QbTxns<QbTxnRet, QbTxnRetList, QbTxnAdd, QbTxnMod, QbTxnQuery>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QbTxns{QbTxnRet, QbTxnRetList, QbTxnAdd, QbTxnMod, QbTxnQuery}"/> class.
        /// </summary>
        public QbTxns()
        {
            // Three separate request sets let add, mod and query batches build up independently,
            // and each is cleared after its own send. They come from the shared session manager,
            // so QbCommunication must be initialized before an instance is constructed.
            this.txnAddReq = QbCommunication.CreateMsgSetRequest();
            this.txnModReq = QbCommunication.CreateMsgSetRequest();
            this.txnQueryReq = QbCommunication.CreateMsgSetRequest();

            // The reflection lookups are done once here, for performance.

            //
            // txnAddMethodInfo, txnModMethodInfo and txnQueryMethodInfo
            //
            foreach (MethodInfo methodInfo in typeof(IMsgSetRequest).GetMethods())
            {
                // Matches on the return type's name against each type argument. If several methods
                // match, the last one wins. If none matches, the field stays null and the later
                // Invoke on it fails.
                if (methodInfo.ReturnParameter.ParameterType.Name == typeof(QbTxnAdd).Name)
                {
                    this.txnAddMethodInfo = methodInfo;
                }
                else if (methodInfo.ReturnParameter.ParameterType.Name == typeof(QbTxnMod).Name)
                {
                    this.txnModMethodInfo = methodInfo;
                }
                else if (methodInfo.ReturnParameter.ParameterType.Name == typeof(QbTxnQuery).Name)
                {
                    this.txnQueryMethodInfo = methodInfo;
                }
            }

            //
            // txnRetListCountMethodInfo and txnRetListGetAtMethodInfo
            //
            foreach (MethodInfo methodInfo in typeof(QbTxnRetList).GetMethods())
            {
                // Interop properties show up as get_ methods, such as get_Count. The upper-case
                // comparison matches them regardless of case.
                if (methodInfo.Name.ToUpper() == "GET_COUNT")
                {
                    this.txnRetListCountMethodInfo = methodInfo;
                }
                else if (methodInfo.Name.ToUpper() == "GETAT")
                {
                    this.txnRetListGetAtMethodInfo = methodInfo;
                }
            }

            //
            // txnTxnIdMethodInfo
            //
            foreach (MethodInfo methodInfo in typeof(QbTxnRet).GetMethods())
            {
                if (methodInfo.Name.ToUpper() == "GET_TXNID")
                {
                    this.txnTxnIdMethodInfo = methodInfo;
                    break;
                }
            }
        }

        private IMsgSetRequest txnAddReq;
        private IMsgSetRequest txnModReq;
        private IMsgSetRequest txnQueryReq;

        private QbTxnAdd txnAddRq;
        private QbTxnMod txnModRq;
        private QbTxnQuery txnQueryRq;

        private MethodInfo txnAddMethodInfo;
        private MethodInfo txnModMethodInfo;
        private MethodInfo txnQueryMethodInfo;
        private MethodInfo txnRetListCountMethodInfo;
        private MethodInfo txnRetListGetAtMethodInfo;
        private MethodInfo txnTxnIdMethodInfo;

        protected ListDictionary txns = new ListDictionary();

        //
        // Properties
        //

        /// <summary>
        /// Gets the txn with the specified txn id
        /// </summary>
        public QbTxnRet this[string txnId]
        {
            get
            {
                // Null or blank IDs and unknown IDs both return default, which is null for
                // interface types. Only the lookup key is trimmed.
                if (txnId == null || txnId.Trim() == "")
                {
                    return default(QbTxnRet);
                }

                txnId = txnId.Trim();
                if (this.txns.Contains(txnId) == false)
                {
                    return default(QbTxnRet);
                }

                return (QbTxnRet)this.txns[txnId];
            }
        }

        /// <summary>
        /// Gets the QbTxnAdd.
        /// </summary>
        public QbTxnAdd AddRq
        {
            get
            {
                // A new request is appended only while the set is empty. Repeated reads return the
                // same object until Add sends and clears the set.
                if (this.txnAddReq.RequestList.Count == 0)
                {
                    this.txnAddRq = (QbTxnAdd)this.txnAddMethodInfo.Invoke(this.txnAddReq, null);
                }

                return this.txnAddRq;
            }
        }

        /// <summary>
        /// Gets the QbTxnMod.
        /// </summary>
        public QbTxnMod ModRq
        {
            get
            {
                if (this.txnModReq.RequestList.Count == 0)
                {
                    this.txnModRq = (QbTxnMod)this.txnModMethodInfo.Invoke(this.txnModReq, null);
                }

                return this.txnModRq;
            }
        }

        /// <summary>
        /// Gets the QbTxnQuery.
        /// </summary>
        public QbTxnQuery QueryRq
        {
            get
            {
                if (this.txnQueryReq.RequestList.Count == 0)
                {
                    this.txnQueryRq = (QbTxnQuery)this.txnQueryMethodInfo.Invoke(this.txnQueryReq, null);
                }

                return this.txnQueryRq;
            }
        }

        /// <summary>
        /// Gets the txns.
        /// </summary>
        public ListDictionary Txns { get { return this.txns; } }

        /// <summary>
        /// Adds the QbTxnRet.
        /// </summary>
        public QbTxnRet Add(bool showPreloader)
        {
            // The dialog is created even when it is not shown, but ClosePreloader is called only
            // when it was shown.
            DlgPreloader dlgProcessing = new DlgPreloader();

            if (showPreloader)
            {
                dlgProcessing.Show();
                dlgProcessing.Message = null;
            }

            try
            {
                // If nothing was appended since the last send, returns default without contacting
                // QuickBooks.
                if (this.txnAddReq.RequestList.Count == 0)
                {
                    return default(QbTxnRet);
                }

                IMsgSetResponse qbResponse = QbCommunication.DoRequests(this.txnAddReq);
                Log.AddQb("#", this.txnAddReq, qbResponse);

                // Only the first response is inspected. A non-zero status or missing detail falls
                // through to return default.
                if (qbResponse != null && qbResponse.ResponseList != null &&
                    qbResponse.ResponseList.GetAt(0).StatusCode == 0 &&
                    qbResponse.ResponseList.GetAt(0).Detail != null)
                {
                    // An wronlgy generated cast will cause in an InvalidCastException (InvalidCastException thrown
                    // at the return structure). However, the generated cast will be ignored by using the (QbTxnRet) preceding
                    // constructor. Anyway, the wronlgy generated cast will grant a good API operation from a compilation perspective.
                    // To proceed appropriately, you must verify the type of the requestList.GetAt(0).Detail prior casting it.
                    QbTxnRet retVal = (QbTxnRet)qbResponse.ResponseList.GetAt(0).Detail;
                    if (retVal != null)
                    {
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
            }
            finally
            {
                // Clearing in finally, even after a failure, makes the next AddRq read append a
                // fresh request.
                this.txnAddReq.ClearRequests();

                if (showPreloader)
                {
                    dlgProcessing.ClosePreloader();
                }
            }

            return default(QbTxnRet);
        }

        /// <summary>
        /// Modifies the QbTxnRet.
        /// </summary>
        public QbTxnRet Mod(bool showPreloader)
        {
            DlgPreloader dlgProcessing = new DlgPreloader();

            if (showPreloader)
            {
                dlgProcessing.Show();
                dlgProcessing.Message = null;
            }

            try
            {
                // Unlike Add, an empty set gets a blank mod request appended and is sent anyway.
                if (this.txnModReq.RequestList.Count == 0)
                {
                    this.txnModRq = (QbTxnMod)this.txnModMethodInfo.Invoke(this.txnModReq, null);
                }

                IMsgSetResponse qbResponse = QbCommunication.DoRequests(this.txnModReq);
                Log.AddQb("#", this.txnModReq, qbResponse);

                if (qbResponse != null && qbResponse.ResponseList != null &&
                    qbResponse.ResponseList.GetAt(0).StatusCode == 0 &&
                    qbResponse.ResponseList.GetAt(0).Detail != null)
                {

                    // NOTE: An wronlgy generated cast will cause in an InvalidCastException (InvalidCastException thrown
                    // at the return structure). However, the generated cast will be ignored by using the (QbTxnRet) preceding
                    // constructor. Anyway, the wronlgy generated cast will grant a good API operation from a compilation perspective.
                    // To proceed appropriately, you must verify the type of the requestList.GetAt(0).Detail prior casting it.
                    QbTxnRet retVal = (QbTxnRet)qbResponse.ResponseList.GetAt(0).Detail;
                    if (retVal != null)
                    {
                        return retVal;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
            }
            finally
            {
                this.txnModReq.ClearRequests();

                if (showPreloader)
                {
                    dlgProcessing.ClosePreloader();
                }
            }

            return default(QbTxnRet);
        }

        /// <summary>
        /// Deletes a txn from the QuickBooks.
        /// </summary>
        public static bool Del(ENTxnDelType txnDelType, string txnId, bool showPreloader)
        {
            // Uses its own one-off request set, independent of any instance's pending requests.
            // Returns true only when the first response's status is 0; exceptions are logged and
            // give false.
            DlgPreloader dlgProcessing = new DlgPreloader();
            if (showPreloader)
            {
                dlgProcessing.Show();
                dlgProcessing.Message = null;
            }

            try
            {
                IMsgSetRequest txnDelRq = QbCommunication.CreateMsgSetRequest();
                ITxnDel txnDelOnRq = txnDelRq.AppendTxnDelRq();
                txnDelOnRq.TxnDelType.SetValue(txnDelType);
                txnDelOnRq.TxnID.SetValue(txnId);
                IMsgSetResponse qbResponse = QbCommunication.DoRequests(txnDelRq);
                Log.AddQb("#", txnDelRq, qbResponse);

                if (qbResponse != null && qbResponse.ResponseList != null &&
                    qbResponse.ResponseList.GetAt(0).StatusCode == 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
            }
            finally
            {
                if (showPreloader)
                {
                    dlgProcessing.ClosePreloader();
                }
            }

            return false;
        }

        /// <summary>
        /// Queries new transactions.
        /// </summary>
        public bool Query(bool clearCollection, bool showPreloader)
        {
            DlgPreloader dlgProcessing = new DlgPreloader();

            if (showPreloader)
            {
                dlgProcessing.Show();
                dlgProcessing.Message = null;
            }

            try
            {
                if (clearCollection)
                {
                    // Replacing the dictionary instead of clearing it leaves references obtained
                    // earlier from Txns holding the old results.
                    this.txns = new ListDictionary();
                }

                // If QueryRq was never read, a query with no filters set is appended and sent.
                if (this.txnQueryReq.RequestList.Count == 0)
                {
                    this.txnQueryRq = (QbTxnQuery)this.txnQueryMethodInfo.Invoke(this.txnQueryReq, null);
                }

                IMsgSetResponse qbResponse = QbCommunication.DoRequests(this.txnQueryReq);
                Log.AddQb("#", this.txnQueryReq, qbResponse);

                if (qbResponse != null && qbResponse.ResponseList != null &&
                    qbResponse.ResponseList.GetAt(0).StatusCode == 0 &&
                    qbResponse.ResponseList.GetAt(0).Detail != null)
                {
                    // NOTE: An wronlgy generated cast will cause in an InvalidCastException (InvalidCastException thrown
                    // at the return structure). However, the generated cast will be ignored by using the (QbTxnRetList) preceding
                    // constructor. Anyway, the wronlgy generated cast will grant a good API operation from a compilation perspective.
                    // To proceed appropriately, you must verify the type of the requestList.GetAt(0).Detail prior casting it.
                    QbTxnRetList txnRetList = (QbTxnRetList)qbResponse.ResponseList.GetAt(0).Detail;
                    if (txnRetList != null)
                    {
                        // The list count is re-read through reflection on every iteration.
                        for (int i = 0; i < (int)this.txnRetListCountMethodInfo.Invoke(txnRetList, null); i++)
                        {
                            QbTxnRet txnRet = (QbTxnRet)this.txnRetListGetAtMethodInfo.Invoke(txnRetList, new object[] { i });
                            IQBIDType txnId = (IQBIDType)this.txnTxnIdMethodInfo.Invoke(txnRet, null);
                            // Keyed by TxnID as returned. An existing key is overwritten, so
                            // re-querying without clearing updates entries instead of duplicating
                            // them.
                            this.txns[txnId.GetValue()] = txnRet;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
                // False is returned only on an exception. A non-zero status still returns true,
                // with nothing added.
                return false;
            }
            finally
            {
                txnQueryReq.ClearRequests();
                if (showPreloader)
                {
                    dlgProcessing.ClosePreloader();
                }
            }

            return true;
        }
    }
}
