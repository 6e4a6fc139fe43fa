/*
 * Queries one kind of QuickBooks list and keeps each returned ret object in a dictionary. The
 * constructor binds the three type arguments by reflection: the request method that returns the
 * query type, and the Count, GetAt and ListID getters. A caller may read QueryRq to set filters on
 * the pending query and then call Query. Query sends the request set, fills the dictionary and
 * clears the requests, so the next read appends a fresh query.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using QBFC8Lib;
using TorraLix.ErrorLogger;
using TorraLix.Qb;
using TorraLix.Ui;

namespace PluginLibrary.Logic
{
    /// <summary>
    /// Provides basic resources for QuickBooks list queries, the list twin of QbTxns: the rets
    /// are kept by ListID.
    /// </summary>
    public abstract class QbLists<QbListRet, QbListRetList, QbListQuery>
    {
        private IMsgSetRequest listQueryReq;
        private QbListQuery listQueryRq;

        private MethodInfo listQueryMethodInfo;
        private MethodInfo listRetListCountMethodInfo;
        private MethodInfo listRetListGetAtMethodInfo;
        private MethodInfo listListIdMethodInfo;

        protected ListDictionary lists = new ListDictionary();

        public QbLists()
        {
            this.listQueryReq = QbCommunication.CreateMsgSetRequest();

            // The query is appended by the IMsgSetRequest method that returns QbListQuery.
            foreach (MethodInfo methodInfo in typeof(IMsgSetRequest).GetMethods())
            {
                // If several IMsgSetRequest methods returned the query type, the last would be
                // kept; for ICustomerQuery the match is AppendCustomerQueryRq.
                if (methodInfo.ReturnType == typeof(QbListQuery))
                {
                    this.listQueryMethodInfo = methodInfo;
                }
            }

            // The getters are looked up by name, so a ret-list type without Count and GetAt, or a
            // ret without ListID, leaves these null.
            this.listRetListCountMethodInfo = typeof(QbListRetList).GetMethod("get_Count");
            this.listRetListGetAtMethodInfo = typeof(QbListRetList).GetMethod("GetAt");
            this.listListIdMethodInfo = typeof(QbListRet).GetMethod("get_ListID");
        }

        /// <summary>
        /// Gets the QbListQuery.
        /// </summary>
        public QbListQuery QueryRq
        {
            get
            {
                // A query is appended only while the request list is empty, so repeated reads
                // return the same query and filters set through it reach the next Query call.
                if (this.listQueryReq.RequestList.Count == 0)
                {
                    this.listQueryRq = (QbListQuery)this.listQueryMethodInfo.Invoke(this.listQueryReq, null);
                }

                return this.listQueryRq;
            }
        }

        /// <summary>
        /// Gets the lists, keyed by ListID.
        /// </summary>
        public ListDictionary Lists { get { return this.lists; } }

        /// <summary>
        /// Queries the lists. A query that finds nothing leaves the collection empty and still
        /// succeeds; only an error returns false.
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
                    // Without clearing, new rets are merged in, and one with an existing ListID
                    // replaces the old entry.
                    this.lists = new ListDictionary();
                }

                // A caller that never read QueryRq still gets an unfiltered query appended here.
                if (this.listQueryReq.RequestList.Count == 0)
                {
                    this.listQueryRq = (QbListQuery)this.listQueryMethodInfo.Invoke(this.listQueryReq, null);
                }

                IMsgSetResponse qbResponse = QbCommunication.DoRequests(this.listQueryReq);
                Log.AddQb("#", this.listQueryReq, qbResponse);

                // Only the first response is read, because at most one query is appended. A
                // non-zero status, such as 1 for no match, adds nothing and Query still returns
                // true.
                IResponse response = qbResponse.ResponseList.GetAt(0);
                object detail = response.Detail;
                if (response.StatusCode == 0 && detail is QbListRetList)
                {
                    for (int i = 0; i < (int)this.listRetListCountMethodInfo.Invoke(detail, null); i++)
                    {
                        object listRet = this.listRetListGetAtMethodInfo.Invoke(detail, new object[] { i });
                        IQBIDType listId = (IQBIDType)this.listListIdMethodInfo.Invoke(listRet, null);
                        this.lists[listId.GetValue()] = listRet;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
                return false;
            }
            finally
            {
                // Clearing in finally, even after an error, empties the request list, so the next
                // QueryRq read or Query call appends a new query.
                this.listQueryReq.ClearRequests();
                if (showPreloader)
                {
                    dlgProcessing.ClosePreloader();
                }
            }

            return true;
        }
    }
}
