/*
 * Keeps a cached, name-keyed copy of the QuickBooks private data extension values attached to the
 * company for one owner ID. The constructor calls Populate, which queries the company and fills
 * the cache, and the indexer then reads from that cache. Writes go to QuickBooks first: names not
 * yet cached go through InsertPrivateField, others through ModifyPrivateField, and the cache is
 * updated only after the request succeeds. Names are normalized to trimmed upper case on every
 * path. Values are stored in QuickBooks wrapped in single quotes, which Populate strips off again.
 */
using System;
using System.Collections.Specialized;
using QBFC8Lib;
using System.Windows.Forms;

namespace TorraLix.Qb
{
    public sealed class QbCompanySettings
    {
        private string ownerId;
        /// <summary>
        /// Maps each upper-cased field name to its unquoted value. A new map replaces it on each
        /// Populate call.
        /// </summary>
        private ListDictionary privateFields;

        public QbCompanySettings(string ownerId)
        {
            this.ownerId = ownerId;
            this.Populate();
        }


        #region Public Properties

        public string OwnerId
        {
            get
            {
                return this.ownerId;
            }
        }

        public string this[string privateFieldName]
        {
            get
            {
                // Returns null for a name that is not cached; a null name throws.
                return (string)this.privateFields[privateFieldName.Trim().ToUpper()];
            }
            set
            {
                privateFieldName = privateFieldName.Trim().ToUpper();
                string privateFieldValue = (value==null) ? "" : value.Trim();
                // A name cached with any value, even "", counts as existing and is modified.
                // Uncached names are inserted.
                if (this.privateFields[privateFieldName] == null)
                    this.InsertPrivateField(privateFieldName, privateFieldValue);
                else
                    this.ModifyPrivateField(privateFieldName, privateFieldValue);
            }
        }

        public int Count
        {
            get
            {
                return this.privateFields.Count;
            }
        }

        #endregion

        /// <summary>
        /// Can be called again to discard the cache and reload it. Exceptions from the request
        /// propagate to the caller.
        /// </summary>
        public void Populate()
        {
            this.privateFields = new ListDictionary();
            IMsgSetRequest requestMsgSet = QbCommunication.CreateMsgSetRequest();
            ICompanyQuery companyQuery = requestMsgSet.AppendCompanyQueryRq();
            companyQuery.OwnerIDList.Add(this.ownerId);

            IMsgSetResponse responseMsgSet = QbCommunication.DoRequests(requestMsgSet);
            ErrorLogger.Log.AddQb("#",requestMsgSet, responseMsgSet );
            // If Detail holds no company record, the cast gives null and the cache stays empty
            // rather than raising an error.
            ICompanyRet companyRet = responseMsgSet.ResponseList.GetAt(0).Detail as ICompanyRet;

            if (companyRet != null && companyRet.DataExtRetList != null)
            {
                for (int index = 0; index < companyRet.DataExtRetList.Count; index++)
                {
                    IDataExtRet dataExtRet = companyRet.DataExtRetList.GetAt(index);
                    string privateFieldValue = dataExtRet.DataExtValue.GetValue();
                    // Strips the first and last characters, which are the quotes added on write:
                    // 'abc' becomes abc.
                    privateFieldValue = privateFieldValue.Remove(0, 1);
                    privateFieldValue = privateFieldValue.Remove(privateFieldValue.Length - 1, 1);
                    // Names are cached trimmed and in upper case, as the indexer looks them up.
                    this.privateFields.Add(dataExtRet.DataExtName.GetValue().Trim().ToUpper(),
                            privateFieldValue);
                }
            }
        }

        /// <summary>
        /// Normalizes the name like the indexer, so " red " and "RED" find the same entry.
        /// </summary>
        public bool Contains(string privateFiledName)
        {
            return this.privateFields.Contains(privateFiledName.Trim().ToUpper());
        }

        private void InsertPrivateField(string privateFieldName,
            string privateFieldValue)
        {
            IMsgSetRequest requestMsgSet = QbCommunication.CreateMsgSetRequest();
            // Appends a definition of a STR1024-type extension assigned to the company, then a
            // request that sets its value. Both are sent in one message set.
            IDataExtDefAdd dataExtDefAdd = requestMsgSet.AppendDataExtDefAddRq();
            dataExtDefAdd.OwnerID.SetValue(this.ownerId);
            dataExtDefAdd.DataExtName.SetValue(privateFieldName);
            dataExtDefAdd.DataExtType.SetValue(ENDataExtType.detSTR1024TYPE);
            dataExtDefAdd.AssignToObjectList.Add(ENAssignToObject.atoCompany);

            IDataExtAdd dataExtAdd = requestMsgSet.AppendDataExtAddRq();
            dataExtAdd.OwnerID.SetValue(this.ownerId);
            dataExtAdd.DataExtName.SetValue(privateFieldName);
            dataExtAdd.ORListTxnWithMacro.OtherDataExtType.SetValue(ENOtherDataExtType.odetCompany);
            dataExtAdd.DataExtValue.SetValue(String.Format("'{0}'", privateFieldValue));

            IMsgSetResponse responseMsgSet = QbCommunication.DoRequests(requestMsgSet);
            ErrorLogger.Log.AddQb("#",requestMsgSet, responseMsgSet );
            // Success is judged by the second response, the value add, and the cache changes only
            // then. Otherwise an ApplicationException carries the QuickBooks status message.
            if (responseMsgSet.ResponseList.GetAt(1).StatusCode == 0)
                this.privateFields.Add(privateFieldName, privateFieldValue);
            else
                throw new ApplicationException(String.Format("Unable to insert {0} private field.\n\n{1}", privateFieldName, responseMsgSet.ResponseList.GetAt(1).StatusMessage));
        }

        private void ModifyPrivateField(string privateFieldName,
            string privateFieldValue)
        {
            IMsgSetRequest requestMsgSet = QbCommunication.CreateMsgSetRequest();
            IDataExtMod dataExtMod = requestMsgSet.AppendDataExtModRq();
            dataExtMod.OwnerID.SetValue(this.ownerId);
            dataExtMod.DataExtName.SetValue(privateFieldName);
            dataExtMod.ORListTxn.OtherDataExtType.SetValue( ENOtherDataExtType.odetCompany );
            dataExtMod.DataExtValue.SetValue(String.Format("'{0}'", privateFieldValue));

            IMsgSetResponse responseMsgSet = QbCommunication.DoRequests(requestMsgSet);
            ErrorLogger.Log.AddQb("#",requestMsgSet, responseMsgSet );
            // On a zero status the cached value is replaced. Otherwise the cache is left as it was
            // and an ApplicationException is thrown.
            if (responseMsgSet.ResponseList.GetAt(0).StatusCode == 0)
                this.privateFields[privateFieldName] = privateFieldValue;
            else
                throw new ApplicationException(String.Format("Unable to perform changes to {0} private field.\n\n{1}", privateFieldName, responseMsgSet.ResponseList.GetAt(0).StatusMessage));
        }
    }
}
