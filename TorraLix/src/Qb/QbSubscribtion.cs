/*
 * Registers and removes QuickBooks subscriptions that call back into a COM object identified by
 * the stored ProgID and application name. These cover UI events for company file open and close,
 * menu extensions, and list and transaction data events. Each Register method first calls the
 * matching Unregister method for the same subscriber ID, then opens the subscription session
 * through QbCommunication and builds one request message set. It logs the request and response and
 * releases the session in a finally block. Each Unregister method opens and releases its own
 * session, so it finishes before the Register method opens the next one. Errors inside the request
 * steps are logged and give false.
 */
using System;
using QBFC8Lib;

namespace TorraLix.Qb
{
    public sealed class QbSubscribtion
    {
        /// <summary>
        /// Application name passed to the session manager and set as the callback's AppName on each
        /// subscription.
        /// </summary>
        private string appName;
        /// <summary>
        /// Subscriber ID used only for the menu extension subscription; event subscriptions take
        /// theirs as arguments.
        /// </summary>
        private string subscriberId;
        /// <summary>
        /// ProgID of the COM object named as the callback in each subscription registered here.
        /// </summary>
        private string comCallbackProgId;

        public QbSubscribtion(string appName, string subscriberId,
                            string comCallbackProgId)
        {
            this.appName = appName;
            this.subscriberId = subscriberId;
            this.comCallbackProgId = comCallbackProgId;
        }

        /// <summary>
        /// Replaces any UI event subscription under openCompanySubscriberId with one for the
        /// company file open operation. Returns false if the old one could not be removed, the
        /// session could not be started, or QuickBooks rejected the add.
        /// </summary>
        public bool RegisterOpenCompanyEvent(string openCompanySubscriberId)
        {
            if (!this.UnregisterCompanyEvent(openCompanySubscriberId))
                return false;

			// Reached only after UnregisterCompanyEvent has released its own session, so the two
			// sessions do not overlap.
			if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

			try
			{
				ISubscriptionMsgSetRequest requestSubMsgSet =
                    QbCommunication.CreateSubscriptionMsgSetRequest();
				IUIEventSubscriptionAdd uiEventSubscriptionAdd =
                    requestSubMsgSet.AppendUIEventSubscriptionAddRq();
				uiEventSubscriptionAdd.SubscriberID.SetValue(openCompanySubscriberId);
				uiEventSubscriptionAdd.COMCallbackInfo.AppName.SetValue(this.appName);
				uiEventSubscriptionAdd.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(
                     this.comCallbackProgId);
				uiEventSubscriptionAdd.DeliveryPolicy.SetValue(
                    ENDeliveryPolicy.dpDeliverAlways);
				uiEventSubscriptionAdd.CompanyFileEventSubscription.
					CompanyFileEventOperationList.Add(
                    ENCompanyFileEventOperation.cfeoOpen);

                // Request and response are logged separately because each subscription overload of
                // AddQb takes one message set. Both are logged whenever they are non-null, not
                // only on failure.
                ErrorLogger.Log.AddQb("#",requestSubMsgSet);
				ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet);
				// A nonzero status on the add returns false, and the finally still releases the
				// session first.
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
			}
			catch (Exception err)
			{
				ErrorLogger.Log.Add("#",err);
				return false;
			}
			finally
			{
                // The finally runs only after a successful initialize. The early returns above
                // skip it, so there is no release without a matching start.
                QbCommunication.ReleaseSubscriptionQbSessionManager();
			}

			return true;
        }

