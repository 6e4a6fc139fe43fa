/*
 * Helpers that inspect the QuickBooks current window and check for private data extension
 * definitions. Both report errors through the log and return false instead of throwing.
 */
using System;
using QBFC8Lib;

namespace TorraLix.Qb
{
    public sealed class QbCommunMethods
    {
        /// <summary>
        /// Compares windowType with the window's list type converted to int. The transaction type
        /// is compared only when there is no list type. A null window or any exception gives false.
        /// </summary>
        public static bool IsWindowType(ICurrentWindow currentWindow,
            int windowType)
        {
            try
            {
                if (currentWindow == null)
                {
                    return false;
                }
                if (currentWindow.ORCurrentWindow.ListTypeID != null)
                {
                    if ((int)currentWindow.ORCurrentWindow.ListTypeID.ListType.GetValue()
                        == windowType)
                        return true;
                    else
                        return false;
                }
                if (currentWindow.ORCurrentWindow.TxnTypeID != null)
                {
                    if ((int)currentWindow.ORCurrentWindow.TxnTypeID.TxnType.GetValue()
			            == windowType)
			            return true;
                }
            }
            catch (Exception err)
            {
                ErrorLogger.Log.Add("#",err);
            }
            return false;
        }

        public static bool IsPrivateFieldCreated(string ownerId)
        {
            try
            {
                // Sends one data extension definition query for ownerId and logs it. A zero status
                // on the first response gives true; any other status or an exception gives false.
                IMsgSetRequest requestMsgSet = QbCommunication.CreateMsgSetRequest();
                IDataExtDefQuery dataExtDefQuery = requestMsgSet.AppendDataExtDefQueryRq();
                dataExtDefQuery.ORDataExtDefQuery.OwnerIDList.Add(ownerId);
                IMsgSetResponse respMsgSet = QbCommunication.DoRequests(requestMsgSet);
                ErrorLogger.Log.AddQb("#",requestMsgSet, respMsgSet );

			    if (respMsgSet.ResponseList.GetAt(0).StatusCode != 0)
				    return false;
                else
                    return true;
            }
            catch (Exception err)
            {
                ErrorLogger.Log.Add("#",err);
                return false;
            }
        }


    }
}
