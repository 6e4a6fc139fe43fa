/*
 * Shows QuickBooks customers, vendors and employees in three tabs next to a web-browser map, and
 * runs map, call and e-mail actions on the selected rows. A View combo or the Find button goes
 * through cboListView_SelectedIndexChanged to a Fill*List method. That method queries QuickBooks
 * through a Qb* wrapper, rebuilds the list view and stores each record in its item's Tag.
 * Selection and tab changes go to lvwLists_ItemSelectionChanged, which enables the menu items
 * shared by all tabs. The actions read those Tags back: mapping goes through GetListAddress to a
 * script on the page LoadMap navigated to, calls build a skype: URI and e-mail builds a mailto:
 * link. The per-tab search terms and last view indexes live in fields declared next to
 * InitializeComponent, and the lists-panel setting is read in FrmMain_Load and written back in
 * FrmMain_FormClosing.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Diagnostics;
using TorraLix.ErrorLogger;
using PluginLibrary.Logic;
using PluginLibrary.Logic.QbObjects;
using PluginLibrary.Ui;
using QBFC8Lib;
using TorraLix.Logic;
using TorraLix.Ui;
using TorraLix.Ui.ListViewHelpers;
using System.Net.NetworkInformation;

namespace PluginLibrary.Ui
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Lists stay empty until a view is chosen, because the designer leaves every View combo at
        /// index -1 and each Fill*List method returns at once for that index.
        /// </summary>
        public FrmMain()
        {
            // Creates every control and attaches every handler, including FrmMain_Load and
            // FrmMain_FormClosing, so it has to run before any other member touches a control.
            InitializeComponent();
        }

        /// <summary>
        /// Saves whether the lists panel is shown, as "1" or "0", in the same key FrmMain_Load
        /// reads. A failure is only logged and does not cancel closing.
        /// </summary>
        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // mnuVQuickBooksLists_Click and FrmMain_Load keep Checked equal to
                // !Panel1Collapsed, so this stores whether the lists side is visible at the moment
                // of closing.
                QbEventHandler.CompanySettings["ShowQuickBooksLists"] = mnuVQuickBooksLists.Checked ? "1" : "0";
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Reads the saved panel setting, applies it, loads the map and raises the window. A stored
        /// "1" shows the lists and any other stored value hides them. A missing key keeps the
        /// designer default, which is checked.
        /// </summary>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            try
            {
                if (QbEventHandler.CompanySettings.Contains("ShowQuickBooksLists"))
                {
                    // The match is an exact string compare, so a stored " 1" or "true" falls into
                    // default and hides the lists.
                    switch (QbEventHandler.CompanySettings["ShowQuickBooksLists"])
                    {
                        case "1":
                            mnuVQuickBooksLists.Checked = true;
                            break;
                        default:
                            mnuVQuickBooksLists.Checked = false;
                            break;
                    }
                }
                // Panel1 holds the tab control and the Refresh button. Setting it from the same
                // Checked value that the menu shows makes the two start in agreement.
                spltcMain.Panel1Collapsed = !mnuVQuickBooksLists.Checked;

                // btnCollapse_Click uses toTheRight while the map panel is shown, and at load the
                // map panel is expanded, so the three buttons are set to match.
                if (!spltcMain.Panel1Collapsed)
                {
                    btnCustomersCollapse.Image = Properties.Resources.toTheRight;
                    btnVendorsCollapse.Image = Properties.Resources.toTheRight;
                    btnEmployeesCollapse.Image = Properties.Resources.toTheRight;
                }

                // If the map cannot be loaded the form is closed. The foreground steps below still
                // run on the closing form.
                if (!LoadMap()) Close();
            }
            catch (Exception error)
            {
                // On an exception the form closes and returns before the foreground steps.
                Log.Add("#", error);
                // This is the same text LoadMap shows when Navigate throws. Here it covers any
                // exception from reading the settings, setting up the panels or LoadMap itself.
                MessageBox.Show("Unable to load the map. Please check the internet connection and try again.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
                return;
            }
            // The helper takes the window handle as an int, so the IntPtr is narrowed with ToInt32
            // before the call.
            UiCommunMethods.SetForegroundWindow(this.Handle.ToInt32());
            // The minimize-then-normal cycle runs only for a form with no Owner. An owned form is
            // left in the state its owner gave it.
            if (this.Owner == null)
            {
                // Going through Minimized and then Normal leaves the window in the Normal state
                // whatever state it opened in. A form that opened maximized, for example, ends up
                // restored.
                this.WindowState = FormWindowState.Minimized;
                this.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Called with null arguments. lvwLists_ItemSelectionChanged reads only the controls, so
        /// this is enough to recompute the menus for the newly shown tab.
        /// </summary>
        private void tabQuickBooksLists_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab indexes 0, 1 and 2 are Customers, Vendors and Employees, in the order the
            // designer adds the pages. Every handler in this class switches on those three values.
            lvwLists_ItemSelectionChanged(null, null);
        }

        /// <summary>
        /// Shared handler for the three View combos, and btnFind_Click also calls it directly with
        /// a null e. Index 3 is "Custom Filter", the only view that applies the Find text.
        /// txt*FindName holds the search term last applied to that tab's list.
        /// </summary>
        private void cboListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A null sender, or a sender that is not a ComboBox, skips the refill. The menus
                // are still recomputed and focus still moves to the map below.
                if (sender is ComboBox)
                {
                    ComboBox comboBox = sender as ComboBox;
                    // The switch works on the control's Name, trimmed and upper-cased. For example
                    // "cboCustomersView" becomes "CBOCUSTOMERSVIEW". A combo whose Name matches
                    // none of the three cases is refilled by nothing.
                    switch (comboBox.Name.Trim().ToUpperInvariant())
                    {
                        case "CBOCUSTOMERSVIEW":
                            // In Custom Filter the list is always refilled with the trimmed
                            // text-box value, which then becomes the remembered term. This is also
                            // how btnFind_Click re-runs a search without changing the view.
                            if (cboCustomersView.SelectedIndex == 3)
                            {
                                // Both branches fill with the trimmed box text. When it equals the
                                // remembered term, that term is the value passed. Example: a box
                                // holding "  acme " with a remembered "acme" gives
                                // FillCustomersList("acme") either way.
                                if (txtCustomersFind.Text.Trim() == txtCustomersFindName)
                                {
                                    FillCustomersList(txtCustomersFindName);
                                }
                                else FillCustomersList(txtCustomersFind.Text.Trim());
                                // The term is stored after the fill whether or not the query
                                // succeeded, so a later Refresh reloads with it.
                                txtCustomersFindName = txtCustomersFind.Text.Trim();
                            }
                            else
                            {
                                // Outside Custom Filter a refill happens only when the view really
                                // changed. cbo*ViewSelectedIndex starts at -1, so the first
                                // selection always fills the list. Leaving the custom view clears
                                // the remembered term.
                                if (cboCustomersView.SelectedIndex != cboCustomersViewSelectedIndex)
                                {
                                    // Example: moving from view 0 to view 1 refills with active
                                    // records only and no name filter, and the stored index then
                                    // becomes 1.
                                    FillCustomersList("");
                                }
                                txtCustomersFindName = "";
                            }
                            // Writing the remembered term back makes the box show what the list is
                            // filtered by. Unapplied typing is discarded, and the box is emptied
                            // for the non-custom views.
                            txtCustomersFind.Text = txtCustomersFindName;
                            // Recorded last, so the next call compares against the view whose rows
                            // are now in the list.
                            cboCustomersViewSelectedIndex = cboCustomersView.SelectedIndex;
                            break;
                        // The Vendors and Employees branches repeat the Customers branch with
                        // their own combo, Find box and remembered fields. A change to one branch
                        // usually needs the same change in the other two.
                        case "CBOVENDORSVIEW":
                            if (cboVendorsView.SelectedIndex == 3)
                            {
                                if (txtVendorsFind.Text.Trim() == txtVendorsFindName)
                                {
                                    FillVendorsList(txtVendorsFindName);
                                }
                                else FillVendorsList(txtVendorsFind.Text.Trim());
                                txtVendorsFindName = txtVendorsFind.Text.Trim();
                            }
                            else
                            {
                                if (cboVendorsView.SelectedIndex != cboVendorsViewSelectedIndex)
                                {
                                    FillVendorsList("");
                                }
                                txtVendorsFindName = "";
                            }
                            // The Find boxes have no TextChanged handler in the designer, so
                            // writing Text back here does not re-enter any handler.
                            txtVendorsFind.Text = txtVendorsFindName;
                            cboVendorsViewSelectedIndex = cboVendorsView.SelectedIndex;
                            break;
                        // The Employees branch follows the same two paths. In view 2, "Released
                        // Employees", the remembered term is cleared like any other non-custom
                        // view.
                        case "CBOEMPLOYEESVIEW":
                            if (cboEmployeesView.SelectedIndex == 3)
                            {
                                if (txtEmployeesFind.Text.Trim() == txtEmployeesFindName)
                                {
                                    FillEmployeesList(txtEmployeesFindName);
                                }
                                else FillEmployeesList(txtEmployeesFind.Text.Trim());
                                txtEmployeesFindName = txtEmployeesFind.Text.Trim();
                            }
                            else
                            {
                                if (cboEmployeesView.SelectedIndex != cboEmployeesViewSelectedIndex)
                                {
                                    FillEmployeesList("");
                                }
                                txtEmployeesFindName = "";
                            }
                            txtEmployeesFind.Text = txtEmployeesFindName;
                            cboEmployeesViewSelectedIndex = cboEmployeesView.SelectedIndex;
                            break;
                    }
                }
                // The list was just refilled, and the new items come with no selection, so the
                // shared Map/Call/Email menu items are recomputed.
                tabQuickBooksLists_SelectedIndexChanged(null, null);
                // Focus moves to the map browser, which takes it off the combo and the Find box
                // after every refill.
                brwMain.Focus();
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// ListViewSorter.Sort reads the clicked column's Tag for its comparison type, which the
        /// vendor and employee fills set.
        /// </summary>
        private void lvwLists_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Only lvwVendors and lvwEmployees subscribe to ColumnClick in the designer, and
            // FillCustomersList sets no column Tags.
            ListViewSorter.Sort(sender, e);
        }

        /// <summary>
        /// Maps the first selected row of the current tab. mnuMap_Click also calls it with null
        /// arguments, so it reads only tabQuickBooksLists and the list views and never uses sender
        /// or e.
        /// </summary>
        private void lvwLists_ItemActivate(object sender, EventArgs e)
        {
            try
            {
                string name = "";
                // The default is the same sentinel GetListAddress returns, so "nothing selected"
                // and "no address" take the same path below.
                string address = "Address is empty.";
                string phone = "";
                string email = "";
                // customerType is set from the tab even when nothing is selected. It is used only
                // when an address was found, since only then is the script called.
                string customerType = "";
                switch (tabQuickBooksLists.SelectedIndex)
                {
                    case 0:
                        customerType = "C";
                        // Only SelectedItems[0] is mapped. Any other selected rows are ignored
                        // here.
                        if (lvwCustomers.SelectedItems.Count > 0)
                        {
                            // The as-cast yields null for a Tag that is not a customer record.
                            // Every value then keeps its default, and the sentinel address leads
                            // to the information box.
                            ICustomerRet customer = lvwCustomers.SelectedItems[0].Tag as ICustomerRet;
                            if (customer != null)
                            {
                                // Name is read directly, while Phone and Email are checked for
                                // null first.
                                name = customer.Name.GetValue();
                                address = GetListAddress(customer);
                                // A missing phone or e-mail reaches the script as an empty string,
                                // never as null.
                                phone = customer.Phone != null ? customer.Phone.GetValue() : "";
                                email = customer.Email != null ? customer.Email.GetValue() : "";
                            }
                        }
                        break;
                    case 1:
                        customerType = "V";
                        if (lvwVendors.SelectedItems.Count > 0)
                        {
                            IVendorRet vendor = lvwVendors.SelectedItems[0].Tag as IVendorRet;
                            if (vendor != null)
                            {
                                name = vendor.Name.GetValue();
                                address = GetListAddress(vendor);
                                phone = vendor.Phone != null ? vendor.Phone.GetValue() : "";
                                email = vendor.Email != null ? vendor.Email.GetValue() : "";
                            }
                        }
                        break;
                    case 2:
                        customerType = "E";
                        if (lvwEmployees.SelectedItems.Count > 0)
                        {
                            IEmployeeRet employee = lvwEmployees.SelectedItems[0].Tag as IEmployeeRet;
                            if (employee != null)
                            {
                                name = employee.Name.GetValue();
                                address = GetListAddress(employee);
                                phone = employee.Phone != null ? employee.Phone.GetValue() : "";
                                email = employee.Email != null ? employee.Email.GetValue() : "";
                            }
                        }
                        break;
                }
                // This works only because GetListAddress and the initial value above use the same
                // literal. No selection, a Tag of another type, or an address with no usable
                // fields all end here as an information box, and the map script is not called.
                if (address == "Address is empty.")
                {
                    // The box is owned by this form, and the text it shows is the sentinel itself.
                    MessageBox.Show(this, address, "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    try
                    {
                        // The five arguments are passed by position to the "mapAddress" function
                        // of the page loaded by LoadMap. The order name, address, phone, email,
                        // type ("C", "V" or "E") has to match that function. The inner catch keeps
                        // a missing page or script error down to a log entry.
                        brwMain.Document.InvokeScript(
                                    "mapAddress",
                                    new object[]{
                                            name,
                                            address,
                                            phone,
                                            email,
                                            customerType}
                                );
                    }
                    catch (Exception error)
                    {
                        Log.Add("#", error);
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Keeps the main Actions menu items (mnuA*) and the list context-menu items (mnuM*) in
        /// step. Both are shared by all three tabs, so this runs on every tab switch and refill and
        /// reads the current tab rather than its arguments, which may be null.
        /// </summary>
        private void lvwLists_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // The three tab blocks differ only in the list view and the record interface they
                // use. In each one, a mnuA item and its mnuM twin always receive the same Text and
                // Enabled values.
                switch (tabQuickBooksLists.SelectedIndex)
                {
                    case 0:
                        switch (lvwCustomers.SelectedItems.Count)
                        {
                            // Nothing is selected, so every action is disabled and its caption
                            // reset.
                            case 0:
                                {
                                    // The '&' marks the access-key letter. The reset captions
                                    // match the designer's captions, so the mnemonics stay the
                                    // same between states.
                                    mnuAMap.Text = "&Map";
                                    mnuAMap.Enabled = false;
                                    mnuMMap.Text = "&Map";
                                    mnuMMap.Enabled = false;
                                    mnuACall.Text = "&Call";
                                    mnuACall.Enabled = false;
                                    mnuMCall.Text = "&Call";
                                    mnuMCall.Enabled = false;
                                    // The Conference items have no per-record caption, so only
                                    // Enabled changes for them in every state.
                                    mnuAStartConferenceWith.Enabled = false;
                                    mnuMStartConferenceWith.Enabled = false;
                                    mnuAEmail.Text = "&Email";
                                    mnuAEmail.Enabled = false;
                                    mnuMEmail.Text = "&Email";
                                    mnuMEmail.Enabled = false;
                                }
                                break;
                            // One selection allows Map and never Conference. Call is enabled only
                            // when the record has a Phone, and Email only when it has an Email.
                            case 1:
                                // Call, Email and Conference are first reset and disabled, and are
                                // then turned on one by one. A record without a Phone therefore
                                // cannot keep a Call item that an earlier selection enabled.
                                mnuAStartConferenceWith.Enabled = false;
                                mnuMStartConferenceWith.Enabled = false;
                                mnuACall.Text = mnuMCall.Text = "&Call";
                                mnuACall.Enabled = mnuMCall.Enabled = false;
                                mnuAEmail.Text = mnuMEmail.Text = "&Email";
                                mnuAEmail.Enabled = mnuMEmail.Enabled = false;
                                // The Map items are not reset above. When the Tag is not a
                                // customer record, they keep the text and state they had before.
                                ICustomerRet customer = lvwCustomers.SelectedItems[0].Tag as ICustomerRet;
                                if (customer != null)
                                {
                                    // Example: a customer named "Acme" gives "&Map Acme", "&Call
                                    // to Acme" and "&Email to Acme ...". An '&' inside the name is
                                    // itself read as an access-key marker by the menu.
                                    mnuAMap.Text = string.Format("&Map {0}", customer.Name.GetValue());
                                    mnuAMap.Enabled = true;
                                    mnuMMap.Text = string.Format("&Map {0}", customer.Name.GetValue());
                                    mnuMMap.Enabled = true;
                                    if (customer.Phone != null)
                                    {
                                        mnuACall.Text = string.Format("&Call to {0}", customer.Name.GetValue());
                                        mnuACall.Enabled = true;
                                        mnuMCall.Text = string.Format("&Call to {0}", customer.Name.GetValue());
                                        mnuMCall.Enabled = true;
                                    }
                                    if (customer.Email != null)
                                    {
                                        mnuAEmail.Text = string.Format("&Email to {0} ...", customer.Name.GetValue());
                                        mnuAEmail.Enabled = true;
                                        mnuMEmail.Text = string.Format("&Email to {0} ...", customer.Name.GetValue());
                                        mnuMEmail.Enabled = true;
                                    }
                                }
                                break;
                            // Two or more selections disable Map and Call, which act on one
                            // record, and enable Conference and Email, which take every selected
                            // row.
                            default:
                                {
                                    mnuAMap.Text = "&Map";
                                    mnuAMap.Enabled = false;
                                    mnuMMap.Text = "&Map";
                                    mnuMMap.Enabled = false;
                                    mnuACall.Text = "&Call";
                                    mnuACall.Enabled = false;
                                    mnuMCall.Text = "&Call";
                                    mnuMCall.Enabled = false;
                                    mnuAStartConferenceWith.Enabled = true;
                                    mnuMStartConferenceWith.Enabled = true;
                                    // The multi-row caption carries no name, because several
                                    // records are involved. Email is enabled even if none of the
                                    // selected rows has an address, and mnuEmail_Click sorts that
                                    // out.
                                    mnuAEmail.Text = "&Email to ...";
                                    mnuAEmail.Enabled = true;
                                    mnuMEmail.Text = "&Email to ...";
                                    mnuMEmail.Enabled = true;
                                }
                                break;
                        }
                        break;
                    case 1:
                        // The vendor states follow the customer block: none disables everything,
                        // one enables Map and, depending on the record, Call and Email, and
                        // several enable Conference and Email.
                        switch (lvwVendors.SelectedItems.Count)
                        {
                            case 0:
                                {
                                    mnuAMap.Text = "&Map";
                                    mnuAMap.Enabled = false;
                                    mnuMMap.Text = "&Map";
                                    mnuMMap.Enabled = false;
                                    mnuACall.Text = "&Call";
                                    mnuACall.Enabled = false;
                                    mnuMCall.Text = "&Call";
                                    mnuMCall.Enabled = false;
                                    mnuAStartConferenceWith.Enabled = false;
                                    mnuMStartConferenceWith.Enabled = false;
                                    mnuAEmail.Text = "&Email";
                                    mnuAEmail.Enabled = false;
                                    mnuMEmail.Text = "&Email";
                                    mnuMEmail.Enabled = false;
                                }
                                break;
                            case 1:
                                mnuAStartConferenceWith.Enabled = false;
                                mnuMStartConferenceWith.Enabled = false;
                                mnuACall.Text = mnuMCall.Text = "&Call";
                                mnuACall.Enabled = mnuMCall.Enabled = false;
                                mnuAEmail.Text = mnuMEmail.Text = "&Email";
                                mnuAEmail.Enabled = mnuMEmail.Enabled = false;
                                // As with customers, a Tag that is not a vendor record leaves the
                                // Map items as they were.
                                IVendorRet vendor = lvwVendors.SelectedItems[0].Tag as IVendorRet;
                                if (vendor != null)
                                {
                                    mnuAMap.Text = string.Format("&Map {0}", vendor.Name.GetValue());
                                    mnuAMap.Enabled = true;
                                    mnuMMap.Text = string.Format("&Map {0}", vendor.Name.GetValue());
                                    mnuMMap.Enabled = true;
                                    if (vendor.Phone != null)
                                    {
                                        mnuACall.Text = string.Format("&Call to {0}", vendor.Name.GetValue());
                                        mnuACall.Enabled = true;
                                        mnuMCall.Text = string.Format("&Call to {0}", vendor.Name.GetValue());
                                        mnuMCall.Enabled = true;
                                    }
                                    if (vendor.Email != null)
                                    {
                                        mnuAEmail.Text = string.Format("&Email to {0} ...", vendor.Name.GetValue());
                                        mnuAEmail.Enabled = true;
                                        mnuMEmail.Text = string.Format("&Email to {0} ...", vendor.Name.GetValue());
                                        mnuMEmail.Enabled = true;
                                    }
                                }
                                break;
                            default:
                                {
                                    mnuAMap.Text = "&Map";
                                    mnuAMap.Enabled = false;
                                    mnuMMap.Text = "&Map";
                                    mnuMMap.Enabled = false;
                                    mnuACall.Text = "&Call";
                                    mnuACall.Enabled = false;
                                    mnuMCall.Text = "&Call";
                                    mnuMCall.Enabled = false;
                                    mnuAStartConferenceWith.Enabled = true;
                                    mnuMStartConferenceWith.Enabled = true;
                                    mnuAEmail.Text = "&Email to ...";
                                    mnuAEmail.Enabled = true;
                                    mnuMEmail.Text = "&Email to ...";
                                    mnuMEmail.Enabled = true;
                                }
                                break;
                        }
                        break;
                    case 2:
                        // The employee states follow the same three cases, using lvwEmployees and
                        // IEmployeeRet.
                        switch (lvwEmployees.SelectedItems.Count)
                        {
                            case 0:
                                {
                                    mnuAMap.Text = "&Map";
                                    mnuAMap.Enabled = false;
                                    mnuMMap.Text = "&Map";
                                    mnuMMap.Enabled = false;
                                    mnuACall.Text = "&Call";
                                    mnuACall.Enabled = false;
                                    mnuMCall.Text = "&Call";
                                    mnuMCall.Enabled = false;
                                    mnuAStartConferenceWith.Enabled = false;
                                    mnuMStartConferenceWith.Enabled = false;
                                    mnuAEmail.Text = "&Email";
                                    mnuAEmail.Enabled = false;
                                    mnuMEmail.Text = "&Email";
                                    mnuMEmail.Enabled = false;
                                }
                                break;
                            case 1:
                                mnuAStartConferenceWith.Enabled = false;
                                mnuMStartConferenceWith.Enabled = false;
                                mnuACall.Text = mnuMCall.Text = "&Call";
                                mnuACall.Enabled = mnuMCall.Enabled = false;
                                mnuAEmail.Text = mnuMEmail.Text = "&Email";
                                mnuAEmail.Enabled = mnuMEmail.Enabled = false;
                                IEmployeeRet employee = lvwEmployees.SelectedItems[0].Tag as IEmployeeRet;
                                if (employee != null)
                                {
                                    mnuAMap.Text = string.Format("&Map {0}", employee.Name.GetValue());
                                    mnuAMap.Enabled = true;
                                    mnuMMap.Text = string.Format("&Map {0}", employee.Name.GetValue());
                                    mnuMMap.Enabled = true;
                                    if (employee.Phone != null)
                                    {
                                        mnuACall.Text = string.Format("&Call to {0}", employee.Name.GetValue());
                                        mnuACall.Enabled = true;
                                        mnuMCall.Text = string.Format("&Call to {0}", employee.Name.GetValue());
                                        mnuMCall.Enabled = true;
                                    }
                                    if (employee.Email != null)
                                    {
                                        mnuAEmail.Text = string.Format("&Email to {0} ...", employee.Name.GetValue());
                                        mnuAEmail.Enabled = true;
                                        mnuMEmail.Text = string.Format("&Email to {0} ...", employee.Name.GetValue());
                                        mnuMEmail.Enabled = true;
                                    }
                                }
                                break;
                            default:
                                {
                                    mnuAMap.Text = "&Map";
                                    mnuAMap.Enabled = false;
                                    mnuMMap.Text = "&Map";
                                    mnuMMap.Enabled = false;
                                    mnuACall.Text = "&Call";
                                    mnuACall.Enabled = false;
                                    mnuMCall.Text = "&Call";
                                    mnuMCall.Enabled = false;
                                    mnuAStartConferenceWith.Enabled = true;
                                    mnuMStartConferenceWith.Enabled = true;
                                    mnuAEmail.Text = "&Email to ...";
                                    mnuAEmail.Enabled = true;
                                    mnuMEmail.Text = "&Email to ...";
                                    mnuMEmail.Enabled = true;
                                }
                                break;
                        }
                        break;
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// All three tabs' buttons toggle the map panel (Panel2) and get the same arrow image,
        /// because any of them may be the one visible.
        /// </summary>
        private void btnCollapse_Click(object sender, EventArgs e)
        {
            try
            {
                // Panel2 holds the web browser. When it collapses, the lists side fills the whole
                // split container.
                spltcMain.Panel2Collapsed = !spltcMain.Panel2Collapsed;
                // toTheLeft is shown while the map is hidden, and toTheRight while it is visible.
                if (spltcMain.Panel2Collapsed)
                {
                    btnCustomersCollapse.Image = Properties.Resources.toTheLeft;
                    btnVendorsCollapse.Image = Properties.Resources.toTheLeft;
                    btnEmployeesCollapse.Image = Properties.Resources.toTheLeft;
                }
                else
                {
                    btnCustomersCollapse.Image = Properties.Resources.toTheRight;
                    btnVendorsCollapse.Image = Properties.Resources.toTheRight;
                    btnEmployeesCollapse.Image = Properties.Resources.toTheRight;
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Shared by the three Find buttons. It acts on the selected tab, not on the button that
        /// raised it, and the search itself always runs through cboListView_SelectedIndexChanged
        /// with Custom Filter (index 3) chosen on that tab's combo.
        /// </summary>
        private void btnFind_Click(object sender, EventArgs e)
        {
            try
            {
                switch (tabQuickBooksLists.SelectedIndex)
                {
                    case 0:
                        {
                            // Whitespace-only text counts as empty. The box is cleared and
                            // focused, and no query runs.
                            if (txtCustomersFind.Text.Trim() == "")
                            {
                                MessageBox.Show(this, "No text to search for.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                txtCustomersFind.Text = "";
                                txtCustomersFind.Focus();
                            }
                            else
                            {
                                // If Custom Filter is already selected, assigning index 3 again
                                // raises no SelectedIndexChanged event, so the handler is called
                                // directly. Otherwise setting the index fires the handler, and the
                                // handler does the refill.
                                if (cboCustomersView.SelectedIndex == 3)
                                {
                                    cboListView_SelectedIndexChanged(cboCustomersView, null);
                                }
                                else cboCustomersView.SelectedIndex = 3;
                            }
                        }
                        break;
                    case 1:
                        {

                            // The vendor case applies the same empty check and the same two ways
                            // into the combo handler.
                            if (txtVendorsFind.Text.Trim() == "")
                            {
                                MessageBox.Show(this, "No text to search for.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                txtVendorsFind.Text = "";
                                txtVendorsFind.Focus();
                            }
                            else
                            {
                                if (cboVendorsView.SelectedIndex == 3)
                                {
                                    cboListView_SelectedIndexChanged(cboVendorsView, null);
                                }
                                else cboVendorsView.SelectedIndex = 3;
                            }
                        }
                        break;
                    case 2:
                        {

                            // The employee case repeats these steps. Choosing index 3 there
                            // selects that combo's "Custom Filter" entry.
                            if (txtEmployeesFind.Text.Trim() == "")
                            {
                                MessageBox.Show(this, "No text to search for.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                txtEmployeesFind.Text = "";
                                txtEmployeesFind.Focus();
                            }
                            else
                            {
                                if (cboEmployeesView.SelectedIndex == 3)
                                {
                                    cboListView_SelectedIndexChanged(cboEmployeesView, null);
                                }
                                else cboEmployeesView.SelectedIndex = 3;
                            }
                        }
                        break;
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Reloads only the list on the current tab. It calls the fill method directly, so the
        /// current view index and the remembered term are reused as they are, and the combo handler
        /// is not involved.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                switch (tabQuickBooksLists.SelectedIndex)
                {
                    case 0:
                        {
                            // Restores the text box to the last applied term before refilling, so
                            // Refresh reloads the current view and ignores any unapplied edit in
                            // the Find box.
                            txtCustomersFind.Text = txtCustomersFindName;
                            // Outside Custom Filter the remembered term is "", so the box is
                            // emptied and the view reloads without a name filter.
                            FillCustomersList(txtCustomersFindName);
                        }
                        break;
                    case 1:
                        {

                            txtVendorsFind.Text = txtVendorsFindName;
                            FillVendorsList(txtVendorsFindName);
                        }
                        break;
                    case 2:
                        {

                            txtEmployeesFind.Text = txtEmployeesFindName;
                            FillEmployeesList(txtEmployeesFindName);
                        }
                        break;
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Close raises FormClosing, so the lists-panel setting is saved on this path as well.
        /// </summary>
        private void mnuFExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The menu item is checked and unchecked here, not by the item itself. The old Checked
        /// value becomes Panel1Collapsed, so collapsing and unchecking always happen together, and
        /// FrmMain_FormClosing saves the new state.
        /// </summary>
        private void mnuVQuickBooksLists_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a ToolStripMenuItem sender flips the panel and the check. Any other sender
                // leaves both as they are, and only the images below may change.
                if (sender is ToolStripMenuItem)
                {
                    ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
                    spltcMain.Panel1Collapsed = menuItem.Checked;
                    menuItem.Checked = !menuItem.Checked;
                }
                // When the lists come back into view, the arrows are reset to toTheRight, the
                // image btnCollapse_Click uses while the map panel is shown.
                if (!spltcMain.Panel1Collapsed)
                {
                    btnCustomersCollapse.Image = Properties.Resources.toTheRight;
                    btnVendorsCollapse.Image = Properties.Resources.toTheRight;
                    btnEmployeesCollapse.Image = Properties.Resources.toTheRight;
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Both Map items route here: the one in the Actions menu and the one in the list context
        /// menu.
        /// </summary>
        private void mnuMap_Click(object sender, EventArgs e)
        {
            lvwLists_ItemActivate(null, null);
        }

        /// <summary>
        /// Wired to both Refresh Map (F5) in the Actions menu and Clear Map in the list context
        /// menu. Both run the same reload, including the ping-and-retry loop.
        /// </summary>
        private void mnuARefreshMap_Click(object sender, EventArgs e)
        {
            LoadMap();
        }

        /// <summary>
        /// Shared by both Call items and both Conference items. Every selected row on the current
        /// tab with a Phone value becomes a member of one skype: URI, with members joined by ";"
        /// and each phone trimmed. Example: two rows with phones "A" and "B" start "skype:A;B".
        /// </summary>
        private void mnuCall_Click(object sender, EventArgs e)
        {
            try
            {
                // Set once a member is appended. It gates the separator and the final
                // Process.Start.
                bool hasMembers = false;
                // Only phone values go into the builder. Names never appear in the URI.
                StringBuilder members = new StringBuilder();
                switch (tabQuickBooksLists.SelectedIndex)
                {
                    case 0:
                        // A count of 0 shows a prompt and leaves hasMembers false, so nothing is
                        // launched.
                        switch (lvwCustomers.SelectedItems.Count)
                        {
                            case 0:
                                MessageBox.Show(this, "Please select at least one customer.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                break;
                            case 1:
                                ICustomerRet customer = lvwCustomers.SelectedItems[0].Tag as ICustomerRet;
                                // A single row without a Phone adds nothing, so the method ends
                                // without a launch and without a message.
                                if (customer != null && customer.Phone != null)
                                {
                                    hasMembers = true;
                                    // Trim strips only the outer spaces. Example: " 555 0100 " is
                                    // appended as "555 0100", with the inner space kept.
                                    members.Append(customer.Phone.GetValue().Trim());
                                }
                                break;
                            default:
                                {
                                    int i = 0;
                                    // Rows are taken in SelectedItems order, which becomes the
                                    // order of the members in the URI.
                                    foreach (ListViewItem item in lvwCustomers.SelectedItems)
                                    {
                                        ICustomerRet customerMember = item.Tag as ICustomerRet;
                                        if (customerMember != null && customerMember.Phone != null)
                                        {
                                            i++;
                                            // The count includes only rows that have a phone, so
                                            // rows without one neither count toward the limit of 9
                                            // nor appear in the URI. When a tenth phone is reached
                                            // the method returns before anything is launched.
                                            if (i > 9)
                                            {
                                                MessageBox.Show(this, "No more than 9 members are allowed.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                return;
                                            }
                                            if (hasMembers)
                                            {
                                                members.Append(";");
                                            }
                                            hasMembers = true;
                                            members.Append(customerMember.Phone.GetValue().Trim());
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                    case 1:
                        {
                            // The vendor case applies the customer rules unchanged: a prompt for
                            // no selection, one phone for one row, and up to nine joined phones
                            // for several rows.
                            switch (lvwVendors.SelectedItems.Count)
                            {
                                case 0:
                                    MessageBox.Show(this, "Please select at least one vendor.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    break;
                                case 1:
                                    IVendorRet vendor = lvwVendors.SelectedItems[0].Tag as IVendorRet;
                                    if (vendor != null && vendor.Phone != null)
                                    {
                                        hasMembers = true;
                                        members.Append(vendor.Phone.GetValue().Trim());
                                    }
                                    break;
                                default:
                                    {
                                        int i = 0;
                                        foreach (ListViewItem item in lvwVendors.SelectedItems)
                                        {
                                            IVendorRet vendorMember = item.Tag as IVendorRet;
                                            if (vendorMember != null && vendorMember.Phone != null)
                                            {
                                                i++;
                                                if (i > 9)
                                                {
                                                    MessageBox.Show(this, "No more than 9 members are allowed.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                    return;
                                                }
                                                if (hasMembers)
                                                {
                                                    members.Append(";");
                                                }
                                                hasMembers = true;
                                                members.Append(vendorMember.Phone.GetValue().Trim());
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case 2:
                        {
                            // The employee case follows the same three counts with IEmployeeRet
                            // records.
                            switch (lvwEmployees.SelectedItems.Count)
                            {
                                case 0:
                                    MessageBox.Show(this, "Please select at least one employee.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    break;
                                case 1:
                                    IEmployeeRet employee = lvwEmployees.SelectedItems[0].Tag as IEmployeeRet;
                                    if (employee != null && employee.Phone != null)
                                    {
                                        hasMembers = true;
                                        members.Append(employee.Phone.GetValue().Trim());
                                    }
                                    break;
                                default:
                                    {
                                        int i = 0;
                                        foreach (ListViewItem item in lvwEmployees.SelectedItems)
                                        {
                                            IEmployeeRet employeeMember = item.Tag as IEmployeeRet;
                                            if (employeeMember != null && employeeMember.Phone != null)
                                            {
                                                i++;
                                                if (i > 9)
                                                {
                                                    MessageBox.Show(this, "No more than 9 members are allowed.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                    return;
                                                }
                                                if (hasMembers)
                                                {
                                                    members.Append(";");
                                                }
                                                hasMembers = true;
                                                members.Append(employeeMember.Phone.GetValue().Trim());
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
                // hasMembers is false after an empty selection, after one row with no Phone, or
                // after several rows where none has a Phone. Of these, only the empty selection
                // shows a message.
                if (hasMembers)
                {
                    try
                    {
                        // Process.Start on a "skype:" URI goes to whatever handler is registered
                        // for that scheme. Any failure to start is reported as Skype not being
                        // installed.
                        System.Diagnostics.Process.Start(string.Format("skype:{0}", members.ToString()));
                    }
                    catch (Exception error)
                    {
                        Log.Add("#", error);
                        MessageBox.Show(this, "In order to execute calls, you need to install Skype 4.1 or higher.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Collects the e-mail addresses of every selected row on the current tab and opens a
        /// mailto: link. A preloader dialog stays up while the addresses are checked. It is hidden
        /// before each message box and always closed in finally, including on the early returns.
        /// </summary>
        private void mnuEmail_Click(object sender, EventArgs e)
        {
            // The preloader is created and shown before the try. It is therefore open during the
            // whole scan, and the finally block below is what closes it.
            DlgPreloader dlg = new DlgPreloader();
            dlg.Show();
            dlg.Message = null;
            try
            {
                // Holds only addresses that passed validation, already joined with their
                // separators.
                StringBuilder emailAddresses = new StringBuilder();
                // hasEmailAddresses means at least one valid address was appended.
                // emailAddressExists turns false if any selected row has no Email.
                // invalidEmailAddressExists records any address that failed validation. The three
                // flags together pick the prompt below.
                bool hasEmailAddresses = false;
                bool emailAddressExists = true;
                bool invalidEmailAddressExists = false;
                switch (tabQuickBooksLists.SelectedIndex)
                {
                    case 0:
                        {
                            if (lvwCustomers.SelectedItems.Count == 0)
                            {
                                dlg.Hide();
                                MessageBox.Show(this, "Please select at least one customer.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return;
                            }
                            foreach (ListViewItem item in lvwCustomers.SelectedItems)
                            {
                                ICustomerRet customer = item.Tag as ICustomerRet;
                                // A Tag of another type is skipped and changes none of the three
                                // flags.
                                if (customer != null)
                                {
                                    // A null Email marks the batch as incomplete, but the loop
                                    // goes on with the remaining rows.
                                    if (customer.Email == null) emailAddressExists = false;
                                    else
                                    {
                                        string emailAddress = customer.Email.GetValue();
                                        // The address is passed by ref, and the value left in
                                        // emailAddress after the call is the one appended.
                                        if (EmailHelper.IsEmailAddressValid(ref emailAddress))
                                        {
                                            // Addresses are joined with "; ". Example: "a@x",
                                            // "b@y" becomes "mailto:a@x; b@y".
                                            emailAddresses.Append((hasEmailAddresses ? string.Format("; {0}", emailAddress) : string.Format("{0}", emailAddress)));
                                            hasEmailAddresses = true;
                                        }
                                        else
                                        {
                                            // An invalid address is left out, but valid addresses
                                            // in later rows are still appended.
                                            invalidEmailAddressExists = true;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 1:
                        {
                            if (lvwVendors.SelectedItems.Count == 0)
                            {
                                dlg.Hide();
                                MessageBox.Show(this, "Please select at least one vendor.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return;
                            }
                            // The vendor loop applies the customer rules unchanged, using the
                            // vendor record's Email.
                            foreach (ListViewItem item in lvwVendors.SelectedItems)
                            {
                                IVendorRet vendor = item.Tag as IVendorRet;
                                if (vendor != null)
                                {
                                    if (vendor.Email == null) emailAddressExists = false;
                                    else
                                    {
                                        string emailAddress = vendor.Email.GetValue();
                                        if (EmailHelper.IsEmailAddressValid(ref emailAddress))
                                        {
                                            emailAddresses.Append((hasEmailAddresses ? string.Format("; {0}", emailAddress) : string.Format("{0}", emailAddress)));
                                            hasEmailAddresses = true;
                                        }
                                        else
                                        {
                                            invalidEmailAddressExists = true;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case 2:
                        {
                            if (lvwEmployees.SelectedItems.Count == 0)
                            {
                                dlg.Hide();
                                MessageBox.Show(this, "Please select at least one employee.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return;
                            }
                            // The employee loop applies the same rules, using the employee
                            // record's Email.
                            foreach (ListViewItem item in lvwEmployees.SelectedItems)
                            {
                                IEmployeeRet employee = item.Tag as IEmployeeRet;
                                if (employee != null)
                                {
                                    if (employee.Email == null) emailAddressExists = false;
                                    else
                                    {
                                        string emailAddress = employee.Email.GetValue();
                                        if (EmailHelper.IsEmailAddressValid(ref emailAddress))
                                        {
                                            emailAddresses.Append((hasEmailAddresses ? string.Format("; {0}", emailAddress) : string.Format("{0}", emailAddress)));
                                            hasEmailAddresses = true;
                                        }
                                        else
                                        {
                                            invalidEmailAddressExists = true;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }

                // With at least one valid address, the mail client opens at once when every row
                // had a valid address. Otherwise the user is asked first. With no valid address
                // nothing is launched and only a notice is shown.
                if (hasEmailAddresses)
                {
                    // Example: three selected rows with a valid address, an invalid address and
                    // another valid address. All three flags are then true, so the Yes/No prompt
                    // below runs with the two valid addresses joined.
                    if (emailAddressExists)
                    {
                        if (invalidEmailAddressExists)
                        {
                            dlg.Hide();
                            if (MessageBox.Show(this, "Some addresses are invalid.\n\nContinue anyway?", "Map and Call Integration", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(string.Format("mailto:{0}", emailAddresses.ToString()));
                                }
                                catch (Exception error)
                                {
                                    Log.Add("#", error);
                                    MessageBox.Show(this, "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }

                        }
                        else
                        {
                            try
                            {
                                System.Diagnostics.Process.Start(string.Format("mailto:{0}", emailAddresses.ToString()));
                            }
                            catch (Exception error)
                            {
                                Log.Add("#", error);
                                MessageBox.Show(this, "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                        }
                    }
                    else
                    {
                        // The prompt text depends on the tab and on whether invalid addresses were
                        // also found, besides the missing ones.
                        string selectMessage = "";

                        if (invalidEmailAddressExists)
                        {
                            // The tab index only chooses the noun in the prompt: customers,
                            // vendors or employees.
                            switch (tabQuickBooksLists.SelectedIndex)
                            {
                                case 0:
                                    selectMessage = "Some customers do not have email addresses and others are invalid.\n\nContinue anyway?";
                                    break;
                                case 1:
                                    selectMessage = "Some vendors do not have email addresses and others are invalid.\n\nContinue anyway?";
                                    break;
                                case 2:
                                    selectMessage = "Some employees do not have email addresses and others are invalid.\n\nContinue anyway?";
                                    break;
                            }
                            dlg.Hide();
                            // Yes opens the mail client with only the valid addresses. No ends the
                            // method with nothing launched.
                            if (MessageBox.Show(this, selectMessage, "Map and Call Integration", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(string.Format("mailto:{0}", emailAddresses.ToString()));
                                }
                                catch (Exception error)
                                {
                                    Log.Add("#", error);
                                    MessageBox.Show(this, "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }

                        }
                        else
                        {
                            switch (tabQuickBooksLists.SelectedIndex)
                            {
                                case 0:
                                    selectMessage = "Some customers do not have email addresses.\n\nContinue anyway?";
                                    break;
                                case 1:
                                    selectMessage = "Some vendors do not have email addresses.\n\nContinue anyway?";
                                    break;
                                case 2:
                                    selectMessage = "Some employees do not have email addresses.\n\nContinue anyway?";
                                    break;
                            }
                            dlg.Hide();
                            if (MessageBox.Show(this, selectMessage, "Map and Call Integration", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(string.Format("mailto:{0}", emailAddresses.ToString()));
                                }
                                catch (Exception error)
                                {
                                    Log.Add("#", error);
                                    MessageBox.Show(this, "In order to send emails, you need to install Outlook Express or Microsoft Office Outlook.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                    }
                }
                else
                {

                    // No valid address but no missing or invalid ones either happens only when no
                    // selected Tag matched the tab's type. In that case nothing is shown.
                    if (emailAddressExists)
                    {
                        // With only invalid addresses there is nothing to send, so a plain notice
                        // is shown instead of a prompt.
                        if (invalidEmailAddressExists)
                        {
                            dlg.Hide();
                            MessageBox.Show(this, "Some addresses are invalid.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        string selectMessage = "";
                        if (invalidEmailAddressExists)
                        {
                            switch (tabQuickBooksLists.SelectedIndex)
                            {
                                case 0:
                                    selectMessage = "Some customers do not have email addresses and others are invalid.\n\nContinue anyway?";
                                    break;
                                case 1:
                                    selectMessage = "Some vendors do not have email addresses and others are invalid.\n\nContinue anyway?";
                                    break;
                                case 2:
                                    selectMessage = "Some employees do not have email addresses and others are invalid.\n\nContinue anyway?";
                                    break;
                            }
                            dlg.Hide();
                            // Shown with an OK button only, so the method ends after it and
                            // nothing is launched.
                            MessageBox.Show(this, selectMessage, "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            switch (tabQuickBooksLists.SelectedIndex)
                            {
                                case 0:
                                    selectMessage = "Some customers do not have email addresses.\n\nContinue anyway?";
                                    break;
                                case 1:
                                    selectMessage = "Some vendors do not have email addresses.\n\nContinue anyway?";
                                    break;
                                case 2:
                                    selectMessage = "Some employees do not have email addresses.\n\nContinue anyway?";
                                    break;
                            }
                            dlg.Hide();
                            // The same OK-only notice is used when rows lack addresses and no
                            // address at all passed validation.
                            MessageBox.Show(this, selectMessage, "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }

            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
            finally
            {
                dlg.ClosePreloader();
            }
        }

        /// <summary>
        /// Runs from F1 or from the Help menu item. A new QbEventHandler is created for each call,
        /// and its Help method is invoked.
        /// </summary>
        private void mnuMapAndCallIntegrationUserGuide_Click(object sender, EventArgs e)
        {
            new QbEventHandler().Help();
        }

        private void mnuHAboutMapAndCallIntegration_Click(object sender, EventArgs e)
        {
            try
            {
                // A new About dialog is created on each click, shown modally, owned by this form,
                // and disposed when it closes.
                dlgAbout = new DlgAbout();
                dlgAbout.ShowDialog(this);
                dlgAbout.Dispose();
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
        }

        /// <summary>
        /// Pings the map host, with a 5-second timeout per try, until it answers or the user picks
        /// Cancel in the Retry dialog. An exception from Send counts as a failed ping. Returns
        /// false when the user cancels or Navigate throws. FrmMain_Load closes the form on false,
        /// and mnuARefreshMap_Click ignores the result.
        /// </summary>
        private bool LoadMap()
        {
            try
            {
                // Every pass through the loop assigns this before any break, so the starting value
                // is never what decides the result.
                bool mapExists = true;
                while (true)
                {
                    Ping mapPing = new Ping();
                    // Stays null when Send throws, and the check below treats that the same as a
                    // failed reply.
                    PingReply mapPingReply = null;

                    try
                    {
                        mapPingReply = mapPing.Send("mapandcallintegration.plugin-vendor.example", 5000);
                    }
                    catch { }

                    // Any status other than Success, such as TimedOut, counts as a failure and
                    // leads to the Retry prompt.
                    if (mapPingReply != null && mapPingReply.Status == IPStatus.Success)
                    {
                        mapExists = true;
                        // The break leaves mapExists true, which the check below relies on to
                        // navigate.
                        break;
                    }
                    else
                    {
                        // Set false before asking, so that Cancel leaves the loop with the value
                        // that makes the method return false.
                        mapExists = false;
                        // The box has no owner. Retry pings again, while Cancel, or closing the
                        // box, returns Cancel and ends the loop.
                        if (MessageBox.Show("Please establish the internet connection in order to load the map.", "Map and Call Integration", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Retry)
                        {
                            break;
                        }
                    }
                }
                if (mapExists)
                {
                    try
                    {
                        // Navigate starts the load and returns before the page finishes, so a true
                        // result means the load was started. Until the page is ready, InvokeScript
                        // calls in lvwLists_ItemActivate can fail inside its inner catch.
                        brwMain.Navigate("mapandcallintegration.plugin-vendor.example/default.htm");
                    }
                    catch (Exception error)
                    {
                        Log.Add("#", error);
                        MessageBox.Show("Unable to load the map. Please check the internet connection and try again.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                }
                else return false;
                return true;
            }
            catch (Exception error)
            {
                Log.Add("#", error);
                return false;
            }
        }

        /// <summary>
        /// Builds a one-line address for the map from a QBFC customer, vendor or employee. The
        /// result is either the literal "Address is empty." or the joined parts, each followed by
        /// one space. Callers compare against that exact literal, so it must stay the same here, in
        /// lvwLists_ItemActivate and in every builder below. An object that matches none of the
        /// three interfaces falls through every block and gets the literal back.
        /// </summary>
        private string GetListAddress(object list)
        {
            // for Customer
            ICustomerRet customer = list as ICustomerRet;
            // Each branch returns once its builder holds more than the seed. Otherwise control
            // falls through to the next cast, which yields null for the same object, and finally
            // reaches the literal at the end.
            if (customer != null)
            {
                // The builder is seeded with the literal, so that checking for "no part appended"
                // is a plain string compare. Example: Addr1 "12 Main St" and City "Springfield"
                // give "Address is empty.12 Main St Springfield ", and the Replace below turns
                // that into "12 Main St Springfield " with the trailing space kept.
                StringBuilder customerAddress = new StringBuilder("Address is empty.");
                // A null BillAddress leaves the seed untouched, so the branch falls through.
                if (customer.BillAddress != null)
                {
                    // Only one street line is used. Addr2 wins when present and Addr1 is read only
                    // when Addr2 is null. Other address lines are never read.
                    if (customer.BillAddress.Addr2 != null)
                    {
                        customerAddress.Append(string.Format("{0} ", customer.BillAddress.Addr2.GetValue()));
                    }
                    else if (customer.BillAddress.Addr1 != null)
                    {
                        customerAddress.Append(string.Format("{0} ", customer.BillAddress.Addr1.GetValue()));
                    }

                    if (customer.BillAddress.City != null)
                    {
                        // City, State and PostalCode are each appended when present, in that
                        // order, and each is followed by one space.
                        customerAddress.Append(string.Format("{0} ", customer.BillAddress.City.GetValue()));
                    }
                    if (customer.BillAddress.State != null)
                    {
                        customerAddress.Append(string.Format("{0} ", customer.BillAddress.State.GetValue()));
                    }
                    if (customer.BillAddress.PostalCode != null)
                    {
                        customerAddress.Append(string.Format("{0} ", customer.BillAddress.PostalCode.GetValue()));
                    }
                }
                if (customerAddress.ToString() != "Address is empty.")
                {
                    // Removing the seed leaves only the appended parts. A customer with a
                    // BillAddress whose fields are all null still ends up at the literal returned
                    // at the end.
                    return customerAddress.ToString().Replace("Address is empty.", "");
                }
            }

            // for Vendor
            IVendorRet vendor = list as IVendorRet;
            // The vendor branch applies the same rules to VendorAddress.
            if (vendor != null)
            {
                StringBuilder vendorAddress = new StringBuilder("Address is empty.");
                if (vendor.VendorAddress != null)
                {
                    if (vendor.VendorAddress.Addr2 != null)
                    {
                        vendorAddress.Append(string.Format("{0} ", vendor.VendorAddress.Addr2.GetValue()));
                    }
                    else if (vendor.VendorAddress.Addr1 != null)
                    {
                        vendorAddress.Append(string.Format("{0} ", vendor.VendorAddress.Addr1.GetValue()));
                    }

                    if (vendor.VendorAddress.City != null)
                    {
                        vendorAddress.Append(string.Format("{0} ", vendor.VendorAddress.City.GetValue()));
                    }
                    if (vendor.VendorAddress.State != null)
                    {
                        vendorAddress.Append(string.Format("{0} ", vendor.VendorAddress.State.GetValue()));
                    }
                    if (vendor.VendorAddress.PostalCode != null)
                    {
                        vendorAddress.Append(string.Format("{0} ", vendor.VendorAddress.PostalCode.GetValue()));
                    }
                }
                if (vendorAddress.ToString() != "Address is empty.")
                {
                    // Replace removes every occurrence of the literal, including one that appears
                    // inside an address field's own text.
                    return vendorAddress.ToString().Replace("Address is empty.", "");
                }
            }

            // for Employee
            IEmployeeRet employee = list as IEmployeeRet;
            // The employee branch applies the same rules to EmployeeAddress.
            if (employee != null)
            {
                StringBuilder employeeAddress = new StringBuilder("Address is empty.");
                if (employee.EmployeeAddress != null)
                {
                    if (employee.EmployeeAddress.Addr2 != null)
                    {
                        employeeAddress.Append(string.Format("{0} ", employee.EmployeeAddress.Addr2.GetValue()));
                    }
                    else if (employee.EmployeeAddress.Addr1 != null)
                    {
                        employeeAddress.Append(string.Format("{0} ", employee.EmployeeAddress.Addr1.GetValue()));
                    }

                    if (employee.EmployeeAddress.City != null)
                    {
                        employeeAddress.Append(string.Format("{0} ", employee.EmployeeAddress.City.GetValue()));
                    }
                    if (employee.EmployeeAddress.State != null)
                    {
                        employeeAddress.Append(string.Format("{0} ", employee.EmployeeAddress.State.GetValue()));
                    }
                    if (employee.EmployeeAddress.PostalCode != null)
                    {
                        employeeAddress.Append(string.Format("{0} ", employee.EmployeeAddress.PostalCode.GetValue()));
                    }
                }
                if (employeeAddress.ToString() != "Address is empty.")
                {
                    return employeeAddress.ToString().Replace("Address is empty.", "");
                }
            }
            // Reached for null input, for an object of another type, and for any record whose
            // address gave no usable field.
            return "Address is empty.";
        }

        /// <summary>
        /// Refills lvwCustomers for the current view. Columns and rows are rebuilt together, so
        /// sub-item order must match column order. Each item's Tag holds the ICustomerRet that the
        /// selection, map, call and email handlers read back.
        /// </summary>
        private void FillCustomersList(string findName)
        {

            try
            {
                // SuspendLayout is called before the early returns, and the finally block always
                // pairs it with ResumeLayout.
                SuspendLayout();
                // With no view selected there is nothing to query, and the current rows stay as
                // they are.
                if (cboCustomersView.SelectedIndex == -1) return;
                // The request is built on qb.QueryRq before Query runs, and the records are read
                // from qb.Lists only after Query reports success.
                QbCustomer qb = new QbCustomer();
                // Only view 1 ("Active") asks QuickBooks for active records. "All", "Open
                // Balances" and "Custom Filter" fetch everything, and the balance view is narrowed
                // below on the client side.
                switch (cboCustomersView.SelectedIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                        // Example: view 2 asks for all records, inactive ones included, and the
                        // loop below keeps only those with a Balance above 0.
                        qb.QueryRq.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                        break;
                    case 1:
                        qb.QueryRq.ORCustomerListQuery.CustomerListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                        break;
                }
                // The "contains" name filter is applied only in Custom Filter with a non-empty
                // term. Custom Filter with an empty term lists everyone.
                if (cboCustomersView.SelectedIndex == 3 && findName != "")
                {
                    // mcContains matches the term anywhere in the name. Example: the term "ac"
                    // matches both "Acme" and "Pacific".
                    qb.QueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
                    qb.QueryRq.ORCustomerListQuery.CustomerListFilter.ORNameFilter.NameFilter.Name.SetValue(findName);
                }
                // If the query fails, the list keeps its previous rows and columns, because Clear
                // is reached only after a successful query.
                if (!qb.Query(true, true))
                {
                    // The warning is owned by this form. The return still passes through finally,
                    // which resumes layout.
                    MessageBox.Show(this, "Unable to load QuickBooks customers.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Rows and columns are both rebuilt from scratch, but only after a successful
                // query.
                lvwCustomers.Items.Clear();
                lvwCustomers.Columns.Clear();

                // The narrow "X" column marks inactive records with "x". It is left out in view 1,
                // where every row is active, so there the name becomes the item text.
                switch (cboCustomersView.SelectedIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                        lvwCustomers.Columns.Add("X", 20);
                        break;
                }
                lvwCustomers.Columns.Add("Name", 128);
                lvwCustomers.Columns.Add("Phone/Skype Id", 96);
                lvwCustomers.Columns.Add("Email", 96);
                // Layouts: views 0 and 3 have X, Name, Phone/Skype Id and Email; view 2 has those
                // four plus Total Balance, five in all; view 1 has the three without X.
                if (cboCustomersView.SelectedIndex == 2) lvwCustomers.Columns.Add("Total Balance", 64);

                // The foreach casts each value to ICustomerRet. A value of another type would
                // throw, and the catch would end the fill with the rows added so far.
                foreach (ICustomerRet customer in qb.Lists.Values)
                {
                    // item stays null for a record the view filters out, and the shared tail below
                    // skips it.
                    ListViewItem item = null;
                    switch (cboCustomersView.SelectedIndex)
                    {
                        case 0:
                        case 3:
                            if (customer.IsActive != null)
                            {
                                // The X cell is "x" for an inactive record, and empty for an
                                // active record or when IsActive is null.
                                item = lvwCustomers.Items.Add(customer.IsActive.GetValue() ? "" : "x");
                            }
                            else
                            {
                                item = lvwCustomers.Items.Add("");
                            }
                            // Sub-customers are indented five spaces per Sublevel. Example:
                            // Sublevel 2 adds 10 spaces before the name.
                            if (customer.Sublevel.GetValue() > 0)
                            {
                                string indent = "";
                                for (int i = 0; i < customer.Sublevel.GetValue(); i++)
                                {
                                    indent += "     ";
                                }
                                item.SubItems.Add(string.Format("{0}{1}", indent, customer.Name.GetValue()));
                            }
                            else item.SubItems.Add(customer.Name.GetValue());
                            break;
                        case 1:
                            // View 1 applies the same indent, but to the item text, because that
                            // view has no X column.
                            if (customer.Sublevel.GetValue() > 0)
                            {
                                string indent = "";
                                for (int i = 0; i < customer.Sublevel.GetValue(); i++)
                                {
                                    indent += "     ";
                                }
                                item = lvwCustomers.Items.Add(string.Format("{0}{1}", indent, customer.Name.GetValue()));
                            }
                            else item = lvwCustomers.Items.Add(customer.Name.GetValue());
                            break;
                        case 2:
                            // Open Balances keeps only rows whose Balance is above 0. Rows with a
                            // null Balance are dropped.
                            if (customer.Balance != null && customer.Balance.GetValue() > 0)
                            {
                                if (customer.IsActive != null)
                                {
                                    item = lvwCustomers.Items.Add(customer.IsActive.GetValue() ? "" : "x");
                                }
                                else
                                {
                                    item = lvwCustomers.Items.Add("");
                                }
                                if (customer.Sublevel.GetValue() > 0)
                                {
                                    string indent = "";
                                    for (int i = 0; i < customer.Sublevel.GetValue(); i++)
                                    {
                                        indent += "     ";
                                    }
                                    item.SubItems.Add(string.Format("{0}{1}", indent, customer.Name.GetValue()));
                                }
                                else item.SubItems.Add(customer.Name.GetValue());
                            }
                            break;
                    }
                    if (item != null)
                    {
                        // Phone and Email always follow Name, as "" when missing, so each row has
                        // one cell per non-balance column and the cells line up with the headers.
                        if (customer.Phone == null) item.SubItems.Add("");
                        else item.SubItems.Add(customer.Phone.GetValue());

                        if (customer.Email == null) item.SubItems.Add("");
                        else item.SubItems.Add(customer.Email.GetValue());

                        // The balance cell shows TotalBalance with format "N", for example 1234.5
                        // as "1,234.50" under an en-US culture, and "0.00" when it is null.
                        if (cboCustomersView.SelectedIndex == 2)
                        {
                            // This cell reads TotalBalance, a different field of the record from
                            // the Balance value that the row filter above tests.
                            if (customer.TotalBalance == null) item.SubItems.Add("0.00");
                            else item.SubItems.Add(customer.TotalBalance.GetValue().ToString("N"));
                        }



                        // Tag is set last and only for rows that were added. The as-casts in the
                        // selection, map, call and e-mail handlers all expect this record type.
                        item.Tag = customer;
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
            finally
            {
                // ResumeLayout is called on the form, matching the form-level SuspendLayout above.
                // The list view itself is not suspended.
                ResumeLayout();
            }
        }

        /// <summary>
        /// Same flow as FillCustomersList without Sublevel indenting. The EnColumnType tags tell
        /// ListViewSorter how to compare each column when a header is clicked, text or numeric for
        /// the balance.
        /// </summary>
        private void FillVendorsList(string findName)
        {
            try
            {
                SuspendLayout();
                if (cboVendorsView.SelectedIndex == -1) return;
                // QbVendor is used the same way: filters are set on QueryRq, Query runs, and the
                // records come from Lists.
                QbVendor qb = new QbVendor();
                switch (cboVendorsView.SelectedIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                        qb.QueryRq.ORVendorListQuery.VendorListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                        break;
                    case 1:
                        qb.QueryRq.ORVendorListQuery.VendorListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                        break;
                }
                // The name filter is added only for Custom Filter with a non-empty term, as in the
                // customer fill.
                if (cboVendorsView.SelectedIndex == 3 && findName != "")
                {
                    qb.QueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
                    qb.QueryRq.ORVendorListQuery.VendorListFilter.ORNameFilter.NameFilter.Name.SetValue(findName);
                }
                if (!qb.Query(true, true))
                {
                    MessageBox.Show(this, "Unable to load QuickBooks vendors.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                lvwVendors.Items.Clear();
                lvwVendors.Columns.Clear();
                switch (cboVendorsView.SelectedIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                        ColumnHeader colX = lvwVendors.Columns.Add("X", 20);
                        colX.Tag = EnColumnType.Text;
                        break;
                }
                ColumnHeader colName = lvwVendors.Columns.Add("Name", 128);
                colName.Tag = EnColumnType.Text;
                ColumnHeader colPhone = lvwVendors.Columns.Add("Phone/Skype Id", 96);
                colPhone.Tag = EnColumnType.Text;
                ColumnHeader colEmail = lvwVendors.Columns.Add("Email", 96);
                colEmail.Tag = EnColumnType.Text;
                if (cboVendorsView.SelectedIndex == 2)
                {
                    ColumnHeader colTotalBalance = lvwVendors.Columns.Add("Total Balance", 64);
                    // With a Number tag the balance column is not compared as text. As text,
                    // "10.00" would sort before "9.00".
                    colTotalBalance.Tag = EnColumnType.Number;
                }

                foreach (IVendorRet vendor in qb.Lists.Values)
                {
                    ListViewItem item = null;
                    switch (cboVendorsView.SelectedIndex)
                    {
                        case 0:
                        case 3:
                            if (vendor.IsActive != null)
                            {
                                item = lvwVendors.Items.Add(vendor.IsActive.GetValue() ? "" : "x");
                            }
                            else
                            {
                                item = lvwVendors.Items.Add("");
                            }
                            // Vendor names are added without indent. Only the customer fill uses
                            // Sublevel.
                            item.SubItems.Add(vendor.Name.GetValue());
                            break;
                        case 1:
                            item = lvwVendors.Items.Add(vendor.Name.GetValue());
                            break;
                        case 2:
                            // The Open Balances view filters on Balance > 0 and shows that same
                            // Balance value in its column.
                            if (vendor.Balance != null && vendor.Balance.GetValue() > 0)
                            {
                                if (vendor.IsActive != null)
                                {
                                    item = lvwVendors.Items.Add(vendor.IsActive.GetValue() ? "" : "x");

                                }
                                else
                                {
                                    item = lvwVendors.Items.Add("");
                                }
                                item.SubItems.Add(vendor.Name.GetValue());
                            }
                            break;
                    }
                    if (item != null)
                    {
                        if (vendor.Phone == null) item.SubItems.Add("");
                        else item.SubItems.Add(vendor.Phone.GetValue());

                        if (vendor.Email == null) item.SubItems.Add("");
                        else item.SubItems.Add(vendor.Email.GetValue());


                        if (cboVendorsView.SelectedIndex == 2)
                        {
                            if (vendor.Balance == null) item.SubItems.Add("0.00");
                            else item.SubItems.Add(vendor.Balance.GetValue().ToString("N"));
                        }

                        // The Tag holds the IVendorRet that the map, call, e-mail and selection
                        // handlers read back.
                        item.Tag = vendor;
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Same flow as the other fill methods. View 2 is "Released Employees", which keeps only
        /// records with a ReleasedDate and has no balance column.
        /// </summary>
        private void FillEmployeesList(string findName)
        {

            try
            {
                SuspendLayout();
                if (cboEmployeesView.SelectedIndex == -1) return;
                // This request uses ORListQuery.ListFilter rather than a type-specific filter
                // name, but the active-status and name settings are the same.
                QbEmployee qb = new QbEmployee();
                switch (cboEmployeesView.SelectedIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                        qb.QueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asAll);
                        break;
                    case 1:
                        qb.QueryRq.ORListQuery.ListFilter.ActiveStatus.SetValue(ENActiveStatus.asActiveOnly);
                        break;
                }
                if (cboEmployeesView.SelectedIndex == 3 && findName != "")
                {
                    qb.QueryRq.ORListQuery.ListFilter.ORNameFilter.NameFilter.MatchCriterion.SetValue(ENMatchCriterion.mcContains);
                    qb.QueryRq.ORListQuery.ListFilter.ORNameFilter.NameFilter.Name.SetValue(findName);
                }
                if (!qb.Query(true, true))
                {
                    MessageBox.Show(this, "Unable to load QuickBooks employees.", "Map and Call Integration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                lvwEmployees.Items.Clear();
                lvwEmployees.Columns.Clear();
                switch (cboEmployeesView.SelectedIndex)
                {
                    case 0:
                    case 2:
                    case 3:
                        ColumnHeader colX = lvwEmployees.Columns.Add("X", 20);
                        colX.Tag = EnColumnType.Text;
                        break;
                }
                // There is no balance column here, so views 0, 2 and 3 have four columns and view
                // 1 has three.
                ColumnHeader colName = lvwEmployees.Columns.Add("Name", 128);
                colName.Tag = EnColumnType.Text;
                ColumnHeader colPhone = lvwEmployees.Columns.Add("Phone/Skype Id", 96);
                colPhone.Tag = EnColumnType.Text;
                ColumnHeader colEmail = lvwEmployees.Columns.Add("Email", 96);
                colEmail.Tag = EnColumnType.Text;
                foreach (IEmployeeRet employee in qb.Lists.Values)
                {
                    ListViewItem item = null;
                    switch (cboEmployeesView.SelectedIndex)
                    {
                        case 0:
                        case 3:
                            if (employee.IsActive != null)
                            {
                                item = lvwEmployees.Items.Add(employee.IsActive.GetValue() ? "" : "x");
                            }
                            else
                            {
                                item = lvwEmployees.Items.Add("");
                            }
                            item.SubItems.Add(employee.Name.GetValue());

                            break;
                        case 1:
                            // As in the other fills, view 1 has no X column, so the name is the
                            // item text.
                            item = lvwEmployees.Items.Add(employee.Name.GetValue());
                            break;
                        case 2:
                            // A record with no ReleasedDate gets no item here and is skipped by
                            // the null check below.
                            if (employee.ReleasedDate != null)
                            {
                                if (employee.IsActive != null)
                                {
                                    item = lvwEmployees.Items.Add(employee.IsActive.GetValue() ? "" : "x");
                                }
                                else
                                {
                                    item = lvwEmployees.Items.Add("");
                                }
                                // A released employee who is still marked active gets an empty X
                                // cell, since the marker reflects only IsActive.
                                item.SubItems.Add(employee.Name.GetValue());
                            }
                            break;
                    }
                    if (item != null)
                    {
                        if (employee.Phone == null) item.SubItems.Add("");
                        else item.SubItems.Add(employee.Phone.GetValue());

                        if (employee.Email == null) item.SubItems.Add("");
                        else item.SubItems.Add(employee.Email.GetValue());


                        // The Tag holds the IEmployeeRet that the handlers read back through their
                        // as-casts.
                        item.Tag = employee;
                    }
                }
            }
            catch (Exception error)
            {
                Log.Add("#", error);
            }
            finally
            {
                // Pairs with the SuspendLayout above on every path, including the early returns
                // for no view and for a failed query.
                ResumeLayout();
            }
        }
    }
}