        /// <summary>
        /// Same steps as RegisterOpenCompanyEvent, but the subscription is for the company file
        /// close operation.
        /// </summary>
        public bool RegisterCloseCompanyEvent(string closeCompanySubscriberId)
        {
            if (!this.UnregisterCompanyEvent(closeCompanySubscriberId))
                return false;

			if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
				return false;

			try
			{
				ISubscriptionMsgSetRequest requestSubMsgSet = QbCommunication.CreateSubscriptionMsgSetRequest();
				IUIEventSubscriptionAdd uiEventSubscriptionAdd =
                    requestSubMsgSet.AppendUIEventSubscriptionAddRq();
				uiEventSubscriptionAdd.SubscriberID.SetValue(closeCompanySubscriberId);
				uiEventSubscriptionAdd.COMCallbackInfo.AppName.SetValue(this.appName);
				uiEventSubscriptionAdd.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(
                    this.comCallbackProgId);
				uiEventSubscriptionAdd.DeliveryPolicy.SetValue(
                    ENDeliveryPolicy.dpDeliverAlways);
				uiEventSubscriptionAdd.CompanyFileEventSubscription.
					CompanyFileEventOperationList.Add(
                    ENCompanyFileEventOperation.cfeoClose);

                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
				ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet);
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
			}
			catch (Exception err)
			{
				ErrorLogger.Log.Add("#",err);
				return false;
			}
			finally
			{
                QbCommunication.ReleaseSubscriptionQbSessionManager();
			}
			return true;
        }

        /// <summary>
        /// Deletes the UI event subscription registered under companyEventSubscriberId. A failed
        /// query is taken to mean no such subscription exists and returns true, so registering a
        /// new ID goes ahead. Only a failed delete, a failed session start or an exception returns
        /// false.
        /// </summary>
        public bool UnregisterCompanyEvent(string companyEventSubscriberId)
        {
			if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

			try
			{
				// Delete the subscription if it exists
				ISubscriptionMsgSetRequest requestSubMsgSet =
                    QbCommunication.CreateSubscriptionMsgSetRequest();
				IUIEventSubscriptionQuery uiEventSubscriptionQuery =
                    requestSubMsgSet.AppendUIEventSubscriptionQueryRq();
				uiEventSubscriptionQuery.SubscriberID.SetValue(
                    companyEventSubscriberId);

                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
				ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);

                ErrorLogger.Log.AddQb("#",responseSubMsgSet );
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return true;

				// Clears the query from the same message set so the next send carries only the
				// delete request.
				requestSubMsgSet.ClearRequests();
				ISubscriptionDel subscriptionDel =
                    requestSubMsgSet.AppendSubscriptionDelRq();
				subscriptionDel.SubscriberID.SetValue(companyEventSubscriberId);
				// The delete names the UI subscription type, the kind that the company event
				// methods add.
				subscriptionDel.SubscriptionType.SetValue(
                    ENSubscriptionType.stUI);

                ErrorLogger.Log.AddQb("#",requestSubMsgSet);
				responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);

                ErrorLogger.Log.AddQb("#",responseSubMsgSet );
				// Returns false only when the query found the subscription but the delete was
				// rejected.
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
			}
			catch (Exception err)
			{
				ErrorLogger.Log.Add("#",err);
				return false;
			}
			finally
			{
				QbCommunication.ReleaseSubscriptionQbSessionManager();
			}
            return true;
        }

        /// <summary>
        /// Replaces the menu extension subscription under the stored subscriberId with one item per
        /// QbMenuItem, in collection order, under the menu named by AddToMenu. Each item's text and
        /// event tag come from its trimmed Name and Tag, so a null field is sent as an empty
        /// string.
        /// </summary>
        public bool RegisterMenuExtensions(QbMenuItemsCollection menuItemCollection)
        {
            // Removing the old subscription first means the registered menu reflects only this
            // collection.
            if (!UnregisterMenuExtensions())
                return false;

			if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

			try
			{         
				ISubscriptionMsgSetRequest requestSubMsgSet =
                    QbCommunication.CreateSubscriptionMsgSetRequest();
				IUIExtensionSubscriptionAdd uiExtensionSubscriptionAdd =
                    requestSubMsgSet.AppendUIExtensionSubscriptionAddRq();
				uiExtensionSubscriptionAdd.SubscriberID.SetValue(this.subscriberId);
				uiExtensionSubscriptionAdd.COMCallbackInfo.AppName.SetValue(this.appName);
				uiExtensionSubscriptionAdd.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(
                    this.comCallbackProgId);
				uiExtensionSubscriptionAdd.MenuExtensionSubscription.AddToMenu.SetValue(
                    menuItemCollection.AddToMenu);
				// A null menuItemCollection already throws at AddToMenu above; the exception is
				// caught and gives false.
				foreach (QbMenuItem menuItem in menuItemCollection.MenuItems)
				{
					IMenuItem subMenuItem =
                  uiExtensionSubscriptionAdd.MenuExtensionSubscription.
                      ORMenuSubmenu.Submenu.MenuItemList.Append();
					subMenuItem.MenuText.SetValue(menuItem.Name);
					subMenuItem.EventTag.SetValue(menuItem.Tag);
				}

                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
				ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet);
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
					return false;
			}
			catch (Exception err)
			{
				ErrorLogger.Log.Add("#",err);
				return false;
			}
			finally
			{
				QbCommunication.ReleaseSubscriptionQbSessionManager();
			}

			return true;
        }

        /// <summary>
        /// Same query-then-delete steps as UnregisterCompanyEvent, for the stored subscriberId and
        /// the UI extension subscription type. When no subscription exists, it returns success.
        /// </summary>
        public bool UnregisterMenuExtensions()
        {
            if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

            try
            {
                // Delete the subscription if it exists
                ISubscriptionMsgSetRequest requestSubMsgSet = QbCommunication.CreateSubscriptionMsgSetRequest();
                IUIExtensionSubscriptionQuery uiExtensionSubscriptionQuery =
                 requestSubMsgSet.AppendUIExtensionSubscriptionQueryRq();
                uiExtensionSubscriptionQuery.SubscriberID.SetValue(
                    this.subscriberId);

                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
                ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet );
                if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return true;

                requestSubMsgSet.ClearRequests();
                ISubscriptionDel subscriptionDel = requestSubMsgSet.AppendSubscriptionDelRq();
                subscriptionDel.SubscriberID.SetValue(this.subscriberId);
                subscriptionDel.SubscriptionType.SetValue(ENSubscriptionType.stUIExtension);

                ErrorLogger.Log.AddQb("#",requestSubMsgSet);
                responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);

                ErrorLogger.Log.AddQb("#",responseSubMsgSet);
                if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
            }
            catch (Exception err)
            {
                ErrorLogger.Log.Add("#",err);
                return false;
            }
            finally
            {
                QbCommunication.ReleaseSubscriptionQbSessionManager();
            }
            return true;
        }

        /// <summary>
        /// Removes every subscription named in the collection, then registers one data event
        /// subscription per QbListEvent. The first failed removal returns false at once, leaving
        /// earlier subscriptions removed and nothing registered. A null collection throws
        /// NullReferenceException to the caller, because the loop runs before the try.
        /// </summary>
        public bool RegisterListDataEvent(QbListEventsCollection listEventsCollection)
        {
            foreach (QbListEvent listEvent in listEventsCollection.ListEvents)
                if (!this.UnregisterDataEvent(listEvent.SubscriberId))
                    return false;

			if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

			try
			{
				// One message set holds an add request for each event, so they all go to
				// QuickBooks in a single call.
				ISubscriptionMsgSetRequest requestSubMsgSet = QbCommunication.CreateSubscriptionMsgSetRequest();
				foreach (QbListEvent listEvent in listEventsCollection.ListEvents)
				{
					IDataEventSubscriptionAdd dataEventSubscriptionAdd =
                        requestSubMsgSet.AppendDataEventSubscriptionAddRq();
					dataEventSubscriptionAdd.SubscriberID.SetValue(listEvent.SubscriberId);
					dataEventSubscriptionAdd.COMCallbackInfo.AppName.SetValue(this.appName);
					dataEventSubscriptionAdd.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(
                        this.comCallbackProgId);
					dataEventSubscriptionAdd.DeliveryPolicy.SetValue(
                        ENDeliveryPolicy.dpDeliverAlways);
					// Changes this application makes to list items are not delivered back to it.
					dataEventSubscriptionAdd.DeliverOwnEvents.SetValue(false);
					IListEventSubscription listEventSubscription =
                        dataEventSubscriptionAdd.ListEventSubscriptionList.Append();
					// Each subscription covers the event's one list type and only the operations
					// whose flags are set. With Add and Delete set, for example, it holds leoAdd
					// and leoDelete.
					listEventSubscription.ListEventTypeList.Add(listEvent.EventType);
					if (listEvent.Add)
						listEventSubscription.ListEventOperationList.Add(
                            ENListEventOperation.leoAdd);
					if (listEvent.Mod)
						listEventSubscription.ListEventOperationList.Add(
                            ENListEventOperation.leoModify);
					if (listEvent.Delete)
						listEventSubscription.ListEventOperationList.Add(
                            ENListEventOperation.leoDelete);
					if (listEvent.Merge)
						listEventSubscription.ListEventOperationList.Add(
                            ENListEventOperation.leoMerge);
				}
                
                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
				ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet );
				// Only the first response is checked, the one for the first event in the
				// collection.
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
			}
			catch (Exception err)
			{
				ErrorLogger.Log.Add("#",err);
				return false;
			}
			finally
			{
                QbCommunication.ReleaseSubscriptionQbSessionManager();
			}
            return true;
        }

        /// <summary>
        /// Same steps as RegisterListDataEvent, for transaction events; the transaction
        /// subscriptions have no merge operation.
        /// </summary>
        public bool RegisterTxnDataEvent(QbTxnEventsCollection txnEventsCollection)
        {
            foreach (QbTxnEvent txnEvent in txnEventsCollection.TxnEvents)
                if (!this.UnregisterDataEvent(txnEvent.SubscriberId))
                    return false;

			if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

			try
			{
				ISubscriptionMsgSetRequest requestSubMsgSet =
                    QbCommunication.CreateSubscriptionMsgSetRequest();
				foreach (QbTxnEvent txnEvent in txnEventsCollection.TxnEvents)
				{
					IDataEventSubscriptionAdd dataEventSubscriptionAdd =
                        requestSubMsgSet.AppendDataEventSubscriptionAddRq();
					dataEventSubscriptionAdd.SubscriberID.SetValue(txnEvent.SubscriberId);
					dataEventSubscriptionAdd.COMCallbackInfo.AppName.SetValue(this.appName);
					dataEventSubscriptionAdd.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(
                        this.comCallbackProgId);
					dataEventSubscriptionAdd.DeliveryPolicy.SetValue(
                        ENDeliveryPolicy.dpDeliverAlways);
					// Unlike the list subscriptions, changes this application makes to
					// transactions are delivered back to it.
					dataEventSubscriptionAdd.DeliverOwnEvents.SetValue(true);
					ITxnEventSubscription txnEventSubscription =
                        dataEventSubscriptionAdd.TxnEventSubscriptionList.Append();
					txnEventSubscription.TxnEventTypeList.Add(txnEvent.EventType);
					if (txnEvent.Add)
						txnEventSubscription.TxnEventOperationList.Add(
                            ENTxnEventOperation.teoAdd);
					if (txnEvent.Mod)
						txnEventSubscription.TxnEventOperationList.Add(
                            ENTxnEventOperation.teoModify);
					if (txnEvent.Delete)
						txnEventSubscription.TxnEventOperationList.Add(
                            ENTxnEventOperation.teoDelete);
				}

                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
				ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet );
				if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
			}
			catch (Exception err)
			{
				ErrorLogger.Log.Add("#",err);
				return false;
			}
			finally
			{
                QbCommunication.ReleaseSubscriptionQbSessionManager();
			}
            return true;
        }

        /// <summary>
        /// Same query-then-delete steps as UnregisterCompanyEvent, using the data subscription
        /// type. Both data event registration methods call it once per event.
        /// </summary>
        public bool UnregisterDataEvent(string dataEventSubscriberId)
        {
            if (!QbCommunication.InitializeSubscriptionQbSessionManager(this.appName))
                return false;

            try
            {
                // Delete the subscription if it exists
                ISubscriptionMsgSetRequest requestSubMsgSet = QbCommunication.CreateSubscriptionMsgSetRequest();
                IDataEventSubscriptionQuery dataEventSubscriptionQuery =
                 requestSubMsgSet.AppendDataEventSubscriptionQueryRq();
                dataEventSubscriptionQuery.SubscriberID.SetValue(
                    dataEventSubscriberId);
                
                ErrorLogger.Log.AddQb("#",requestSubMsgSet );
                ISubscriptionMsgSetResponse responseSubMsgSet =
                    QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                ErrorLogger.Log.AddQb("#",responseSubMsgSet );
                if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return true;

                requestSubMsgSet.ClearRequests();
                ISubscriptionDel subscriptionDel = requestSubMsgSet.AppendSubscriptionDelRq();
                subscriptionDel.SubscriberID.SetValue(dataEventSubscriberId);
                subscriptionDel.SubscriptionType.SetValue(ENSubscriptionType.stData);
                
                ErrorLogger.Log.AddQb("#",requestSubMsgSet);
                responseSubMsgSet = QbCommunication.DoSubscriptionRequests(requestSubMsgSet);
                
                ErrorLogger.Log.AddQb("#",responseSubMsgSet);
                if (responseSubMsgSet.ResponseList.GetAt(0).StatusCode != 0)
                    return false;
            }
            catch (Exception err)
            {
                ErrorLogger.Log.Add("#",err);
                return false;
            }
            finally
            {
                QbCommunication.ReleaseSubscriptionQbSessionManager();
            }

            return true;
        }


    }
}
