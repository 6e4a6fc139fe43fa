using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using PluginLibrary.Ui;
using PluginLibrary.Logic.QbObjects;

namespace PluginLibrary.Ui
{
    public partial class FrmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        int cboCustomersViewSelectedIndex = -1;
        int cboVendorsViewSelectedIndex = -1;
        int cboEmployeesViewSelectedIndex = -1;
        string txtCustomersFindName = "";
        string txtVendorsFindName = "";
        string txtEmployeesFindName = "";

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVQuickBooksLists = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActions = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAMap = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuARefreshMap = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuASeparator00 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuACall = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAStartConferenceWith = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuASeparator01 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMapAndCallIntegrationUserGuide = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHAboutMapAndCallIntegration = new System.Windows.Forms.ToolStripMenuItem();
            this.spltcMain = new System.Windows.Forms.SplitContainer();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.tabQuickBooksLists = new System.Windows.Forms.TabControl();
            this.tabPageCustomers = new System.Windows.Forms.TabPage();
            this.btnCustomersCollapse = new System.Windows.Forms.Button();
            this.txtCustomersFind = new System.Windows.Forms.TextBox();
            this.lblCustomersFind = new System.Windows.Forms.Label();
            this.btnCustomersFind = new System.Windows.Forms.Button();
            this.lvwCustomers = new System.Windows.Forms.ListView();
            this.mnuMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuMMap = new System.Windows.Forms.ToolStripMenuItem();
            this.clearMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMSeparator00 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuMCall = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMStartConferenceWith = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMSeparator01 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuMEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.cboCustomersView = new System.Windows.Forms.ComboBox();
            this.lblCustomersView = new System.Windows.Forms.Label();
            this.tabPageVendors = new System.Windows.Forms.TabPage();
            this.btnVendorsCollapse = new System.Windows.Forms.Button();
            this.txtVendorsFind = new System.Windows.Forms.TextBox();
            this.lblVendorsFind = new System.Windows.Forms.Label();
            this.btnVendorsFind = new System.Windows.Forms.Button();
            this.lvwVendors = new System.Windows.Forms.ListView();
            this.cboVendorsView = new System.Windows.Forms.ComboBox();
            this.lblVendorsView = new System.Windows.Forms.Label();
            this.tabPageEmployees = new System.Windows.Forms.TabPage();
            this.btnEmployeesCollapse = new System.Windows.Forms.Button();
            this.txtEmployeesFind = new System.Windows.Forms.TextBox();
            this.lblEmployeesFind = new System.Windows.Forms.Label();
            this.btnEmployeesFind = new System.Windows.Forms.Button();
            this.lvwEmployees = new System.Windows.Forms.ListView();
            this.cboEmployeesView = new System.Windows.Forms.ComboBox();
            this.lblEmployeesView = new System.Windows.Forms.Label();
            this.brwMain = new System.Windows.Forms.WebBrowser();
            this.mnuMain.SuspendLayout();
            this.spltcMain.Panel1.SuspendLayout();
            this.spltcMain.Panel2.SuspendLayout();
            this.spltcMain.SuspendLayout();
            this.tabQuickBooksLists.SuspendLayout();
            this.tabPageCustomers.SuspendLayout();
            this.mnuMenu.SuspendLayout();
            this.tabPageVendors.SuspendLayout();
            this.tabPageEmployees.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuView,
            this.mnuActions,
            this.mnuHelp});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(792, 24);
            this.mnuMain.TabIndex = 0;
            this.mnuMain.Text = "menuStrip1";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(35, 20);
            this.mnuFile.Text = "&File";
            // 
            // mnuFExit
            // 
            this.mnuFExit.Name = "mnuFExit";
            this.mnuFExit.Size = new System.Drawing.Size(103, 22);
            this.mnuFExit.Text = "E&xit";
            this.mnuFExit.Click += new System.EventHandler(this.mnuFExit_Click);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuVQuickBooksLists});
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(41, 20);
            this.mnuView.Text = "&View";
            // 
            // mnuVQuickBooksLists
            // 
            this.mnuVQuickBooksLists.Checked = true;
            this.mnuVQuickBooksLists.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuVQuickBooksLists.Name = "mnuVQuickBooksLists";
            this.mnuVQuickBooksLists.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.mnuVQuickBooksLists.Size = new System.Drawing.Size(212, 22);
            this.mnuVQuickBooksLists.Text = "&QuickBooks Customers";
            this.mnuVQuickBooksLists.Click += new System.EventHandler(this.mnuVQuickBooksLists_Click);
            // 
            // mnuActions
            // 
            this.mnuActions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuAMap,
            this.mnuARefreshMap,
            this.mnuASeparator00,
            this.mnuACall,
            this.mnuAStartConferenceWith,
            this.mnuASeparator01,
            this.mnuAEmail});
            this.mnuActions.Name = "mnuActions";
            this.mnuActions.Size = new System.Drawing.Size(54, 20);
            this.mnuActions.Text = "&Actions";
            // 
            // mnuAMap
            // 
            this.mnuAMap.Enabled = false;
            this.mnuAMap.Image = global::PluginLibrary.Properties.Resources.map;
            this.mnuAMap.Name = "mnuAMap";
            this.mnuAMap.Size = new System.Drawing.Size(191, 22);
            this.mnuAMap.Text = "&Map";
            this.mnuAMap.Click += new System.EventHandler(this.mnuMap_Click);
            // 
            // mnuARefreshMap
            // 
            this.mnuARefreshMap.Image = global::PluginLibrary.Properties.Resources.refresh;
            this.mnuARefreshMap.Name = "mnuARefreshMap";
            this.mnuARefreshMap.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.mnuARefreshMap.Size = new System.Drawing.Size(191, 22);
            this.mnuARefreshMap.Text = "Refresh Map";
            this.mnuARefreshMap.Click += new System.EventHandler(this.mnuARefreshMap_Click);
            // 
            // mnuASeparator00
            // 
            this.mnuASeparator00.Name = "mnuASeparator00";
            this.mnuASeparator00.Size = new System.Drawing.Size(188, 6);
            // 
            // mnuACall
            // 
            this.mnuACall.Enabled = false;
            this.mnuACall.Image = global::PluginLibrary.Properties.Resources.call;
            this.mnuACall.Name = "mnuACall";
            this.mnuACall.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.mnuACall.Size = new System.Drawing.Size(191, 22);
            this.mnuACall.Text = "&Call";
            this.mnuACall.Click += new System.EventHandler(this.mnuCall_Click);
            // 
            // mnuAStartConferenceWith
            // 
            this.mnuAStartConferenceWith.Enabled = false;
            this.mnuAStartConferenceWith.Image = global::PluginLibrary.Properties.Resources.conference;
            this.mnuAStartConferenceWith.Name = "mnuAStartConferenceWith";
            this.mnuAStartConferenceWith.Size = new System.Drawing.Size(191, 22);
            this.mnuAStartConferenceWith.Text = "Start Conference with";
            this.mnuAStartConferenceWith.Click += new System.EventHandler(this.mnuCall_Click);
            // 
            // mnuASeparator01
            // 
            this.mnuASeparator01.Name = "mnuASeparator01";
            this.mnuASeparator01.Size = new System.Drawing.Size(188, 6);
            // 
            // mnuAEmail
            // 
            this.mnuAEmail.Enabled = false;
            this.mnuAEmail.Image = global::PluginLibrary.Properties.Resources.email;
            this.mnuAEmail.Name = "mnuAEmail";
            this.mnuAEmail.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.mnuAEmail.Size = new System.Drawing.Size(191, 22);
            this.mnuAEmail.Text = "&Email";
            this.mnuAEmail.Click += new System.EventHandler(this.mnuEmail_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMapAndCallIntegrationUserGuide,
            this.mnuHAboutMapAndCallIntegration});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(40, 20);
            this.mnuHelp.Text = "&Help";
            // 
            // mnuMapAndCallIntegrationUserGuide
            // 
            this.mnuMapAndCallIntegrationUserGuide.Image = ((System.Drawing.Image)(resources.GetObject("mnuMapAndCallIntegrationUserGuide.Image")));
            this.mnuMapAndCallIntegrationUserGuide.Name = "mnuMapAndCallIntegrationUserGuide";
            this.mnuMapAndCallIntegrationUserGuide.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.mnuMapAndCallIntegrationUserGuide.Size = new System.Drawing.Size(277, 22);
            this.mnuMapAndCallIntegrationUserGuide.Text = "Map and Call Integration User Guide";
            this.mnuMapAndCallIntegrationUserGuide.Click += new System.EventHandler(this.mnuMapAndCallIntegrationUserGuide_Click);
            // 
            // mnuHAboutMapAndCallIntegration
            // 
            this.mnuHAboutMapAndCallIntegration.Name = "mnuHAboutMapAndCallIntegration";
            this.mnuHAboutMapAndCallIntegration.Size = new System.Drawing.Size(277, 22);
            this.mnuHAboutMapAndCallIntegration.Text = "&About Map and Call Integration ...";
            this.mnuHAboutMapAndCallIntegration.Click += new System.EventHandler(this.mnuHAboutMapAndCallIntegration_Click);
            // 
            // spltcMain
            // 
            this.spltcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spltcMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.spltcMain.Location = new System.Drawing.Point(0, 24);
            this.spltcMain.Name = "spltcMain";
            // 
            // spltcMain.Panel1
            // 
            this.spltcMain.Panel1.Controls.Add(this.btnRefresh);
            this.spltcMain.Panel1.Controls.Add(this.tabQuickBooksLists);
            this.spltcMain.Panel1MinSize = 322;
            // 
            // spltcMain.Panel2
            // 
            this.spltcMain.Panel2.Controls.Add(this.brwMain);
            this.spltcMain.Panel2MinSize = 0;
            this.spltcMain.Size = new System.Drawing.Size(792, 549);
            this.spltcMain.SplitterDistance = 322;
            this.spltcMain.TabIndex = 6;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(244, 514);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "R&efresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // tabQuickBooksLists
            // 
            this.tabQuickBooksLists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabQuickBooksLists.Controls.Add(this.tabPageCustomers);
            this.tabQuickBooksLists.Controls.Add(this.tabPageVendors);
            this.tabQuickBooksLists.Controls.Add(this.tabPageEmployees);
            this.tabQuickBooksLists.Location = new System.Drawing.Point(0, 0);
            this.tabQuickBooksLists.Name = "tabQuickBooksLists";
            this.tabQuickBooksLists.SelectedIndex = 0;
            this.tabQuickBooksLists.Size = new System.Drawing.Size(322, 508);
            this.tabQuickBooksLists.TabIndex = 0;
            this.tabQuickBooksLists.SelectedIndexChanged += new System.EventHandler(this.tabQuickBooksLists_SelectedIndexChanged);
            // 
            // tabPageCustomers
            // 
            this.tabPageCustomers.Controls.Add(this.btnCustomersCollapse);
            this.tabPageCustomers.Controls.Add(this.txtCustomersFind);
            this.tabPageCustomers.Controls.Add(this.lblCustomersFind);
            this.tabPageCustomers.Controls.Add(this.btnCustomersFind);
            this.tabPageCustomers.Controls.Add(this.lvwCustomers);
            this.tabPageCustomers.Controls.Add(this.cboCustomersView);
            this.tabPageCustomers.Controls.Add(this.lblCustomersView);
            this.tabPageCustomers.Location = new System.Drawing.Point(4, 22);
            this.tabPageCustomers.Name = "tabPageCustomers";
            this.tabPageCustomers.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCustomers.Size = new System.Drawing.Size(314, 482);
            this.tabPageCustomers.TabIndex = 0;
            this.tabPageCustomers.Text = "Customers";
            this.tabPageCustomers.UseVisualStyleBackColor = true;
            // 
            // btnCustomersCollapse
            // 
            this.btnCustomersCollapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCustomersCollapse.Image = global::PluginLibrary.Properties.Resources.toTheRight;
            this.btnCustomersCollapse.Location = new System.Drawing.Point(286, 7);
            this.btnCustomersCollapse.Name = "btnCustomersCollapse";
            this.btnCustomersCollapse.Size = new System.Drawing.Size(25, 20);
            this.btnCustomersCollapse.TabIndex = 2;
            this.btnCustomersCollapse.UseVisualStyleBackColor = true;
            this.btnCustomersCollapse.Click += new System.EventHandler(this.btnCollapse_Click);
            // 
            // txtCustomersFind
            // 
            this.txtCustomersFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomersFind.Location = new System.Drawing.Point(39, 33);
            this.txtCustomersFind.Name = "txtCustomersFind";
            this.txtCustomersFind.Size = new System.Drawing.Size(241, 20);
            this.txtCustomersFind.TabIndex = 4;
            // 
            // lblCustomersFind
            // 
            this.lblCustomersFind.AutoSize = true;
            this.lblCustomersFind.Location = new System.Drawing.Point(8, 38);
            this.lblCustomersFind.Name = "lblCustomersFind";
            this.lblCustomersFind.Size = new System.Drawing.Size(27, 13);
            this.lblCustomersFind.TabIndex = 3;
            this.lblCustomersFind.Text = "Find";
            // 
            // btnCustomersFind
            // 
            this.btnCustomersFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCustomersFind.Image = global::PluginLibrary.Properties.Resources.find;
            this.btnCustomersFind.Location = new System.Drawing.Point(286, 33);
            this.btnCustomersFind.Name = "btnCustomersFind";
            this.btnCustomersFind.Size = new System.Drawing.Size(25, 20);
            this.btnCustomersFind.TabIndex = 5;
            this.btnCustomersFind.UseVisualStyleBackColor = true;
            this.btnCustomersFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // lvwCustomers
            // 
            this.lvwCustomers.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lvwCustomers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwCustomers.ContextMenuStrip = this.mnuMenu;
            this.lvwCustomers.FullRowSelect = true;
            this.lvwCustomers.Location = new System.Drawing.Point(0, 61);
            this.lvwCustomers.Name = "lvwCustomers";
            this.lvwCustomers.ShowItemToolTips = true;
            this.lvwCustomers.Size = new System.Drawing.Size(314, 421);
            this.lvwCustomers.TabIndex = 6;
            this.lvwCustomers.UseCompatibleStateImageBehavior = false;
            this.lvwCustomers.View = System.Windows.Forms.View.Details;
            this.lvwCustomers.ItemActivate += new System.EventHandler(this.lvwLists_ItemActivate);
            this.lvwCustomers.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvwLists_ItemSelectionChanged);
            // 
            // mnuMenu
            // 
            this.mnuMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMMap,
            this.clearMapToolStripMenuItem,
            this.mnuMSeparator00,
            this.mnuMCall,
            this.mnuMStartConferenceWith,
            this.mnuMSeparator01,
            this.mnuMEmail});
            this.mnuMenu.Name = "contextMenuStrip1";
            this.mnuMenu.Size = new System.Drawing.Size(142, 126);
            // 
            // mnuMMap
            // 
            this.mnuMMap.Enabled = false;
            this.mnuMMap.Image = global::PluginLibrary.Properties.Resources.map;
            this.mnuMMap.Name = "mnuMMap";
            this.mnuMMap.Size = new System.Drawing.Size(141, 22);
            this.mnuMMap.Text = "&Map";
            this.mnuMMap.Click += new System.EventHandler(this.mnuMap_Click);
            // 
            // clearMapToolStripMenuItem
            // 
            this.clearMapToolStripMenuItem.Image = global::PluginLibrary.Properties.Resources.refresh;
            this.clearMapToolStripMenuItem.Name = "clearMapToolStripMenuItem";
            this.clearMapToolStripMenuItem.Size = new System.Drawing.Size(141, 22);
            this.clearMapToolStripMenuItem.Text = "Clear Map";
            this.clearMapToolStripMenuItem.Click += new System.EventHandler(this.mnuARefreshMap_Click);
            // 
            // mnuMSeparator00
            // 
            this.mnuMSeparator00.Name = "mnuMSeparator00";
            this.mnuMSeparator00.Size = new System.Drawing.Size(138, 6);
            // 
            // mnuMCall
            // 
            this.mnuMCall.Enabled = false;
            this.mnuMCall.Image = global::PluginLibrary.Properties.Resources.call;
            this.mnuMCall.Name = "mnuMCall";
            this.mnuMCall.Size = new System.Drawing.Size(141, 22);
            this.mnuMCall.Text = "&Call";
            this.mnuMCall.Click += new System.EventHandler(this.mnuCall_Click);
            // 
            // mnuMStartConferenceWith
            // 
            this.mnuMStartConferenceWith.Enabled = false;
            this.mnuMStartConferenceWith.Image = global::PluginLibrary.Properties.Resources.conference;
            this.mnuMStartConferenceWith.Name = "mnuMStartConferenceWith";
            this.mnuMStartConferenceWith.Size = new System.Drawing.Size(141, 22);
            this.mnuMStartConferenceWith.Text = "Conference";
            this.mnuMStartConferenceWith.Click += new System.EventHandler(this.mnuCall_Click);
            // 
            // mnuMSeparator01
            // 
            this.mnuMSeparator01.Name = "mnuMSeparator01";
            this.mnuMSeparator01.Size = new System.Drawing.Size(138, 6);
            // 
            // mnuMEmail
            // 
            this.mnuMEmail.Enabled = false;
            this.mnuMEmail.Image = global::PluginLibrary.Properties.Resources.email;
            this.mnuMEmail.Name = "mnuMEmail";
            this.mnuMEmail.Size = new System.Drawing.Size(141, 22);
            this.mnuMEmail.Text = "&Email";
            this.mnuMEmail.Click += new System.EventHandler(this.mnuEmail_Click);
            // 
            // cboCustomersView
            // 
            this.cboCustomersView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboCustomersView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCustomersView.FormattingEnabled = true;
            this.cboCustomersView.Items.AddRange(new object[] {
            "All Customers",
            "Active Customers",
            "Customers with Open Balances",
            "Custom Filter"});
            this.cboCustomersView.Location = new System.Drawing.Point(39, 6);
            this.cboCustomersView.Name = "cboCustomersView";
            this.cboCustomersView.Size = new System.Drawing.Size(241, 21);
            this.cboCustomersView.TabIndex = 1;
            this.cboCustomersView.SelectedIndexChanged += new System.EventHandler(this.cboListView_SelectedIndexChanged);
            // 
            // lblCustomersView
            // 
            this.lblCustomersView.AutoSize = true;
            this.lblCustomersView.Location = new System.Drawing.Point(8, 9);
            this.lblCustomersView.Name = "lblCustomersView";
            this.lblCustomersView.Size = new System.Drawing.Size(30, 13);
            this.lblCustomersView.TabIndex = 0;
            this.lblCustomersView.Text = "View";
            // 
            // tabPageVendors
            // 
            this.tabPageVendors.Controls.Add(this.btnVendorsCollapse);
            this.tabPageVendors.Controls.Add(this.txtVendorsFind);
            this.tabPageVendors.Controls.Add(this.lblVendorsFind);
            this.tabPageVendors.Controls.Add(this.btnVendorsFind);
            this.tabPageVendors.Controls.Add(this.lvwVendors);
            this.tabPageVendors.Controls.Add(this.cboVendorsView);
            this.tabPageVendors.Controls.Add(this.lblVendorsView);
            this.tabPageVendors.Location = new System.Drawing.Point(4, 22);
            this.tabPageVendors.Name = "tabPageVendors";
            this.tabPageVendors.Size = new System.Drawing.Size(314, 482);
            this.tabPageVendors.TabIndex = 1;
            this.tabPageVendors.Text = "Vendors";
            this.tabPageVendors.UseVisualStyleBackColor = true;
            // 
            // btnVendorsCollapse
            // 
            this.btnVendorsCollapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVendorsCollapse.Image = global::PluginLibrary.Properties.Resources.toTheRight;
            this.btnVendorsCollapse.Location = new System.Drawing.Point(286, 7);
            this.btnVendorsCollapse.Name = "btnVendorsCollapse";
            this.btnVendorsCollapse.Size = new System.Drawing.Size(25, 20);
            this.btnVendorsCollapse.TabIndex = 2;
            this.btnVendorsCollapse.UseVisualStyleBackColor = true;
            this.btnVendorsCollapse.Click += new System.EventHandler(this.btnCollapse_Click);
            // 
            // txtVendorsFind
            // 
            this.txtVendorsFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVendorsFind.Location = new System.Drawing.Point(39, 33);
            this.txtVendorsFind.Name = "txtVendorsFind";
            this.txtVendorsFind.Size = new System.Drawing.Size(241, 20);
            this.txtVendorsFind.TabIndex = 4;
            // 
            // lblVendorsFind
            // 
            this.lblVendorsFind.AutoSize = true;
            this.lblVendorsFind.Location = new System.Drawing.Point(8, 38);
            this.lblVendorsFind.Name = "lblVendorsFind";
            this.lblVendorsFind.Size = new System.Drawing.Size(27, 13);
            this.lblVendorsFind.TabIndex = 3;
            this.lblVendorsFind.Text = "Find";
            // 
            // btnVendorsFind
            // 
            this.btnVendorsFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnVendorsFind.Image = global::PluginLibrary.Properties.Resources.find;
            this.btnVendorsFind.Location = new System.Drawing.Point(286, 33);
            this.btnVendorsFind.Name = "btnVendorsFind";
            this.btnVendorsFind.Size = new System.Drawing.Size(25, 20);
            this.btnVendorsFind.TabIndex = 5;
            this.btnVendorsFind.UseVisualStyleBackColor = true;
            this.btnVendorsFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // lvwVendors
            // 
            this.lvwVendors.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lvwVendors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwVendors.ContextMenuStrip = this.mnuMenu;
            this.lvwVendors.FullRowSelect = true;
            this.lvwVendors.Location = new System.Drawing.Point(0, 61);
            this.lvwVendors.Name = "lvwVendors";
            this.lvwVendors.ShowItemToolTips = true;
            this.lvwVendors.Size = new System.Drawing.Size(314, 421);
            this.lvwVendors.TabIndex = 6;
            this.lvwVendors.UseCompatibleStateImageBehavior = false;
            this.lvwVendors.View = System.Windows.Forms.View.Details;
            this.lvwVendors.ItemActivate += new System.EventHandler(this.lvwLists_ItemActivate);
            this.lvwVendors.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvwLists_ColumnClick);
            this.lvwVendors.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvwLists_ItemSelectionChanged);
            // 
            // cboVendorsView
            // 
            this.cboVendorsView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboVendorsView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboVendorsView.FormattingEnabled = true;
            this.cboVendorsView.Items.AddRange(new object[] {
            "All Vendors",
            "Active Vendors",
            "Vendors with Open Balances",
            "Custom Filter"});
            this.cboVendorsView.Location = new System.Drawing.Point(39, 6);
            this.cboVendorsView.Name = "cboVendorsView";
            this.cboVendorsView.Size = new System.Drawing.Size(241, 21);
            this.cboVendorsView.TabIndex = 1;
            this.cboVendorsView.SelectedIndexChanged += new System.EventHandler(this.cboListView_SelectedIndexChanged);
            // 
            // lblVendorsView
            // 
            this.lblVendorsView.AutoSize = true;
            this.lblVendorsView.Location = new System.Drawing.Point(8, 9);
            this.lblVendorsView.Name = "lblVendorsView";
            this.lblVendorsView.Size = new System.Drawing.Size(30, 13);
            this.lblVendorsView.TabIndex = 0;
            this.lblVendorsView.Text = "View";
            // 
            // tabPageEmployees
            // 
            this.tabPageEmployees.Controls.Add(this.btnEmployeesCollapse);
            this.tabPageEmployees.Controls.Add(this.txtEmployeesFind);
            this.tabPageEmployees.Controls.Add(this.lblEmployeesFind);
            this.tabPageEmployees.Controls.Add(this.btnEmployeesFind);
            this.tabPageEmployees.Controls.Add(this.lvwEmployees);
            this.tabPageEmployees.Controls.Add(this.cboEmployeesView);
            this.tabPageEmployees.Controls.Add(this.lblEmployeesView);
            this.tabPageEmployees.Location = new System.Drawing.Point(4, 22);
            this.tabPageEmployees.Name = "tabPageEmployees";
            this.tabPageEmployees.Size = new System.Drawing.Size(314, 482);
            this.tabPageEmployees.TabIndex = 2;
            this.tabPageEmployees.Text = "Employees";
            this.tabPageEmployees.UseVisualStyleBackColor = true;
            // 
            // btnEmployeesCollapse
            // 
            this.btnEmployeesCollapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEmployeesCollapse.Image = global::PluginLibrary.Properties.Resources.toTheRight;
            this.btnEmployeesCollapse.Location = new System.Drawing.Point(286, 7);
            this.btnEmployeesCollapse.Name = "btnEmployeesCollapse";
            this.btnEmployeesCollapse.Size = new System.Drawing.Size(25, 20);
            this.btnEmployeesCollapse.TabIndex = 2;
            this.btnEmployeesCollapse.UseVisualStyleBackColor = true;
            this.btnEmployeesCollapse.Click += new System.EventHandler(this.btnCollapse_Click);
            // 
            // txtEmployeesFind
            // 
            this.txtEmployeesFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEmployeesFind.Location = new System.Drawing.Point(39, 33);
            this.txtEmployeesFind.Name = "txtEmployeesFind";
            this.txtEmployeesFind.Size = new System.Drawing.Size(241, 20);
            this.txtEmployeesFind.TabIndex = 4;
            // 
            // lblEmployeesFind
            // 
            this.lblEmployeesFind.AutoSize = true;
            this.lblEmployeesFind.Location = new System.Drawing.Point(8, 38);
            this.lblEmployeesFind.Name = "lblEmployeesFind";
            this.lblEmployeesFind.Size = new System.Drawing.Size(27, 13);
            this.lblEmployeesFind.TabIndex = 3;
            this.lblEmployeesFind.Text = "Find";
            // 
            // btnEmployeesFind
            // 
            this.btnEmployeesFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEmployeesFind.Image = global::PluginLibrary.Properties.Resources.find;
            this.btnEmployeesFind.Location = new System.Drawing.Point(286, 33);
            this.btnEmployeesFind.Name = "btnEmployeesFind";
            this.btnEmployeesFind.Size = new System.Drawing.Size(25, 20);
            this.btnEmployeesFind.TabIndex = 5;
            this.btnEmployeesFind.UseVisualStyleBackColor = true;
            this.btnEmployeesFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // lvwEmployees
            // 
            this.lvwEmployees.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.lvwEmployees.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvwEmployees.ContextMenuStrip = this.mnuMenu;
            this.lvwEmployees.FullRowSelect = true;
            this.lvwEmployees.Location = new System.Drawing.Point(0, 61);
            this.lvwEmployees.Name = "lvwEmployees";
            this.lvwEmployees.ShowItemToolTips = true;
            this.lvwEmployees.Size = new System.Drawing.Size(314, 421);
            this.lvwEmployees.TabIndex = 6;
            this.lvwEmployees.UseCompatibleStateImageBehavior = false;
            this.lvwEmployees.View = System.Windows.Forms.View.Details;
            this.lvwEmployees.ItemActivate += new System.EventHandler(this.lvwLists_ItemActivate);
            this.lvwEmployees.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvwLists_ColumnClick);
            this.lvwEmployees.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvwLists_ItemSelectionChanged);
            // 
            // cboEmployeesView
            // 
            this.cboEmployeesView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cboEmployeesView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEmployeesView.FormattingEnabled = true;
            this.cboEmployeesView.Items.AddRange(new object[] {
            "All Employees",
            "Active Employees",
            "Released Employees",
            "Custom Filter"});
            this.cboEmployeesView.Location = new System.Drawing.Point(39, 6);
            this.cboEmployeesView.Name = "cboEmployeesView";
            this.cboEmployeesView.Size = new System.Drawing.Size(241, 21);
            this.cboEmployeesView.TabIndex = 1;
            this.cboEmployeesView.SelectedIndexChanged += new System.EventHandler(this.cboListView_SelectedIndexChanged);
            // 
            // lblEmployeesView
            // 
            this.lblEmployeesView.AutoSize = true;
            this.lblEmployeesView.Location = new System.Drawing.Point(8, 9);
            this.lblEmployeesView.Name = "lblEmployeesView";
            this.lblEmployeesView.Size = new System.Drawing.Size(30, 13);
            this.lblEmployeesView.TabIndex = 0;
            this.lblEmployeesView.Text = "View";
            // 
            // brwMain
            // 
            this.brwMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.brwMain.IsWebBrowserContextMenuEnabled = false;
            this.brwMain.Location = new System.Drawing.Point(0, 0);
            this.brwMain.MinimumSize = new System.Drawing.Size(20, 20);
            this.brwMain.Name = "brwMain";
            this.brwMain.ScriptErrorsSuppressed = true;
            this.brwMain.ScrollBarsEnabled = false;
            this.brwMain.Size = new System.Drawing.Size(466, 549);
            this.brwMain.TabIndex = 0;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.spltcMain);
            this.Controls.Add(this.mnuMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Map and Call Integration";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.spltcMain.Panel1.ResumeLayout(false);
            this.spltcMain.Panel2.ResumeLayout(false);
            this.spltcMain.ResumeLayout(false);
            this.tabQuickBooksLists.ResumeLayout(false);
            this.tabPageCustomers.ResumeLayout(false);
            this.tabPageCustomers.PerformLayout();
            this.mnuMenu.ResumeLayout(false);
            this.tabPageVendors.ResumeLayout(false);
            this.tabPageVendors.PerformLayout();
            this.tabPageEmployees.ResumeLayout(false);
            this.tabPageEmployees.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuVQuickBooksLists;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuHAboutMapAndCallIntegration;
        private SplitContainer spltcMain;
        private ToolStripMenuItem mnuFile;
        private ToolStripMenuItem mnuFExit;
        private TabControl tabQuickBooksLists;
        private TabPage tabPageCustomers;
        private ListView lvwCustomers;
        private ComboBox cboCustomersView;
        private Label lblCustomersView;
        private TabPage tabPageVendors;
        private ListView lvwVendors;
        private ComboBox cboVendorsView;
        private Label lblVendorsView;
        private TabPage tabPageEmployees;
        private ListView lvwEmployees;
        private ComboBox cboEmployeesView;
        private Label lblEmployeesView;
        private WebBrowser brwMain;
        private ToolStripMenuItem mnuActions;
        private ToolStripMenuItem mnuAMap;
        private ToolStripMenuItem mnuARefreshMap;
        private ToolStripSeparator mnuASeparator00;
        private Button btnRefresh;
        private ContextMenuStrip mnuMenu;
        private ToolStripMenuItem mnuMMap;
        private ToolStripSeparator mnuMSeparator00;
        private ToolStripMenuItem mnuMCall;
        private ToolStripMenuItem mnuMStartConferenceWith;
        private ToolStripMenuItem mnuACall;
        private ToolStripMenuItem mnuAStartConferenceWith;
        private ToolStripSeparator mnuASeparator01;
        private ToolStripMenuItem mnuAEmail;
        private ToolStripSeparator mnuMSeparator01;
        private ToolStripMenuItem mnuMEmail;
        private ToolStripMenuItem clearMapToolStripMenuItem;
        private TextBox txtCustomersFind;
        private Label lblCustomersFind;
        private Button btnCustomersFind;
        private TextBox txtVendorsFind;
        private Label lblVendorsFind;
        private Button btnVendorsFind;
        private TextBox txtEmployeesFind;
        private Label lblEmployeesFind;
        private Button btnEmployeesFind;
        private Button btnCustomersCollapse;
        private Button btnVendorsCollapse;
        private Button btnEmployeesCollapse;
        private ToolStripMenuItem mnuMapAndCallIntegrationUserGuide;
        private DlgAbout dlgAbout;
    }
}
