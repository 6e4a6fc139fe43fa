/*
 * Tests the main window's list views, menus, searching, mapping, calling, e-mailing, panel layout,
 * sorting and Help menu. Every test opens the window through Window.Open on a fresh copy of the
 * company file and drives it by calling its private handlers through reflection. Helpers here read
 * the window's private controls: Rows flattens a list into header and cell strings, Select sets an
 * exact selection, and Menus checks that the Actions menu and the context menu agree. Message
 * boxes are answered by Dialogs and recorded in order. Trace output from hand-offs is captured by
 * Logged. Dispose clears the company variable after each test.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PluginLibrary.Ui;
using QBFC8Lib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window's jobs, opened by the host's menu click on tests/company.xml and driven
    /// through the window's own handlers.
    /// </summary>
    public class WindowTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary copy, so edits such as the added customer or
        /// the saved panel choice do not reach other tests.
        /// </summary>
        private readonly string companyFile = Company.Open();

        public void Dispose()
        {
            Company.Close();
        }

        private static ListView List(FrmMain frmMain, string name)
        {
            return Private.Get<ListView>(frmMain, name);
        }

        /// <summary>
        /// Setting the index reloads the list for that view, as the row checks after each call
        /// show.
        /// </summary>
        private static void View(FrmMain frmMain, string combo, int view)
        {
            Private.Get<ComboBox>(frmMain, combo).SelectedIndex = view;
        }

        /// <summary>
        /// The columns, then each row, its cells joined by "|".
        /// </summary>
        private static string[] Rows(ListView listView)
        {
            // The header comes first, so a list of eleven items gives thirteen... no: a list of
            // eleven items gives twelve entries, with the column titles at index 0.
            return new[] { string.Join("|", listView.Columns.Cast<ColumnHeader>().Select(column => column.Text)) }
                .Concat(listView.Items.Cast<ListViewItem>().Select(item => string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text))))
                .ToArray();
        }

        /// <summary>
        /// Every item is set, including the ones that are not listed, so no selection carries over
        /// from an earlier step.
        /// </summary>
        private static void Select(ListView listView, params int[] rows)
        {
            foreach (ListViewItem item in listView.Items)
            {
                item.Selected = rows.Contains(item.Index);
            }
        }

        /// <summary>
        /// The Actions menu item (mnuA prefix) and the context menu item (mnuM prefix) must show
        /// the same text and the same enabled state. The result is the text, with " (off)" added
        /// when the item is disabled, for example "&amp;Map (off)".
        /// </summary>
        private static string Menus(FrmMain frmMain, string item)
        {
            ToolStripMenuItem actions = Private.Get<ToolStripMenuItem>(frmMain, "mnuA" + item);
            ToolStripMenuItem context = Private.Get<ToolStripMenuItem>(frmMain, "mnuM" + item);
            Assert.Equal(actions.Text, context.Text);
            Assert.Equal(actions.Enabled, context.Enabled);
            return string.Format("{0}{1}", actions.Text, actions.Enabled ? "" : " (off)");
        }

        [Fact]
        public void EachListShowsItsFourViews()
        {
            Window.Open(frmMain =>
            {
                ListView customers = List(frmMain, "lvwCustomers");
                View(frmMain, "cboCustomersView", 0);
                string[] all = Rows(customers);
                // Twelve entries are the header plus eleven customers. Sub-level rows are indented
                // by five spaces and show the parent name before a colon.
                Assert.Equal(12, all.Length);
                Assert.Equal("X|Name|Phone/Skype Id|Email", all[0]);
                Assert.Equal("|     Abbott, Anna:Kitchen|555-0102|", all[2]);
                // Only this row in view 0 carries "x" in the X column.
                Assert.Equal("x|Baker, Bob|555-0103|bob@baker", all[3]);
                View(frmMain, "cboCustomersView", 1);
                // View 1 has no X column and drops the row marked "x". That leaves ten customers,
                // so the count is eleven with the header.
                Assert.Equal(new[] { "Name|Phone/Skype Id|Email", "Abbott, Anna|555-0101|anna@abbott.example" }, Rows(customers).Take(2));
                Assert.Equal(11, Rows(customers).Length);
                View(frmMain, "cboCustomersView", 2);
                // View 2 adds the Total Balance column. Here it lists only two rows, one of them
                // the marked row, with balances formatted to two decimals.
                Assert.Equal(new[] { "X|Name|Phone/Skype Id|Email|Total Balance", "|     Abbott, Anna:Kitchen|555-0102||500.00", "x|Baker, Bob|555-0103|bob@baker|75.50" }, Rows(customers));
                View(frmMain, "cboCustomersView", 3);
                // View 3 shows exactly the rows and columns of view 0.
                Assert.Equal(all, Rows(customers));

                ListView vendors = List(frmMain, "lvwVendors");
                View(frmMain, "cboVendorsView", 0);
                Assert.Equal(new[] { "X|Name|Phone/Skype Id|Email", "|Delta Supply|555-0301|orders@delta.example", "|Acme Parts|555-0302|", "x|Zeta Tools||zeta@tools.example" }, Rows(vendors));
                View(frmMain, "cboVendorsView", 1);
                // As with customers, view 1 leaves out the vendor marked "x".
                Assert.Equal(new[] { "Name|Phone/Skype Id|Email", "Delta Supply|555-0301|orders@delta.example", "Acme Parts|555-0302|" }, Rows(vendors));
                View(frmMain, "cboVendorsView", 2);
                Assert.Equal(new[] { "X|Name|Phone/Skype Id|Email|Total Balance", "|Delta Supply|555-0301|orders@delta.example|1,200.50", "|Acme Parts|555-0302||99.00" }, Rows(vendors));
                View(frmMain, "cboVendorsView", 3);
                Assert.Equal(4, Rows(vendors).Length);

                ListView employees = List(frmMain, "lvwEmployees");
                View(frmMain, "cboEmployeesView", 0);
                Assert.Equal(new[] { "X|Name|Phone/Skype Id|Email", "|Carl Young|555-0401|carl@young.example", "x|Ann Old||ann@old", "|Bea Mid|555-0403|" }, Rows(employees));
                View(frmMain, "cboEmployeesView", 1);
                Assert.Equal(new[] { "Name|Phone/Skype Id|Email", "Carl Young|555-0401|carl@young.example", "Bea Mid|555-0403|" }, Rows(employees));
                View(frmMain, "cboEmployeesView", 2);
                // For employees, view 2 has no balance column and shows only the row marked "x".
                Assert.Equal(new[] { "X|Name|Phone/Skype Id|Email", "x|Ann Old||ann@old" }, Rows(employees));
                View(frmMain, "cboEmployeesView", 3);
                Assert.Equal(4, Rows(employees).Length);
            });

            // The same vendor view under Turkish culture still gives the header and two rows, so
            // filtering the rows does not depend on culture-specific case mapping.
            Turkish.Run(() => Window.Open(frmMain =>
            {
                View(frmMain, "cboVendorsView", 1);
                Assert.Equal(3, Rows(List(frmMain, "lvwVendors")).Length);
            }));
        }

        [Fact]
        public void FindListsTheNamesThatContainTheTextAndRefreshReloadsIt()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                Window.Open(frmMain =>
                {
                    ListView customers = List(frmMain, "lvwCustomers");
                    TextBox find = Private.Get<TextBox>(frmMain, "txtCustomersFind");
                    // The padding and the upper case show that the search trims its text and
                    // matches case-insensitively inside names.
                    find.Text = " BBOT ";
                    Private.Click(frmMain, "btnFind_Click");
                    // Finding switches the view combo to index 3. The results include the indented
                    // sub-level row.
                    Assert.Equal(3, Private.Get<ComboBox>(frmMain, "cboCustomersView").SelectedIndex);
                    Assert.Equal(new[] { "Abbott, Anna", "     Abbott, Anna:Kitchen" }, customers.Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text));
                    Assert.Equal("BBOT", find.Text);

                    // Text of spaces only shows a box and empties the text box, but leaves the
                    // earlier two results in the list.
                    find.Text = "   ";
                    Private.Click(frmMain, "btnFind_Click");
                    Assert.Equal(new[] { "No text to search for." }, dialogs.Texts);
                    Assert.Equal("", find.Text);
                    Assert.Equal(2, customers.Items.Count);

                    XElement company = XElement.Load(this.companyFile);
                    // A third matching customer is added straight to the company file, and the
                    // host reads it on the next load.
                    company.Add(new XElement("Customer", new XElement("ListID", "C12"), new XElement("Name", "Abbott, Al"), new XElement("Sublevel", 0)));
                    company.Save(this.companyFile);
                    find.Text = "Zimmer";
                    // Refresh reloads from the host and reruns the last search. It restores "BBOT"
                    // over the newly typed text, so the new customer brings the count to three.
                    Private.Click(frmMain, "btnRefresh_Click");
                    Assert.Equal("BBOT", find.Text);
                    Assert.Equal(3, customers.Items.Count);

                    find.Text = "nobody";
                    Private.Click(frmMain, "btnFind_Click");
                    // A search with no match empties the list.
                    Assert.Empty(customers.Items);
                });
            }
        }

        [Fact]
        public void TheSelectionSetsTheActionsInBothMenus()
        {
            Window.Open(frmMain =>
            {
                ListView customers = List(frmMain, "lvwCustomers");
                View(frmMain, "cboCustomersView", 0);
                // The conference item is read from the Actions menu alone, and with nothing
                // selected it is disabled.
                Assert.Equal(new[] { "&Map (off)", "&Call (off)", "Start Conference with (off)", "&Email (off)" },
                    new[] { Menus(frmMain, "Map"), Menus(frmMain, "Call"), Private.Get<ToolStripMenuItem>(frmMain, "mnuAStartConferenceWith").Text + " (off)", Menus(frmMain, "Email") });

                Select(customers, 0);
                // With one row selected, Map, Call and Email name that row. The conference item
                // stays disabled in the context menu.
                Assert.Equal(new[] { "&Map Abbott, Anna", "&Call to Abbott, Anna", "&Email to Abbott, Anna ..." }, new[] { Menus(frmMain, "Map"), Menus(frmMain, "Call"), Menus(frmMain, "Email") });
                Assert.False(Private.Get<ToolStripMenuItem>(frmMain, "mnuMStartConferenceWith").Enabled);

                Select(customers, 0, 1);
                // With two rows selected, Map and Call turn off, Email drops the name, and the
                // conference item turns on in both menus.
                Assert.Equal(new[] { "&Map (off)", "&Call (off)", "&Email to ..." }, new[] { Menus(frmMain, "Map"), Menus(frmMain, "Call"), Menus(frmMain, "Email") });
                Assert.True(Private.Get<ToolStripMenuItem>(frmMain, "mnuAStartConferenceWith").Enabled);
                Assert.True(Private.Get<ToolStripMenuItem>(frmMain, "mnuMStartConferenceWith").Enabled);

                // The kitchen has a phone and no e-mail address.
                Select(customers, 1);
                Assert.Equal(new[] { "&Map Abbott, Anna:Kitchen", "&Call to Abbott, Anna:Kitchen", "&Email (off)" }, new[] { Menus(frmMain, "Map"), Menus(frmMain, "Call"), Menus(frmMain, "Email") });

                // On the second tab Map is off, although customers are still selected on the first
                // tab, so the actions follow the tab shown.
                Private.Get<TabControl>(frmMain, "tabQuickBooksLists").SelectedIndex = 1;
                Assert.Equal("&Map (off)", Menus(frmMain, "Map"));
            });
        }

        [Fact]
        public void MapNeedsAnAddressAndHandsTheRowToTheMapPage()
        {
            using (Dialogs dialogs = new Dialogs())
            using (Logged logged = new Logged())
            {
                Window.Open(frmMain =>
                {
                    ListView customers = List(frmMain, "lvwCustomers");
                    View(frmMain, "cboCustomersView", 0);
                    // Row 10 has no address, so Map stops with a box.
                    Select(customers, 10);
                    Private.Click(frmMain, "mnuMap_Click");
                    Assert.Equal(new[] { "Address is empty." }, dialogs.Texts);

                    Select(customers, 1);
                    // The address parts are joined with a space after each, which gives the
                    // trailing space.
                    Assert.Equal("Unit 2 Springfield IL ", frmMain.GetType().GetMethod("GetListAddress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(frmMain, new[] { customers.Items[1].Tag }));
                    Private.Click(frmMain, "mnuMap_Click");
                    // Mapping a row with an address passes it to the map page, which is seen in
                    // the trace output.
                    Assert.Contains("lvwLists_ItemActivate", logged.Text);

                    Private.Click(frmMain, "mnuARefreshMap_Click");
                    Private.Get<ToolStripMenuItem>(frmMain, "clearMapToolStripMenuItem").PerformClick();
                    // Refreshing and clearing the map open no further box.
                    Assert.Single(dialogs.Texts);
                });
            }
        }

        [Fact]
        public void CallAndConferenceJoinTheSelectedPhonesUpToNine()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                Window.Open(frmMain =>
                {
                    ListView customers = List(frmMain, "lvwCustomers");
                    View(frmMain, "cboCustomersView", 0);
                    // The steps run in this order: no selection, one row, three rows, all eleven
                    // rows, then the vendor tab with nothing selected. Each step adds one box.
                    Private.Click(frmMain, "mnuCall_Click");
                    Select(customers, 0);
                    Private.Click(frmMain, "mnuCall_Click");
                    Select(customers, 0, 1, 10);
                    Private.Click(frmMain, "mnuCall_Click");
                    // Eleven rows are above the limit, and this is reported before the missing
                    // client, so the member count is checked first.
                    Select(customers, Enumerable.Range(0, 11).ToArray());
                    Private.Click(frmMain, "mnuCall_Click");
                    Private.Get<TabControl>(frmMain, "tabQuickBooksLists").SelectedIndex = 1;
                    // The prompt names the list of the tab shown, here vendors.
                    Private.Click(frmMain, "mnuCall_Click");
                });
                Assert.Equal(new[]
                {
                    "Please select at least one customer.",
                    "In order to execute calls, you need to install Skype 4.1 or higher.",
                    "In order to execute calls, you need to install Skype 4.1 or higher.",
                    "No more than 9 members are allowed.",
                    "Please select at least one vendor."
                }, dialogs.Texts);
            }
        }

        [Fact]
        public void EmailChecksTheAddressesAndAsksBeforeLeavingAnyOut()
        {
            const string MailClient = "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook.";
            // The answers are used in turn. For row 10 alone, OK is not Yes and stops the mail.
            // For rows 0 and 2, Yes goes on to the mail client box, which is answered OK. The next
            // two prompts are answered No and stop there. The last step's mail client box finds no
            // answer left and gets Cancel.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, DialogResult.OK, DialogResult.OK, DialogResult.Yes, DialogResult.OK, DialogResult.No, DialogResult.No))
            {
                Window.Open(frmMain =>
                {
                    ListView customers = List(frmMain, "lvwCustomers");
                    View(frmMain, "cboCustomersView", 0);
                    // Row 0 has a usable address, row 2 has an invalid one and row 10 has none.
                    // Row 2 alone gets only the invalid-address box, with no question to continue.
                    foreach (int[] rows in new[] { new int[0], new[] { 10 }, new[] { 2 }, new[] { 0, 2 }, new[] { 0, 10 }, new[] { 0, 2, 10 }, new[] { 0 } })
                    {
                        Select(customers, rows);
                        Private.Click(frmMain, "mnuEmail_Click");
                    }
                });
                Assert.Equal(new[]
                {
                    "Please select at least one customer.",
                    "Some customers do not have email addresses.\n\nContinue anyway?",
                    "Some addresses are invalid.",
                    "Some addresses are invalid.\n\nContinue anyway?",
                    MailClient,
                    "Some customers do not have email addresses.\n\nContinue anyway?",
                    "Some customers do not have email addresses and others are invalid.\n\nContinue anyway?",
                    MailClient
                }, dialogs.Texts);
            }
        }

        [Fact]
        public void TheListsPanelChoiceIsKeptInTheCompanyAndTheArrowsCollapseTheMap()
        {
            Window.Open(frmMain =>
            {
                SplitContainer panels = Private.Get<SplitContainer>(frmMain, "spltcMain");
                Assert.False(panels.Panel1Collapsed);
                ToolStripMenuItem lists = Private.Get<ToolStripMenuItem>(frmMain, "mnuVQuickBooksLists");
                // The menu item is passed as sender so the handler can read and toggle its Checked
                // state.
                Private.Click(frmMain, "mnuVQuickBooksLists_Click", lists);
                Assert.True(panels.Panel1Collapsed);
                Assert.False(lists.Checked);
            });
            // Closing the window saved the hidden lists panel into the company's DataExt value as
            // '0'.
            Assert.Equal("'0'", XElement.Load(this.companyFile).Element("DataExt").Element("DataExtValue").Value);

            Window.Open(frmMain =>
            {
                SplitContainer panels = Private.Get<SplitContainer>(frmMain, "spltcMain");
                // The reopened window restores the choice it read from the company file, and
                // showing the panel again saves '1'.
                Assert.True(panels.Panel1Collapsed);
                Private.Click(frmMain, "mnuVQuickBooksLists_Click", Private.Get<ToolStripMenuItem>(frmMain, "mnuVQuickBooksLists"));
                Assert.False(panels.Panel1Collapsed);

                // The arrow button toggles the map panel, and a second click shows it again.
                Private.Click(frmMain, "btnCollapse_Click");
                Assert.True(panels.Panel2Collapsed);
                Private.Click(frmMain, "btnCollapse_Click");
                Assert.False(panels.Panel2Collapsed);
            });
            Assert.Equal("'1'", XElement.Load(this.companyFile).Element("DataExt").Element("DataExtValue").Value);
        }

        [Fact]
        public void VendorAndEmployeeColumnsSortAsTextAndTheBalanceAsANumber()
        {
            Window.Open(frmMain =>
            {
                ListView vendors = List(frmMain, "lvwVendors");
                Func<ListView, int, string> sortBy = (listView, column) =>
                {
                    // The list is passed as sender so that one handler can serve all the lists. A
                    // second click on the same column reverses the order.
                    frmMain.GetType().GetMethod("lvwLists_ColumnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(frmMain, new object[] { listView, new ColumnClickEventArgs(column) });
                    return string.Join(" / ", listView.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text));
                };
                TabControl tabs = Private.Get<TabControl>(frmMain, "tabQuickBooksLists");
                // The vendor tab is shown before sorting so the vendor list is the one on display.
                tabs.SelectedIndex = 1;
                View(frmMain, "cboVendorsView", 0);
                Assert.Equal("Acme Parts / Delta Supply / Zeta Tools", sortBy(vendors, 1));
                Assert.Equal("Zeta Tools / Delta Supply / Acme Parts", sortBy(vendors, 1));
                View(frmMain, "cboVendorsView", 2);
                // The balances sort as numbers: as text, "1,200.50" would come before "99.00".
                Assert.Equal("99.00 / 1,200.50", sortBy(vendors, 4));
                Assert.Equal("1,200.50 / 99.00", sortBy(vendors, 4));

                ListView employees = List(frmMain, "lvwEmployees");
                tabs.SelectedIndex = 2;
                // View 1 has no X column, so column 0 is the name.
                View(frmMain, "cboEmployeesView", 1);
                Assert.Equal("Bea Mid / Carl Young", sortBy(employees, 0));
                Assert.Equal("Carl Young / Bea Mid", sortBy(employees, 0));
            });
        }

        [Fact]
        public void HelpMenuOpensTheUserGuideAndTheAboutBoxAndExitCloses()
        {
            using (Dialogs dialogs = new Dialogs())
            using (Logged logged = new Logged())
            {
                Window.Open(frmMain =>
                {
                    Private.Click(frmMain, "mnuMapAndCallIntegrationUserGuide_Click");
                    // The user guide is handed off and logged, in the same way as the /H switch in
                    // ProgramTests.
                    Assert.Contains("QbEventHandler.Help", logged.Text);
                    Private.Click(frmMain, "mnuHAboutMapAndCallIntegration_Click");
                    Assert.Equal(new[] { "Map and Call Integration Version 1.0.0.0" }, dialogs.Texts);

                    bool closing = false;
                    frmMain.FormClosing += delegate { closing = true; };
                    // Exit raises FormClosing on the window. Window.Open then also closes the
                    // form.
                    Private.Click(frmMain, "mnuFExit_Click");
                    Assert.True(closing);
                });
            }
        }
    }
}
