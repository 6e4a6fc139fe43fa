using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QBFC8Lib;
using TorraLix.Cryptograpy;
using TorraLix.ErrorLogger;
using TorraLix.Logic;
using TorraLix.Qb;
using TorraLix.Ui;
using TorraLix.Ui.ListViewHelpers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shared library (TorraLix), against the stand-in host.
    /// </summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// Runs after every test, so a company or session left open by a failing test does not
        /// carry over into the next one.
        /// </summary>
        public void Dispose()
        {
            Company.Close();
        }

        /// <summary>
        /// Invoices, the transaction kind of the stand-in, as a caller of QbTxns declares them.
        /// </summary>
        private sealed class QbInvoices : QbTxns<IInvoiceRet, IInvoiceRetList, IInvoiceAdd, IInvoiceMod, IInvoiceQuery>
        {
        }

        /// <summary>
        /// Subclass of the progress form that exposes its bar and lets the test drive single steps,
        /// deciding for each step whether the form may close yet.
        /// </summary>
        private sealed class Import : FrmProgress
        {
            public Import()
                : base("Import")
            {
            }

            public ProgressBar Bar
            {
                get { return this.prgMain; }
            }

            public void Step(bool done)
            {
                this.ShowProgress(null, true);
                // Set after ShowProgress, so the step taken with done true is the one that allows
                // the form to close; until then a Close call leaves the form visible.
                this.canBeClosed = done;
            }

            protected override void DoImport()
            {
                // Backdates the start by 3725 seconds, which is 1 h 2 min 5 s, so the elapsed and
                // remaining times have fixed expected values however long the test itself takes.
                this.startedAt = DateTime.Now.AddSeconds(-3725);
                // Three operations in all; the test expects this to have run before its two steps,
                // leaving one remaining.
                this.SetNumberOfOperations(3);
            }
        }

        [Fact]
        public void SubscriptionsAreRegisteredReplacedAndUnregistered()
        {
            string companyFile = Company.Open();
            QbSubscribtion subscribtion = new QbSubscribtion("Tests", "{menu}", "Tests.Callback");
            QbMenuItemsCollection menuItems = new QbMenuItemsCollection();
            menuItems.AddToMenu = ENAddToMenu.atmCompany;
            menuItems.MenuItems.Add(new QbMenuItem(" Map ", " map "));
            QbListEventsCollection listEvents = new QbListEventsCollection();
            listEvents.ListEvents.Add(new QbListEvent(ENListEventType.letCustomer, "{list}", true, true, false, false));
            QbTxnEventsCollection txnEvents = new QbTxnEventsCollection();
            txnEvents.TxnEvents.Add(new QbTxnEvent(ENTxnEventType.tetInvoice, "{txn}", true, false, true));

            // Each event is registered twice, and every call must still succeed; the checks below
            // expect one subscription per event, so a second registration replaces the first
            // rather than adding to it.
            for (int time = 0; time < 2; time++)
            {
                Assert.True(subscribtion.RegisterOpenCompanyEvent("{open}"));
                Assert.True(subscribtion.RegisterCloseCompanyEvent("{close}"));
                Assert.True(subscribtion.RegisterMenuExtensions(menuItems));
                Assert.True(subscribtion.RegisterListDataEvent(listEvents));
                Assert.True(subscribtion.RegisterTxnDataEvent(txnEvents));
            }

            XElement company = XElement.Load(companyFile);
            // Two UI event subscriptions, one per company event, in the order they were
            // registered.
            Assert.Equal(new[] { "cfeoOpen", "cfeoClose" }, company.Elements("UIEventSubscription").Select(ui => ui.Descendants("CompanyFileEventOperation").Single().Value));
            XElement menu = company.Elements("UIExtensionSubscription").Single();
            // The menu text and event tag were given as " Map " and " map " and are expected
            // stored trimmed.
            Assert.Equal(new[] { "Tests.Callback", "Map", "map" }, new[] { "ProgID", "MenuText", "EventTag" }.Select(name => menu.Descendants(name).Single().Value));
            XElement[] data = company.Elements("DataEventSubscription").ToArray();
            // With these flags the list subscription is expected to carry leoAdd and leoModify,
            // and not to deliver the program's own events.
            Assert.Equal(new[] { "leoAdd", "leoModify" }, data[0].Descendants("ListEventOperation").Select(operation => operation.Value));
            // The transaction subscription is expected to carry teoAdd and teoDelete and, by the
            // next check, to deliver own events.
            Assert.Equal(new[] { "teoAdd", "teoDelete" }, data[1].Descendants("TxnEventOperation").Select(operation => operation.Value));
            Assert.Equal(new[] { "false", "true" }, data.Select(subscription => subscription.Element("DeliverOwnEvents").Value));

            // Unregistering twice must also succeed both times, so removing a subscription that is
            // already gone still counts as success.
            for (int time = 0; time < 2; time++)
            {
                Assert.True(subscribtion.UnregisterCompanyEvent("{open}"));
                Assert.True(subscribtion.UnregisterCompanyEvent("{close}"));
                Assert.True(subscribtion.UnregisterMenuExtensions());
                Assert.True(subscribtion.UnregisterDataEvent("{list}"));
                Assert.True(subscribtion.UnregisterDataEvent("{txn}"));
            }
            // After the removals no element whose name ends in Subscription may remain in the
            // company file.
            Assert.DoesNotContain(XElement.Load(companyFile).Elements(), element => element.Name.LocalName.EndsWith("Subscription"));
        }

        [Fact]
        public void TransactionsAreAddedModifiedQueriedAndDeleted()
        {
            Company.InSession(() =>
            {
                QbInvoices invoices = new QbInvoices();
                // With no fields set, Add is expected to give null instead of throwing, and an
                // empty query still reports success with no transactions.
                Assert.Null(invoices.Add(false));
                Assert.True(invoices.Query(true, false));
                Assert.Empty(invoices.Txns);

                invoices.AddRq.RefNumber.SetValue("2001");
                invoices.AddRq.Memo.SetValue("first");
                // The TxnID the host assigns to the new invoice is what the Mod request, the
                // indexer and Del use afterwards.
                string txnId = invoices.Add(false).TxnID.GetValue();
                invoices.ModRq.TxnID.SetValue(txnId);
                invoices.ModRq.Memo.SetValue("second");
                Assert.Equal("second", invoices.Mod(false).Memo.GetValue());

                Assert.True(invoices.Query(true, false));
                Assert.Single(invoices.Txns);
                Assert.Equal("2001", invoices[txnId].RefNumber.GetValue());
                // The indexer trims its key, so the padded ID finds the same invoice; an unknown
                // ID gives null.
                Assert.Equal("second", invoices[" " + txnId + " "].Memo.GetValue());
                Assert.Null(invoices["unknown"]);

                // Del reports true only for an existing transaction; a second delete of the same
                // ID gives false, and a Mod on the deleted ID gives null.
                Assert.True(QbInvoices.Del(ENTxnDelType.tdtInvoice, txnId, false));
                Assert.False(QbInvoices.Del(ENTxnDelType.tdtInvoice, txnId, false));
                invoices.ModRq.TxnID.SetValue(txnId);
                Assert.Null(invoices.Mod(false));
            });
        }

        [Fact]
        public void CompanySettingsInsertAndModifyPrivateFieldsThatANewInstanceReadsBack()
        {
            Company.InSession(() =>
            {
                // Before the first write, no private field exists for this owner and the settings
                // hold nothing.
                Assert.False(QbCommunMethods.IsPrivateFieldCreated("{owner}"));
                QbCompanySettings settings = new QbCompanySettings("{owner}");
                Assert.False(settings.Contains("Color"));

                // Keys are trimmed and compared without regard to case, so "COLOR" overwrites "
                // Color " and the owner ends with two settings, Color set to blue and Size.
                settings[" Color "] = " red ";
                settings["COLOR"] = "blue";
                // A null value is stored and read back as an empty string.
                settings["Size"] = null;

                Assert.True(QbCommunMethods.IsPrivateFieldCreated("{owner}"));
                // A new instance reads back what the first one wrote, while another owner ID sees
                // none of it.
                QbCompanySettings readBack = new QbCompanySettings("{owner}");
                Assert.Equal(2, readBack.Count);
                Assert.Equal("blue", readBack["color"]);
                Assert.Equal("", readBack["size"]);
                Assert.Equal(0, new QbCompanySettings("{other}").Count);

                string companyFile = Environment.GetEnvironmentVariable("QB_COMPANY_FILE");
                XElement company = XElement.Load(companyFile);
                // A value written straight into the file inside single quotes is read as dark
                // without the quotes, and changing it through the indexer updates that existing
                // entry.
                company.Add(new XElement("DataExt", new XElement("OwnerID", "{stored}"), new XElement("DataExtName", "Mode"), new XElement("DataExtValue", "'dark'")));
                company.Save(companyFile);
                QbCompanySettings stored = new QbCompanySettings("{stored}");
                Assert.True(stored.Contains("Mode"));
                Assert.Equal("dark", stored["mode"]);
                stored["Mode"] = "light";
                Assert.Equal("light", new QbCompanySettings("{stored}")["MODE"]);
            });
        }

        [Fact]
        public void SessionsCountTheirInstancesAndOnlyTheLastReleaseEndsThem()
        {
            Company.Open();
            // Both managers count as instances: with the regular and the subscription manager
            // initialized, the count is 2.
            Assert.True(QbCommunication.InitializeQbSessionManager("Tests", ""));
            Assert.True(QbCommunication.InitializeSubscriptionQbSessionManager("Tests"));
            Assert.Equal(2, QbCommunication.NumberOfInstances);

            // Releasing the subscription manager leaves the regular session working, and the query
            // still gives status code 0.
            QbCommunication.ReleaseSubscriptionQbSessionManager();
            IMsgSetRequest request = QbCommunication.CreateMsgSetRequest();
            request.AppendCustomerQueryRq();
            Assert.Equal(0, QbCommunication.DoRequests(request).ResponseList.GetAt(0).StatusCode);

            // The regular session was initialized once but is released twice here, and the test
            // expects the count to reach 0 and requests to fail afterwards.
            QbCommunication.ReleaseQbSessionManager();
            QbCommunication.ReleaseQbSessionManager();
            Assert.Equal(0, QbCommunication.NumberOfInstances);
            Assert.ThrowsAny<Exception>(() => QbCommunication.DoRequests(request));
        }

        [Fact]
        public void ASessionOnAMissingCompanyFileShowsWhyAndFails()
        {
            Company.Open();
            using (Dialogs dialogs = new Dialogs())
            {
                // The file name is trimmed before use, as the message shows; initialization fails,
                // the reason is shown in one dialog, and no instance is counted.
                Assert.False(QbCommunication.InitializeQbSessionManager("Tests", " /nowhere/company.xml "));
                Assert.Equal("Unable to initialize the QuickBooks session manager.\n\nFile /nowhere/company.xml not found.", dialogs.Texts.Single());
            }
            Assert.Equal(0, QbCommunication.NumberOfInstances);
        }

        [Fact]
        public void ARequestTheHostRejectsRaisesInvalidQuery()
        {
            Company.InSession(() =>
            {
                IMsgSetRequest request = QbCommunication.CreateMsgSetRequest();
                // A TxnDelRq without a TxnID is rejected by the host; DoRequests turns that into
                // QbInvalidQuery, whose message puts the request name before the host's complaint.
                request.AppendTxnDelRq().TxnDelType.SetValue(ENTxnDelType.tdtInvoice);
                Assert.Equal("TxnDelRq: TxnID is missing.", Assert.Throws<QbInvalidQuery>(() => QbCommunication.DoRequests(request)).Message);

                ISubscriptionMsgSetRequest subscriptionRequest = QbCommunication.CreateSubscriptionMsgSetRequest();
                subscriptionRequest.AppendSubscriptionDelRq().SubscriberID.SetValue("{menu}");
                Assert.Throws<QbInvalidQuery>(() => QbCommunication.DoSubscriptionRequests(subscriptionRequest));
            });
        }

        [Fact]
        public void EventsAreParsedByKindAndTheWindowTypeIsChecked()
        {
            Company.InSession(() =>
            {
                ENOREvent eventType;
                object eventDetails;

                // ParseEventXml reports the kind of event through eventType and hands back the
                // matching detail object, here a UI event carrying its company-file operation.
                QbCommunication.ParseEventXml("<EventsMsgSet><OREvent><UIEvent><CompanyFileEventOperation>cfeoClose</CompanyFileEventOperation></UIEvent></OREvent></EventsMsgSet>", out eventType, out eventDetails);
                Assert.Equal(ENOREvent.oreUIEvent, eventType);
                Assert.Equal(ENCompanyFileEventOperation.cfeoClose, ((IUIEvent)eventDetails).CompanyFileEventOperation.GetValue());

                QbCommunication.ParseEventXml("<EventsMsgSet><OREvent><UIExtensionEvent><EventTag>map</EventTag><CurrentWindow><ORCurrentWindow><ListTypeID><ListType>ltVendor</ListType></ListTypeID></ORCurrentWindow></CurrentWindow></UIExtensionEvent></OREvent></EventsMsgSet>", out eventType, out eventDetails);
                Assert.Equal(ENOREvent.oreUIExtensionEvent, eventType);
                IUIExtensionEvent menuClick = (IUIExtensionEvent)eventDetails;
                Assert.Equal("map", menuClick.EventTag.GetValue());
                // IsWindowType compares the current window with a list type or a transaction type
                // given as an int, so the vendor list matches ltVendor but not ltCustomer.
                Assert.True(QbCommunMethods.IsWindowType(menuClick.CurrentWindow, (int)ENListType.ltVendor));
                Assert.False(QbCommunMethods.IsWindowType(menuClick.CurrentWindow, (int)ENListType.ltCustomer));

                QbCommunication.ParseEventXml("<EventsMsgSet><OREvent><UIExtensionEvent><EventTag>map</EventTag><CurrentWindow><ORCurrentWindow><TxnTypeID><TxnType>ttInvoice</TxnType></TxnTypeID></ORCurrentWindow></CurrentWindow></UIExtensionEvent></OREvent></EventsMsgSet>", out eventType, out eventDetails);
                Assert.True(QbCommunMethods.IsWindowType(((IUIExtensionEvent)eventDetails).CurrentWindow, (int)ENTxnType.ttInvoice));
                // A null window never matches.
                Assert.False(QbCommunMethods.IsWindowType(null, (int)ENTxnType.ttInvoice));

                QbCommunication.ParseEventXml("<EventsMsgSet><OREvent><DataEventList><DataEvent /><DataEvent /></DataEventList></OREvent></EventsMsgSet>", out eventType, out eventDetails);
                Assert.Equal(ENOREvent.oreDataEventList, eventType);
                // For a data event list the details are the list itself, and it holds two events.
                Assert.Equal(2, ((IDataEventList)eventDetails).Count);

                QbCommunication.ParseEventXml("<EventsMsgSet><OREvent /></EventsMsgSet>", out eventType, out eventDetails);
                // An OREvent with nothing in it gives the kind -1 and null details.
                Assert.Equal((ENOREvent)(-1), eventType);
                Assert.Null(eventDetails);
            });
        }

        [Fact]
        public void CryptographerRoundTripsAndHashes()
        {
            // Key and IV are Base64 strings, with a 32-byte key here; two separate Cryptographer
            // instances built from the same pair must decrypt each other's output.
            string key = Convert.ToBase64String(Enumerable.Range(1, 32).Select(value => (byte)value).ToArray());
            string iv = Convert.ToBase64String(new byte[16]);
            string encrypted = new Cryptographer(key, iv).Encrypt("Map and Call");
            Assert.NotEqual("Map and Call", encrypted);
            Assert.Equal("Map and Call", new Cryptographer(key, iv).Decrypt(encrypted));

            // Accented text survives the round trip.
            Assert.Equal("Café à Zürich", new Cryptographer(key, iv).Decrypt(new Cryptographer(key, iv).Encrypt("Café à Zürich")));

            string encryptedWithPassword = Cryptographer.Encrypt("Map and Call", "Secret");
            Assert.Equal("Map and Call", Cryptographer.Decrypt(encryptedWithPassword, "Secret"));
            Assert.Equal("Café à Zürich", Cryptographer.Decrypt(Cryptographer.Encrypt("Café à Zürich", "Secret"), "Secret"));
            // The password overload rejects a whitespace-only password with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => Cryptographer.Encrypt("Map and Call", " "));

            // MD5Hash is expected to give 32 upper-case hex digits.
            Assert.Equal("CE1473CF80C6B3FDA8E3DFC006ADC315", Cryptographer.MD5Hash("abc"));
        }

        [Fact]
        public void LogWritesToTheNumberedFileAndMovesOnPastItsSize()
        {
            string appName = Log.AppName;
            // A unique, space-padded app name gives the test its own log folder under
            // CommonApplicationData; the finally block restores the name and deletes that folder.
            Log.AppName = string.Format(" Tests {0} ", Guid.NewGuid());
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Log.AppName);
            try
            {
                // The first entry goes to log0.log in the Log subfolder.
                Log.Add("#", "first entry");
                Assert.Contains("first entry", File.ReadAllText(Path.Combine(folder, "Log", "log0.log")));

                // Pads log0.log past its size limit, so the following entries are expected in
                // log1.log.
                File.AppendAllText(Path.Combine(folder, "Log", "log0.log"), new string('x', 524537));
                Log.Add("#", new InvalidOperationException("second entry"));
                // Logging a null exception must not throw.
                Log.Add("#", (Exception)null);
                // Each entry begins with the source passed in, followed by " - ".
                Assert.StartsWith("# - ", File.ReadAllText(Path.Combine(folder, "Log", "log1.log")));
                Assert.Contains("second entry", File.ReadAllText(Path.Combine(folder, "Log", "log1.log")));
            }
            finally
            {
                Log.AppName = appName;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ListViewSorterSortsTextNumberAndDateColumnsBothWays()
        {
            using (Form form = new Form())
            {
                ListView listView = new ListView();
                form.Controls.Add(listView);
                form.Show();
                // A column's Tag chooses how it is compared; the fourth column has none.
                listView.Columns.Add("Name").Tag = EnColumnType.Text;
                listView.Columns.Add("Balance").Tag = EnColumnType.Number;
                listView.Columns.Add("Date").Tag = EnColumnType.DateTime;
                listView.Columns.Add("Untagged");
                listView.Items.Add(new ListViewItem(new[] { "b", "1,200.50", "2026-01-02", "1" }));
                listView.Items.Add(new ListViewItem(new[] { "a", "99.00", "2025-12-31", "2" }));
                listView.Items.Add(new ListViewItem(new[] { "C", "5", "2026-01-01", "3" }));
                Func<int, string> sortBy = column =>
                {
                    ListViewSorter.Sort(listView, new ColumnClickEventArgs(column));
                    return string.Join(" ", listView.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text));
                };

                // Text sorts without regard to case, and clicking the same column again reverses
                // the order.
                Assert.Equal("a b C", sortBy(0));
                Assert.Equal("C b a", sortBy(0));
                // Numbers compare by value, thousands separators included: 5 < 99.00 < 1,200.50.
                Assert.Equal("5 99.00 1,200.50", sortBy(1));
                Assert.Equal("1,200.50 99.00 5", sortBy(1));
                Assert.Equal("2025-12-31 2026-01-01 2026-01-02", sortBy(2));
                Assert.Equal("2026-01-02 2026-01-01 2025-12-31", sortBy(2));
                // After the descending date sort the rows are b, C, a; the untagged column gives
                // "1 3 2", so sorting by it leaves that order unchanged.
                Assert.Equal("1 3 2", sortBy(3));
            }
        }

        [Fact]
        public void ProgressStepsItsBarAndTimesAndClosesWhenDone()
        {
            using (Import import = new Import())
            {
                import.Show();
                import.Step(false);
                import.Step(false);
                // After two of three operations, the bar stands at 2 and one operation remains.
                Assert.Equal(2, import.Bar.Value);
                Assert.Equal(1, import.NumberOfRemainingOperations);
                // The elapsed time is the backdated 3725 s. The remaining time is 3725 / 2 =
                // 1862.5 s per operation for the one left, shown as 00:31:02.
                Assert.Equal("01:02:05", Private.Get<Label>(import, "lblEllapsedTimeTime").Text);
                Assert.Equal("00:31:02", Private.Get<Label>(import, "lblEstimatedTimeLeftTime").Text);

                import.Close();
                // Close is ignored while the form may not be closed.
                Assert.True(import.Visible);
                import.Step(true);
                // The final step hides the bar and resets the operation count to 0, after which
                // Close works.
                Assert.False(import.Bar.Visible);
                Assert.Equal(0, import.NumberOfOperations);
                import.Close();
                Assert.False(import.Visible);
            }
        }

        [Fact]
        public void PreloaderShowsItsMessageAndClosesOnlyThroughClosePreloader()
        {
            using (DlgPreloader preloader = new DlgPreloader())
            {
                preloader.Show();
                preloader.Message = null;
                // A null message falls back to "Please wait ...", and a set message is shown
                // trimmed.
                Assert.Equal("Please wait ...", preloader.Message);
                preloader.Message = " Loading ";
                Assert.Equal("Loading", Private.Get<Label>(preloader, "lblMessage").Text);
                preloader.NumberOfOperations = 2;
                preloader.PerformStep();
                // With two operations set, one PerformStep moves the bar to 1.
                Assert.Equal(1, Private.Get<ProgressBar>(preloader, "prgMain").Value);

                preloader.Close();
                // Close leaves the preloader open; only ClosePreloader hides it.
                Assert.True(preloader.Visible);
                preloader.ClosePreloader();
                Assert.False(preloader.Visible);
            }
        }

        [Fact]
        public void UiHelpersGiveHexColoursAndAFallbackBrowser()
        {
            // Red 255, green 128 and blue 0 become the hex pairs FF, 80 and 00.
            Assert.Equal("#FF8000", UiCommunMethods.RgbToHex(Color.FromArgb(255, 128, 0)));
            Assert.Equal("#534442", UiCommunMethods.RgbToHex(Color.Transparent));
            // Where no default browser is found, this environment is expected to get the fallback
            // iexplore.
            Assert.Equal("iexplore", UiCommunMethods.GetDefaultBrowserPath());
        }

        [Fact]
        public void EmailAddressesAreTrimmedAndNeedNameDomainAndTopLevelDomain()
        {
            string address = " anna@abbott.example ";
            // The address is passed by ref and comes back trimmed.
            Assert.True(EmailHelper.IsEmailAddressValid(ref address));
            Assert.Equal("anna@abbott.example", address);
            // The invalid cases lack, in turn, a top-level domain, a name, a domain, and a
            // space-free name; null is also rejected.
            foreach (string invalid in new[] { "bob@baker", "@abbott.example", "anna@.", "an na@abbott.example", null })
            {
                string candidate = invalid;
                Assert.False(EmailHelper.IsEmailAddressValid(ref candidate));
            }
        }
    }
}
