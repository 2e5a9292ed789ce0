namespace TextControl.TPREdit
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using log4net;

    using TextControl.TPREdit.UI;

    using TextControl.UI;
    using TextControl.TPREdit.Properties;
    using TXTextControl;
    using System.Drawing.Printing;

    partial class TPREditForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TPREditForm));
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelModify = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelUser = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControlContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.closeTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.ribbonMain = new System.Windows.Forms.Ribbon();
            this.ribbonOrbMenuItemRtxOpen = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonOrbMenuItemRlvOpen = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonOrbMenuItemRtxSaveAs = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonOrbMenuItemRtxSave = new System.Windows.Forms.RibbonButton();
            this.ribbonOrbMenuItemTxExport = new System.Windows.Forms.RibbonButton();
            this.ribbonSeparator1 = new System.Windows.Forms.RibbonSeparator();
            this.ribbonOrbMenuItemOptions = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonOrbMenuItemProtocol = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonOrbMenuItemAbout = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonSeparator2 = new System.Windows.Forms.RibbonSeparator();
            this.ribbonOrbMenuItemQuit = new System.Windows.Forms.RibbonOrbMenuItem();
            this.ribbonTabStart = new System.Windows.Forms.RibbonTab();
            this.ribbonPanelStartPreview = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonStartPreviewPrint = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonStartPreviewPdf = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonStartPreviewEdit = new System.Windows.Forms.RibbonButton();
            this.ribbonTabHome = new System.Windows.Forms.RibbonTab();
            this.ribbonPanelPreview = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonPreviewPrint = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonPreviewPdf = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonPreviewCreate = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelLayout = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonLayoutPage = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutNormal = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom50 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom75 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom100 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom125 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom150 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom200 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom250 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom300 = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonLayoutZoom400 = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelClipboard = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonPaste = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonCut = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonCopy = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonUndo = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonRedo = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonSelect = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelFind = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonFind = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonReplace = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelInsert = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonAddField = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddImage = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddImageFromFile = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddImageLogo = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddTable = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddPageBreak = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddFilecontent = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonAddSymbol = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelFormat = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonFormatFont = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatParagraph = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTabs = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatImage = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTable = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTableAddColumnLeft = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTableAddColumnRight = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTableAddRowAbove = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTableAddRowBelow = new System.Windows.Forms.RibbonButton();
            this.ribbonSeparator5 = new System.Windows.Forms.RibbonSeparator();
            this.ribbonButtonFormatTableRemoveColumn = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTableRemoveRow = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatTableRemoveTable = new System.Windows.Forms.RibbonButton();
            this.ribbonSeparator6 = new System.Windows.Forms.RibbonSeparator();
            this.ribbonButtonFormatTableSplit = new System.Windows.Forms.RibbonButton();
            this.ribbonSeparator3 = new System.Windows.Forms.RibbonSeparator();
            this.ribbonButtonFormatTableProperties = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatPage = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonFormatWatermark = new System.Windows.Forms.RibbonButton();
            this.ribbonTabAdvanced = new System.Windows.Forms.RibbonTab();
            this.ribbonPanelAdvancedFields = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonDatabaseFields = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelReport = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonReportControls = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonReportFields = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonControlUsages = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelView = new System.Windows.Forms.RibbonPanel();
            this.ribbonCheckBoxControls = new System.Windows.Forms.RibbonCheckBox();
            this.ribbonCheckBoxOverallView = new System.Windows.Forms.RibbonCheckBox();
            this.ribbonCheckBoxProperties = new System.Windows.Forms.RibbonCheckBox();
            this.ribbonButtonViewControls = new System.Windows.Forms.RibbonButton();
            this.ribbonPanelDatafile = new System.Windows.Forms.RibbonPanel();
            this.ribbonPanelDatabase = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonDatabaseRtxOpen = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonDatabaseRtxSave = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonDatabaseRtxDelete = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonDatabaseRlvImport = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonExportAll = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonOpenData = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonCloseData = new System.Windows.Forms.RibbonButton();
            this.ribbonSeparator4 = new System.Windows.Forms.RibbonSeparator();
            this.ribbonButtonExportData = new System.Windows.Forms.RibbonButton();
            this.ribbonTabOverallView = new System.Windows.Forms.RibbonTab();
            this.ribbonPanelChanges = new System.Windows.Forms.RibbonPanel();
            this.ribbonButtonChangesControls = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonChangesUndo = new System.Windows.Forms.RibbonButton();
            this.ribbonButtonChangesCommit = new System.Windows.Forms.RibbonButton();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.loadWorker = new System.ComponentModel.BackgroundWorker();
            this.tabControl = new global::TextControl.UI.SortableTabControl(this.components);
            this.multiPropertyGrid = new global::TextControl.TPREdit.UI.MultiPropertyGrid();
            this.statusStrip.SuspendLayout();
            this.tabControlContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar,
            this.toolStripStatusLabel,
            this.toolStripStatusLabelModify,
            this.toolStripStatusLabelUser});
            this.statusStrip.Location = new System.Drawing.Point(0, 574);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1154, 22);
            this.statusStrip.TabIndex = 12;
            this.statusStrip.Text = "statusStrip";
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar.Visible = false;
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.AutoSize = false;
            this.toolStripStatusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabel.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(939, 17);
            this.toolStripStatusLabel.Spring = true;
            this.toolStripStatusLabel.Text = "...";
            this.toolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelModify
            // 
            this.toolStripStatusLabelModify.AutoSize = false;
            this.toolStripStatusLabelModify.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelModify.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelModify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelModify.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.toolStripStatusLabelModify.Name = "toolStripStatusLabelModify";
            this.toolStripStatusLabelModify.Size = new System.Drawing.Size(100, 17);
            // 
            // toolStripStatusLabelUser
            // 
            this.toolStripStatusLabelUser.AutoSize = false;
            this.toolStripStatusLabelUser.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelUser.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelUser.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.toolStripStatusLabelUser.Name = "toolStripStatusLabelUser";
            this.toolStripStatusLabelUser.Size = new System.Drawing.Size(100, 17);
            // 
            // tabControlContextMenuStrip
            // 
            this.tabControlContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.closeTabMenuItem});
            this.tabControlContextMenuStrip.Name = "tabControlContextMenuStrip";
            this.tabControlContextMenuStrip.Size = new System.Drawing.Size(126, 26);
            this.tabControlContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.tabControlContextMenuStrip_Opening);
            // 
            // closeTabMenuItem
            // 
            this.closeTabMenuItem.Name = "closeTabMenuItem";
            this.closeTabMenuItem.Size = new System.Drawing.Size(125, 22);
            this.closeTabMenuItem.Text = "Schließen";
            this.closeTabMenuItem.Click += new System.EventHandler(this.closeTabMenuItem_Click);
            // 
            // ribbonMain
            // 
            this.ribbonMain.CaptionBarVisible = false;
            this.ribbonMain.Cursor = System.Windows.Forms.Cursors.Default;
            this.ribbonMain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ribbonMain.Location = new System.Drawing.Point(0, 0);
            this.ribbonMain.Minimized = false;
            this.ribbonMain.Name = "ribbonMain";
            // 
            // 
            // 
            this.ribbonMain.OrbDropDown.BorderRoundness = 8;
            this.ribbonMain.OrbDropDown.Location = new System.Drawing.Point(0, 0);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemRtxOpen);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemRlvOpen);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemRtxSaveAs);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemRtxSave);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemTxExport);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonSeparator1);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemOptions);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemProtocol);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemAbout);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonSeparator2);
            this.ribbonMain.OrbDropDown.MenuItems.Add(this.ribbonOrbMenuItemQuit);
            this.ribbonMain.OrbDropDown.Name = "";
            this.ribbonMain.OrbDropDown.Size = new System.Drawing.Size(527, 430);
            this.ribbonMain.OrbDropDown.TabIndex = 0;
            this.ribbonMain.OrbDropDown.Opening += new System.ComponentModel.CancelEventHandler(this.ribbonMain_OrbDropDown_Opening);
            this.ribbonMain.OrbStyle = System.Windows.Forms.RibbonOrbStyle.Office_2013;
            this.ribbonMain.OrbText = "Datei";
            this.ribbonMain.PanelCaptionHeight = 18;
            this.ribbonMain.RibbonTabFont = new System.Drawing.Font("Trebuchet MS", 9F);
            this.ribbonMain.Size = new System.Drawing.Size(1154, 117);
            this.ribbonMain.TabIndex = 0;
            this.ribbonMain.Tabs.Add(this.ribbonTabStart);
            this.ribbonMain.Tabs.Add(this.ribbonTabHome);
            this.ribbonMain.Tabs.Add(this.ribbonTabAdvanced);
            this.ribbonMain.Tabs.Add(this.ribbonTabOverallView);
            this.ribbonMain.TabSpacing = 4;
            this.ribbonMain.ThemeColor = System.Windows.Forms.RibbonTheme.Black;
            // 
            // ribbonOrbMenuItemRtxOpen
            // 
            this.ribbonOrbMenuItemRtxOpen.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemRtxOpen.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxOpen.Image")));
            this.ribbonOrbMenuItemRtxOpen.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxOpen.LargeImage")));
            this.ribbonOrbMenuItemRtxOpen.Name = "ribbonOrbMenuItemRtxOpen";
            this.ribbonOrbMenuItemRtxOpen.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxOpen.SmallImage")));
            this.ribbonOrbMenuItemRtxOpen.Text = "Öffnen...";
            this.ribbonOrbMenuItemRtxOpen.Click += new System.EventHandler(this.ribbonOrbMenuItemRtxOpen_Click);
            // 
            // ribbonOrbMenuItemRlvOpen
            // 
            this.ribbonOrbMenuItemRlvOpen.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemRlvOpen.Name = "ribbonOrbMenuItemRlvOpen";
            this.ribbonOrbMenuItemRlvOpen.Text = "RLV importieren...";
            this.ribbonOrbMenuItemRlvOpen.Click += new System.EventHandler(this.ribbonButtonRlvOpen_Click);
            // 
            // ribbonOrbMenuItemRtxSaveAs
            // 
            this.ribbonOrbMenuItemRtxSaveAs.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemRtxSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxSaveAs.Image")));
            this.ribbonOrbMenuItemRtxSaveAs.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxSaveAs.LargeImage")));
            this.ribbonOrbMenuItemRtxSaveAs.Name = "ribbonOrbMenuItemRtxSaveAs";
            this.ribbonOrbMenuItemRtxSaveAs.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxSaveAs.SmallImage")));
            this.ribbonOrbMenuItemRtxSaveAs.Text = "Speichern unter...";
            this.ribbonOrbMenuItemRtxSaveAs.Click += new System.EventHandler(this.ribbonOrbMenuItemRtxSaveAs_Click);
            // 
            // ribbonOrbMenuItemRtxSave
            // 
            this.ribbonOrbMenuItemRtxSave.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxSave.Image")));
            this.ribbonOrbMenuItemRtxSave.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxSave.LargeImage")));
            this.ribbonOrbMenuItemRtxSave.Name = "ribbonOrbMenuItemRtxSave";
            this.ribbonOrbMenuItemRtxSave.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemRtxSave.SmallImage")));
            this.ribbonOrbMenuItemRtxSave.Text = "Speichern";
            this.ribbonOrbMenuItemRtxSave.Click += new System.EventHandler(this.ribbonOrbMenuItemRtxSave_Click);
            // 
            // ribbonOrbMenuItemTxExport
            // 
            this.ribbonOrbMenuItemTxExport.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemTxExport.Image")));
            this.ribbonOrbMenuItemTxExport.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemTxExport.LargeImage")));
            this.ribbonOrbMenuItemTxExport.Name = "ribbonOrbMenuItemTxExport";
            this.ribbonOrbMenuItemTxExport.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemTxExport.SmallImage")));
            this.ribbonOrbMenuItemTxExport.Text = "Exportieren...";
            this.ribbonOrbMenuItemTxExport.ToolTip = "Exportieren...";
            this.ribbonOrbMenuItemTxExport.Click += new System.EventHandler(this.ribbonOrbMenuItemTxExport_Click);
            // 
            // ribbonSeparator1
            // 
            this.ribbonSeparator1.Name = "ribbonSeparator1";
            // 
            // ribbonOrbMenuItemOptions
            // 
            this.ribbonOrbMenuItemOptions.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemOptions.Image")));
            this.ribbonOrbMenuItemOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemOptions.LargeImage")));
            this.ribbonOrbMenuItemOptions.Name = "ribbonOrbMenuItemOptions";
            this.ribbonOrbMenuItemOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemOptions.SmallImage")));
            this.ribbonOrbMenuItemOptions.Text = "Optionen....";
            this.ribbonOrbMenuItemOptions.ToolTip = "Optionen....";
            this.ribbonOrbMenuItemOptions.Click += new System.EventHandler(this.ribbonOrbMenuItemOptions_Click);
            // 
            // ribbonOrbMenuItemProtocol
            // 
            this.ribbonOrbMenuItemProtocol.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemProtocol.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemProtocol.Image")));
            this.ribbonOrbMenuItemProtocol.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemProtocol.LargeImage")));
            this.ribbonOrbMenuItemProtocol.Name = "ribbonOrbMenuItemProtocol";
            this.ribbonOrbMenuItemProtocol.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemProtocol.SmallImage")));
            this.ribbonOrbMenuItemProtocol.Text = "Protokoll...";
            this.ribbonOrbMenuItemProtocol.Click += new System.EventHandler(this.ribbonOrbMenuItemProtocol_Click);
            // 
            // ribbonOrbMenuItemAbout
            // 
            this.ribbonOrbMenuItemAbout.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemAbout.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemAbout.Image")));
            this.ribbonOrbMenuItemAbout.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemAbout.LargeImage")));
            this.ribbonOrbMenuItemAbout.Name = "ribbonOrbMenuItemAbout";
            this.ribbonOrbMenuItemAbout.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemAbout.SmallImage")));
            this.ribbonOrbMenuItemAbout.Text = "Über...";
            this.ribbonOrbMenuItemAbout.Click += new System.EventHandler(this.ribbonOrbMenuItemAbout_Click);
            // 
            // ribbonSeparator2
            // 
            this.ribbonSeparator2.Name = "ribbonSeparator2";
            // 
            // ribbonOrbMenuItemQuit
            // 
            this.ribbonOrbMenuItemQuit.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonOrbMenuItemQuit.Image = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemQuit.Image")));
            this.ribbonOrbMenuItemQuit.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemQuit.LargeImage")));
            this.ribbonOrbMenuItemQuit.Name = "ribbonOrbMenuItemQuit";
            this.ribbonOrbMenuItemQuit.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonOrbMenuItemQuit.SmallImage")));
            this.ribbonOrbMenuItemQuit.Text = "Beenden";
            this.ribbonOrbMenuItemQuit.Click += new System.EventHandler(this.ribbonOrbMenuItemQuit_Click);
            // 
            // ribbonTabStart
            // 
            this.ribbonTabStart.Name = "ribbonTabStart";
            this.ribbonTabStart.Panels.Add(this.ribbonPanelStartPreview);
            this.ribbonTabStart.Text = "Start";
            this.ribbonTabStart.ActiveChanged += new System.EventHandler(this.ribbonTabStart_ActiveChanged);
            // 
            // ribbonPanelStartPreview
            // 
            this.ribbonPanelStartPreview.ButtonMoreVisible = false;
            this.ribbonPanelStartPreview.Items.Add(this.ribbonButtonStartPreviewPrint);
            this.ribbonPanelStartPreview.Items.Add(this.ribbonButtonStartPreviewPdf);
            this.ribbonPanelStartPreview.Items.Add(this.ribbonButtonStartPreviewEdit);
            this.ribbonPanelStartPreview.Name = "ribbonPanelStartPreview";
            this.ribbonPanelStartPreview.Text = "Vorschau";
            // 
            // ribbonButtonStartPreviewPrint
            // 
            this.ribbonButtonStartPreviewPrint.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewPrint.Image")));
            this.ribbonButtonStartPreviewPrint.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewPrint.LargeImage")));
            this.ribbonButtonStartPreviewPrint.Name = "ribbonButtonStartPreviewPrint";
            this.ribbonButtonStartPreviewPrint.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewPrint.SmallImage")));
            this.ribbonButtonStartPreviewPrint.Text = "Drucken";
            this.ribbonButtonStartPreviewPrint.ToolTip = "Drucken";
            this.ribbonButtonStartPreviewPrint.Click += new System.EventHandler(this.ribbonButtonPreviewPrint_Click);
            // 
            // ribbonButtonStartPreviewPdf
            // 
            this.ribbonButtonStartPreviewPdf.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewPdf.Image")));
            this.ribbonButtonStartPreviewPdf.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewPdf.LargeImage")));
            this.ribbonButtonStartPreviewPdf.Name = "ribbonButtonStartPreviewPdf";
            this.ribbonButtonStartPreviewPdf.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewPdf.SmallImage")));
            this.ribbonButtonStartPreviewPdf.Text = ACTION_PDF;
            this.ribbonButtonStartPreviewPdf.ToolTip = ACTION_PDF;
            this.ribbonButtonStartPreviewPdf.Click += new System.EventHandler(this.ribbonButtonPreviewPdf_Click);
            // 
            // ribbonButtonStartPreviewEdit
            // 
            this.ribbonButtonStartPreviewEdit.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewEdit.Image")));
            this.ribbonButtonStartPreviewEdit.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewEdit.LargeImage")));
            this.ribbonButtonStartPreviewEdit.Name = "ribbonButtonStartPreviewEdit";
            this.ribbonButtonStartPreviewEdit.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonStartPreviewEdit.SmallImage")));
            this.ribbonButtonStartPreviewEdit.Text = "Bearbeiten";
            this.ribbonButtonStartPreviewEdit.ToolTip = "Bearbeiten";
            this.ribbonButtonStartPreviewEdit.Click += new System.EventHandler(this.ribbonButtonPreviewEdit_Click);
            // 
            // ribbonTabHome
            // 
            this.ribbonTabHome.Name = "ribbonTabHome";
            this.ribbonTabHome.Panels.Add(this.ribbonPanelPreview);
            this.ribbonTabHome.Panels.Add(this.ribbonPanelLayout);
            this.ribbonTabHome.Panels.Add(this.ribbonPanelClipboard);
            this.ribbonTabHome.Panels.Add(this.ribbonPanelFind);
            this.ribbonTabHome.Panels.Add(this.ribbonPanelInsert);
            this.ribbonTabHome.Panels.Add(this.ribbonPanelFormat);
            this.ribbonTabHome.Text = "Start";
            this.ribbonTabHome.ActiveChanged += new System.EventHandler(this.ribbonTabHome_ActiveChanged);
            // 
            // ribbonPanelPreview
            // 
            this.ribbonPanelPreview.ButtonMoreVisible = false;
            this.ribbonPanelPreview.Items.Add(this.ribbonButtonPreviewPrint);
            this.ribbonPanelPreview.Items.Add(this.ribbonButtonPreviewPdf);
            this.ribbonPanelPreview.Items.Add(this.ribbonButtonPreviewCreate);
            this.ribbonPanelPreview.Name = "ribbonPanelPreview";
            this.ribbonPanelPreview.Text = "Vorschau";
            // 
            // ribbonButtonPreviewPrint
            // 
            this.ribbonButtonPreviewPrint.Enabled = false;
            this.ribbonButtonPreviewPrint.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewPrint.Image")));
            this.ribbonButtonPreviewPrint.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewPrint.LargeImage")));
            this.ribbonButtonPreviewPrint.Name = "ribbonButtonPreviewPrint";
            this.ribbonButtonPreviewPrint.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewPrint.SmallImage")));
            this.ribbonButtonPreviewPrint.Text = "Drucken";
            this.ribbonButtonPreviewPrint.ToolTip = "Drucken";
            this.ribbonButtonPreviewPrint.Click += new System.EventHandler(this.ribbonButtonPreviewPrint_Click);
            // 
            // ribbonButtonPreviewPdf
            // 
            this.ribbonButtonPreviewPdf.Enabled = false;
            this.ribbonButtonPreviewPdf.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewPdf.Image")));
            this.ribbonButtonPreviewPdf.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewPdf.LargeImage")));
            this.ribbonButtonPreviewPdf.Name = "ribbonButtonPreviewPdf";
            this.ribbonButtonPreviewPdf.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewPdf.SmallImage")));
            this.ribbonButtonPreviewPdf.Text = ACTION_PDF;
            this.ribbonButtonPreviewPdf.ToolTip = ACTION_PDF;
            this.ribbonButtonPreviewPdf.Click += new System.EventHandler(this.ribbonButtonPreviewPdf_Click);
            // 
            // ribbonButtonPreviewCreate
            // 
            this.ribbonButtonPreviewCreate.Enabled = false;
            this.ribbonButtonPreviewCreate.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewCreate.Image")));
            this.ribbonButtonPreviewCreate.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewCreate.LargeImage")));
            this.ribbonButtonPreviewCreate.Name = "ribbonButtonPreviewCreate";
            this.ribbonButtonPreviewCreate.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPreviewCreate.SmallImage")));
            this.ribbonButtonPreviewCreate.Text = "Erstellen";
            this.ribbonButtonPreviewCreate.ToolTip = "Erstellen";
            this.ribbonButtonPreviewCreate.Click += new System.EventHandler(this.ribbonButtonPreviewCreate_Click);
            // 
            // ribbonPanelLayout
            // 
            this.ribbonPanelLayout.ButtonMoreVisible = false;
            this.ribbonPanelLayout.Items.Add(this.ribbonButtonLayoutPage);
            this.ribbonPanelLayout.Items.Add(this.ribbonButtonLayoutNormal);
            this.ribbonPanelLayout.Items.Add(this.ribbonButtonLayoutZoom);
            this.ribbonPanelLayout.Name = "ribbonPanelLayout";
            this.ribbonPanelLayout.Text = "Layout";
            // 
            // ribbonButtonLayoutPage
            // 
            this.ribbonButtonLayoutPage.Enabled = false;
            this.ribbonButtonLayoutPage.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutPage.Image")));
            this.ribbonButtonLayoutPage.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutPage.LargeImage")));
            this.ribbonButtonLayoutPage.Name = "ribbonButtonLayoutPage";
            this.ribbonButtonLayoutPage.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutPage.SmallImage")));
            this.ribbonButtonLayoutPage.Text = "Seite";
            this.ribbonButtonLayoutPage.ToolTip = "Seite";
            this.ribbonButtonLayoutPage.Click += new System.EventHandler(this.ribbonButtonLayoutPage_Click);
            // 
            // ribbonButtonLayoutNormal
            // 
            this.ribbonButtonLayoutNormal.Enabled = false;
            this.ribbonButtonLayoutNormal.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutNormal.Image")));
            this.ribbonButtonLayoutNormal.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutNormal.LargeImage")));
            this.ribbonButtonLayoutNormal.Name = "ribbonButtonLayoutNormal";
            this.ribbonButtonLayoutNormal.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutNormal.SmallImage")));
            this.ribbonButtonLayoutNormal.Text = "Normal";
            this.ribbonButtonLayoutNormal.ToolTip = "Normal";
            this.ribbonButtonLayoutNormal.Click += new System.EventHandler(this.ribbonButtonLayoutNormal_Click);
            // 
            // ribbonButtonLayoutZoom
            // 
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom50);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom75);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom100);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom125);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom150);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom200);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom250);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom300);
            this.ribbonButtonLayoutZoom.DropDownItems.Add(this.ribbonButtonLayoutZoom400);
            this.ribbonButtonLayoutZoom.Enabled = false;
            this.ribbonButtonLayoutZoom.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom.Image")));
            this.ribbonButtonLayoutZoom.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom.LargeImage")));
            this.ribbonButtonLayoutZoom.Name = "ribbonButtonLayoutZoom";
            this.ribbonButtonLayoutZoom.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom.SmallImage")));
            this.ribbonButtonLayoutZoom.Style = System.Windows.Forms.RibbonButtonStyle.DropDown;
            this.ribbonButtonLayoutZoom.Text = "Zoom";
            this.ribbonButtonLayoutZoom.DropDownShowing += new System.EventHandler(this.ribbonButtonLayoutZoom_DropDownShowing);
            // 
            // ribbonButtonLayoutZoom50
            // 
            this.ribbonButtonLayoutZoom50.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom50.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom50.Image")));
            this.ribbonButtonLayoutZoom50.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom50.LargeImage")));
            this.ribbonButtonLayoutZoom50.Name = "ribbonButtonLayoutZoom50";
            this.ribbonButtonLayoutZoom50.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom50.SmallImage")));
            this.ribbonButtonLayoutZoom50.Tag = "50";
            this.ribbonButtonLayoutZoom50.Text = "50%";
            this.ribbonButtonLayoutZoom50.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom75
            // 
            this.ribbonButtonLayoutZoom75.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom75.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom75.Image")));
            this.ribbonButtonLayoutZoom75.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom75.LargeImage")));
            this.ribbonButtonLayoutZoom75.Name = "ribbonButtonLayoutZoom75";
            this.ribbonButtonLayoutZoom75.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom75.SmallImage")));
            this.ribbonButtonLayoutZoom75.Tag = "75";
            this.ribbonButtonLayoutZoom75.Text = "75%";
            this.ribbonButtonLayoutZoom75.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom100
            // 
            this.ribbonButtonLayoutZoom100.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom100.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom100.Image")));
            this.ribbonButtonLayoutZoom100.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom100.LargeImage")));
            this.ribbonButtonLayoutZoom100.Name = "ribbonButtonLayoutZoom100";
            this.ribbonButtonLayoutZoom100.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom100.SmallImage")));
            this.ribbonButtonLayoutZoom100.Tag = "100";
            this.ribbonButtonLayoutZoom100.Text = "100%";
            this.ribbonButtonLayoutZoom100.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom125
            // 
            this.ribbonButtonLayoutZoom125.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom125.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom125.Image")));
            this.ribbonButtonLayoutZoom125.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom125.LargeImage")));
            this.ribbonButtonLayoutZoom125.Name = "ribbonButtonLayoutZoom125";
            this.ribbonButtonLayoutZoom125.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom125.SmallImage")));
            this.ribbonButtonLayoutZoom125.Tag = "125";
            this.ribbonButtonLayoutZoom125.Text = "125%";
            this.ribbonButtonLayoutZoom125.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom150
            // 
            this.ribbonButtonLayoutZoom150.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom150.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom150.Image")));
            this.ribbonButtonLayoutZoom150.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom150.LargeImage")));
            this.ribbonButtonLayoutZoom150.Name = "ribbonButtonLayoutZoom150";
            this.ribbonButtonLayoutZoom150.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom150.SmallImage")));
            this.ribbonButtonLayoutZoom150.Tag = "150";
            this.ribbonButtonLayoutZoom150.Text = "150%";
            this.ribbonButtonLayoutZoom150.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom200
            // 
            this.ribbonButtonLayoutZoom200.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom200.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom200.Image")));
            this.ribbonButtonLayoutZoom200.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom200.LargeImage")));
            this.ribbonButtonLayoutZoom200.Name = "ribbonButtonLayoutZoom200";
            this.ribbonButtonLayoutZoom200.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom200.SmallImage")));
            this.ribbonButtonLayoutZoom200.Tag = "200";
            this.ribbonButtonLayoutZoom200.Text = "200%";
            this.ribbonButtonLayoutZoom200.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom250
            // 
            this.ribbonButtonLayoutZoom250.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom250.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom250.Image")));
            this.ribbonButtonLayoutZoom250.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom250.LargeImage")));
            this.ribbonButtonLayoutZoom250.Name = "ribbonButtonLayoutZoom250";
            this.ribbonButtonLayoutZoom250.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom250.SmallImage")));
            this.ribbonButtonLayoutZoom250.Tag = "250";
            this.ribbonButtonLayoutZoom250.Text = "250%";
            this.ribbonButtonLayoutZoom250.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom300
            // 
            this.ribbonButtonLayoutZoom300.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom300.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom300.Image")));
            this.ribbonButtonLayoutZoom300.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom300.LargeImage")));
            this.ribbonButtonLayoutZoom300.Name = "ribbonButtonLayoutZoom300";
            this.ribbonButtonLayoutZoom300.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom300.SmallImage")));
            this.ribbonButtonLayoutZoom300.Tag = "300";
            this.ribbonButtonLayoutZoom300.Text = "300%";
            this.ribbonButtonLayoutZoom300.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonButtonLayoutZoom400
            // 
            this.ribbonButtonLayoutZoom400.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonLayoutZoom400.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom400.Image")));
            this.ribbonButtonLayoutZoom400.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom400.LargeImage")));
            this.ribbonButtonLayoutZoom400.Name = "ribbonButtonLayoutZoom400";
            this.ribbonButtonLayoutZoom400.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonLayoutZoom400.SmallImage")));
            this.ribbonButtonLayoutZoom400.Tag = "400";
            this.ribbonButtonLayoutZoom400.Text = "400%";
            this.ribbonButtonLayoutZoom400.Click += new System.EventHandler(this.ribbonButtonLayoutZoom_Click);
            // 
            // ribbonPanelClipboard
            // 
            this.ribbonPanelClipboard.ButtonMoreVisible = false;
            this.ribbonPanelClipboard.FlowsTo = System.Windows.Forms.RibbonPanelFlowDirection.Right;
            this.ribbonPanelClipboard.Items.Add(this.ribbonButtonPaste);
            this.ribbonPanelClipboard.Items.Add(this.ribbonButtonCut);
            this.ribbonPanelClipboard.Items.Add(this.ribbonButtonCopy);
            this.ribbonPanelClipboard.Items.Add(this.ribbonButtonUndo);
            this.ribbonPanelClipboard.Items.Add(this.ribbonButtonRedo);
            this.ribbonPanelClipboard.Items.Add(this.ribbonButtonSelect);
            this.ribbonPanelClipboard.Name = "ribbonPanelClipboard";
            this.ribbonPanelClipboard.Text = "Ablage";
            // 
            // ribbonButtonPaste
            // 
            this.ribbonButtonPaste.Enabled = false;
            this.ribbonButtonPaste.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPaste.Image")));
            this.ribbonButtonPaste.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPaste.LargeImage")));
            this.ribbonButtonPaste.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Overflow;
            this.ribbonButtonPaste.Name = "ribbonButtonPaste";
            this.ribbonButtonPaste.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonPaste.SmallImage")));
            this.ribbonButtonPaste.Text = "Einfügen";
            this.ribbonButtonPaste.ToolTip = "Einfügen";
            this.ribbonButtonPaste.Click += new System.EventHandler(this.ribbonButtonPaste_Click);
            // 
            // ribbonButtonCut
            // 
            this.ribbonButtonCut.Enabled = false;
            this.ribbonButtonCut.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCut.Image")));
            this.ribbonButtonCut.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCut.LargeImage")));
            this.ribbonButtonCut.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Overflow;
            this.ribbonButtonCut.Name = "ribbonButtonCut";
            this.ribbonButtonCut.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCut.SmallImage")));
            this.ribbonButtonCut.Text = "Ausschneiden";
            this.ribbonButtonCut.ToolTip = "Ausschneiden";
            this.ribbonButtonCut.Click += new System.EventHandler(this.ribbonButtonCut_Click);
            // 
            // ribbonButtonCopy
            // 
            this.ribbonButtonCopy.Enabled = false;
            this.ribbonButtonCopy.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCopy.Image")));
            this.ribbonButtonCopy.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCopy.LargeImage")));
            this.ribbonButtonCopy.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Overflow;
            this.ribbonButtonCopy.Name = "ribbonButtonCopy";
            this.ribbonButtonCopy.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCopy.SmallImage")));
            this.ribbonButtonCopy.Text = "Kopieren";
            this.ribbonButtonCopy.ToolTip = "Kopieren";
            this.ribbonButtonCopy.Click += new System.EventHandler(this.ribbonButtonCopy_Click);
            // 
            // ribbonButtonUndo
            // 
            this.ribbonButtonUndo.Enabled = false;
            this.ribbonButtonUndo.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonUndo.Image")));
            this.ribbonButtonUndo.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonUndo.LargeImage")));
            this.ribbonButtonUndo.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Overflow;
            this.ribbonButtonUndo.Name = "ribbonButtonUndo";
            this.ribbonButtonUndo.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonUndo.SmallImage")));
            this.ribbonButtonUndo.Text = "Rückgängig";
            this.ribbonButtonUndo.ToolTip = "Rückgängig";
            this.ribbonButtonUndo.Click += new System.EventHandler(this.ribbonButtonUndo_Click);
            // 
            // ribbonButtonRedo
            // 
            this.ribbonButtonRedo.Enabled = false;
            this.ribbonButtonRedo.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonRedo.Image")));
            this.ribbonButtonRedo.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonRedo.LargeImage")));
            this.ribbonButtonRedo.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Overflow;
            this.ribbonButtonRedo.Name = "ribbonButtonRedo";
            this.ribbonButtonRedo.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonRedo.SmallImage")));
            this.ribbonButtonRedo.Text = "Wiederherstellen";
            this.ribbonButtonRedo.ToolTip = "Wiederherstellen";
            this.ribbonButtonRedo.Click += new System.EventHandler(this.ribbonButtonRedo_Click);
            // 
            // ribbonButtonSelect
            // 
            this.ribbonButtonSelect.Enabled = false;
            this.ribbonButtonSelect.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonSelect.Image")));
            this.ribbonButtonSelect.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonSelect.LargeImage")));
            this.ribbonButtonSelect.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Overflow;
            this.ribbonButtonSelect.Name = "ribbonButtonSelect";
            this.ribbonButtonSelect.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonSelect.SmallImage")));
            this.ribbonButtonSelect.Text = "Alles markieren";
            this.ribbonButtonSelect.ToolTip = "Alles markieren";
            this.ribbonButtonSelect.Click += new System.EventHandler(this.ribbonButtonSelect_Click);
            // 
            // ribbonPanelFind
            // 
            this.ribbonPanelFind.ButtonMoreVisible = false;
            this.ribbonPanelFind.Items.Add(this.ribbonButtonFind);
            this.ribbonPanelFind.Items.Add(this.ribbonButtonReplace);
            this.ribbonPanelFind.Name = "ribbonPanelFind";
            this.ribbonPanelFind.Text = "Suchen";
            // 
            // ribbonButtonFind
            // 
            this.ribbonButtonFind.Enabled = false;
            this.ribbonButtonFind.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFind.Image")));
            this.ribbonButtonFind.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFind.LargeImage")));
            this.ribbonButtonFind.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Compact;
            this.ribbonButtonFind.Name = "ribbonButtonFind";
            this.ribbonButtonFind.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFind.SmallImage")));
            this.ribbonButtonFind.Text = "Suchen";
            this.ribbonButtonFind.ToolTip = "Suchen";
            this.ribbonButtonFind.Click += new System.EventHandler(this.ribbonButtonFind_Click);
            // 
            // ribbonButtonReplace
            // 
            this.ribbonButtonReplace.Enabled = false;
            this.ribbonButtonReplace.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReplace.Image")));
            this.ribbonButtonReplace.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReplace.LargeImage")));
            this.ribbonButtonReplace.MaxSizeMode = System.Windows.Forms.RibbonElementSizeMode.Compact;
            this.ribbonButtonReplace.Name = "ribbonButtonReplace";
            this.ribbonButtonReplace.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReplace.SmallImage")));
            this.ribbonButtonReplace.Text = "Ersetzen";
            this.ribbonButtonReplace.ToolTip = "Ersetzen";
            this.ribbonButtonReplace.Click += new System.EventHandler(this.ribbonButtonReplace_Click);
            // 
            // ribbonPanelInsert
            // 
            this.ribbonPanelInsert.ButtonMoreVisible = false;
            this.ribbonPanelInsert.Items.Add(this.ribbonButtonAddField);
            this.ribbonPanelInsert.Items.Add(this.ribbonButtonAddImage);
            this.ribbonPanelInsert.Items.Add(this.ribbonButtonAddTable);
            this.ribbonPanelInsert.Items.Add(this.ribbonButtonAddPageBreak);
            this.ribbonPanelInsert.Items.Add(this.ribbonButtonAddFilecontent);
            this.ribbonPanelInsert.Items.Add(this.ribbonButtonAddSymbol);
            this.ribbonPanelInsert.Name = "ribbonPanelInsert";
            this.ribbonPanelInsert.Text = "Einfügen";
            // 
            // ribbonButtonAddField
            // 
            this.ribbonButtonAddField.Enabled = false;
            this.ribbonButtonAddField.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddField.Image")));
            this.ribbonButtonAddField.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddField.LargeImage")));
            this.ribbonButtonAddField.Name = "ribbonButtonAddField";
            this.ribbonButtonAddField.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddField.SmallImage")));
            this.ribbonButtonAddField.Text = "Feld";
            this.ribbonButtonAddField.ToolTip = "Feld";
            this.ribbonButtonAddField.Click += new System.EventHandler(this.ribbonButtonAddField_Click);
            // 
            // ribbonButtonAddImage
            // 
            this.ribbonButtonAddImage.DropDownItems.Add(this.ribbonButtonAddImageFromFile);
            this.ribbonButtonAddImage.DropDownItems.Add(this.ribbonButtonAddImageLogo);
            this.ribbonButtonAddImage.Enabled = false;
            this.ribbonButtonAddImage.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImage.Image")));
            this.ribbonButtonAddImage.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImage.LargeImage")));
            this.ribbonButtonAddImage.Name = "ribbonButtonAddImage";
            this.ribbonButtonAddImage.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImage.SmallImage")));
            this.ribbonButtonAddImage.Style = System.Windows.Forms.RibbonButtonStyle.DropDown;
            this.ribbonButtonAddImage.Text = "Bild";
            this.ribbonButtonAddImage.ToolTip = "Bild";
            // 
            // ribbonButtonAddImageFromFile
            // 
            this.ribbonButtonAddImageFromFile.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonAddImageFromFile.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImageFromFile.Image")));
            this.ribbonButtonAddImageFromFile.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImageFromFile.LargeImage")));
            this.ribbonButtonAddImageFromFile.Name = "ribbonButtonAddImageFromFile";
            this.ribbonButtonAddImageFromFile.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImageFromFile.SmallImage")));
            this.ribbonButtonAddImageFromFile.Text = "Datei...";
            this.ribbonButtonAddImageFromFile.Click += new System.EventHandler(this.ribbonButtonAddImage_Click);
            // 
            // ribbonButtonAddImageLogo
            // 
            this.ribbonButtonAddImageLogo.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonAddImageLogo.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImageLogo.Image")));
            this.ribbonButtonAddImageLogo.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImageLogo.LargeImage")));
            this.ribbonButtonAddImageLogo.Name = "ribbonButtonAddImageLogo";
            this.ribbonButtonAddImageLogo.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddImageLogo.SmallImage")));
            this.ribbonButtonAddImageLogo.Text = "Mandanten-Logo";
            this.ribbonButtonAddImageLogo.Click += new System.EventHandler(this.ribbonButtonAddImageLogo_Click);
            // 
            // ribbonButtonAddTable
            // 
            this.ribbonButtonAddTable.Enabled = false;
            this.ribbonButtonAddTable.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddTable.Image")));
            this.ribbonButtonAddTable.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddTable.LargeImage")));
            this.ribbonButtonAddTable.Name = "ribbonButtonAddTable";
            this.ribbonButtonAddTable.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddTable.SmallImage")));
            this.ribbonButtonAddTable.Text = "Tabelle";
            this.ribbonButtonAddTable.ToolTip = "Tabelle";
            this.ribbonButtonAddTable.Click += new System.EventHandler(this.ribbonButtonAddTable_Click);
            // 
            // ribbonButtonAddPageBreak
            // 
            this.ribbonButtonAddPageBreak.Enabled = false;
            this.ribbonButtonAddPageBreak.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddPageBreak.Image")));
            this.ribbonButtonAddPageBreak.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddPageBreak.LargeImage")));
            this.ribbonButtonAddPageBreak.Name = "ribbonButtonAddPageBreak";
            this.ribbonButtonAddPageBreak.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddPageBreak.SmallImage")));
            this.ribbonButtonAddPageBreak.Text = "Umbruch";
            this.ribbonButtonAddPageBreak.ToolTip = "Umbruch";
            this.ribbonButtonAddPageBreak.Click += new System.EventHandler(this.ribbonButtonAddPageBreak_Click);
            // 
            // ribbonButtonAddFilecontent
            // 
            this.ribbonButtonAddFilecontent.Enabled = false;
            this.ribbonButtonAddFilecontent.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddFilecontent.Image")));
            this.ribbonButtonAddFilecontent.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddFilecontent.LargeImage")));
            this.ribbonButtonAddFilecontent.Name = "ribbonButtonAddFilecontent";
            this.ribbonButtonAddFilecontent.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddFilecontent.SmallImage")));
            this.ribbonButtonAddFilecontent.Text = "Datei";
            this.ribbonButtonAddFilecontent.ToolTip = "Datei";
            this.ribbonButtonAddFilecontent.Click += new System.EventHandler(this.ribbonButtonAddFilecontent_Click);
            // 
            // ribbonButtonAddSymbol
            // 
            this.ribbonButtonAddSymbol.Enabled = false;
            this.ribbonButtonAddSymbol.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddSymbol.Image")));
            this.ribbonButtonAddSymbol.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddSymbol.LargeImage")));
            this.ribbonButtonAddSymbol.Name = "ribbonButtonAddSymbol";
            this.ribbonButtonAddSymbol.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonAddSymbol.SmallImage")));
            this.ribbonButtonAddSymbol.Text = "Symbol";
            this.ribbonButtonAddSymbol.ToolTip = "Symbol";
            this.ribbonButtonAddSymbol.Click += new System.EventHandler(this.ribbonButtonAddSymbol_Click);
            // 
            // ribbonPanelFormat
            // 
            this.ribbonPanelFormat.ButtonMoreVisible = false;
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatFont);
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatParagraph);
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatTabs);
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatImage);
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatTable);
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatPage);
            this.ribbonPanelFormat.Items.Add(this.ribbonButtonFormatWatermark);
            this.ribbonPanelFormat.Name = "ribbonPanelFormat";
            this.ribbonPanelFormat.Text = "Format";
            // 
            // ribbonButtonFormatFont
            // 
            this.ribbonButtonFormatFont.Enabled = false;
            this.ribbonButtonFormatFont.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatFont.Image")));
            this.ribbonButtonFormatFont.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatFont.LargeImage")));
            this.ribbonButtonFormatFont.Name = "ribbonButtonFormatFont";
            this.ribbonButtonFormatFont.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatFont.SmallImage")));
            this.ribbonButtonFormatFont.Text = "Zeichen";
            this.ribbonButtonFormatFont.ToolTip = "Zeichen";
            this.ribbonButtonFormatFont.Click += new System.EventHandler(this.ribbonButtonFormatFont_Click);
            // 
            // ribbonButtonFormatParagraph
            // 
            this.ribbonButtonFormatParagraph.Enabled = false;
            this.ribbonButtonFormatParagraph.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatParagraph.Image")));
            this.ribbonButtonFormatParagraph.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatParagraph.LargeImage")));
            this.ribbonButtonFormatParagraph.Name = "ribbonButtonFormatParagraph";
            this.ribbonButtonFormatParagraph.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatParagraph.SmallImage")));
            this.ribbonButtonFormatParagraph.Text = "Absatz";
            this.ribbonButtonFormatParagraph.ToolTip = "Absatz";
            this.ribbonButtonFormatParagraph.Click += new System.EventHandler(this.ribbonButtonFormatParagraph_Click);
            // 
            // ribbonButtonFormatTabs
            // 
            this.ribbonButtonFormatTabs.Enabled = false;
            this.ribbonButtonFormatTabs.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTabs.Image")));
            this.ribbonButtonFormatTabs.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTabs.LargeImage")));
            this.ribbonButtonFormatTabs.Name = "ribbonButtonFormatTabs";
            this.ribbonButtonFormatTabs.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTabs.SmallImage")));
            this.ribbonButtonFormatTabs.Text = "Tabulator";
            this.ribbonButtonFormatTabs.ToolTip = "Tabulator";
            this.ribbonButtonFormatTabs.Click += new System.EventHandler(this.ribbonButtonFormatTabs_Click);
            // 
            // ribbonButtonFormatImage
            // 
            this.ribbonButtonFormatImage.Enabled = false;
            this.ribbonButtonFormatImage.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatImage.Image")));
            this.ribbonButtonFormatImage.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatImage.LargeImage")));
            this.ribbonButtonFormatImage.Name = "ribbonButtonFormatImage";
            this.ribbonButtonFormatImage.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatImage.SmallImage")));
            this.ribbonButtonFormatImage.Text = "Bild";
            this.ribbonButtonFormatImage.ToolTip = "Bild";
            this.ribbonButtonFormatImage.Click += new System.EventHandler(this.ribbonButtonFormatImage_Click);
            // 
            // ribbonButtonFormatTable
            // 
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableAddColumnLeft);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableAddColumnRight);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableAddRowAbove);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableAddRowBelow);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonSeparator5);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableRemoveColumn);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableRemoveRow);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableRemoveTable);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonSeparator6);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableSplit);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonSeparator3);
            this.ribbonButtonFormatTable.DropDownItems.Add(this.ribbonButtonFormatTableProperties);
            this.ribbonButtonFormatTable.Enabled = false;
            this.ribbonButtonFormatTable.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTable.Image")));
            this.ribbonButtonFormatTable.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTable.LargeImage")));
            this.ribbonButtonFormatTable.Name = "ribbonButtonFormatTable";
            this.ribbonButtonFormatTable.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTable.SmallImage")));
            this.ribbonButtonFormatTable.Style = System.Windows.Forms.RibbonButtonStyle.DropDown;
            this.ribbonButtonFormatTable.Text = "Tabelle";
            this.ribbonButtonFormatTable.ToolTip = "Tabelle";
            // 
            // ribbonButtonFormatTableAddColumnLeft
            // 
            this.ribbonButtonFormatTableAddColumnLeft.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableAddColumnLeft.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddColumnLeft.Image")));
            this.ribbonButtonFormatTableAddColumnLeft.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddColumnLeft.LargeImage")));
            this.ribbonButtonFormatTableAddColumnLeft.Name = "ribbonButtonFormatTableAddColumnLeft";
            this.ribbonButtonFormatTableAddColumnLeft.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddColumnLeft.SmallImage")));
            this.ribbonButtonFormatTableAddColumnLeft.Text = "Spalte links einfügen";
            this.ribbonButtonFormatTableAddColumnLeft.Click += new System.EventHandler(this.ribbonButtonFormatTableAddColumnLeft_Click);
            // 
            // ribbonButtonFormatTableAddColumnRight
            // 
            this.ribbonButtonFormatTableAddColumnRight.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableAddColumnRight.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddColumnRight.Image")));
            this.ribbonButtonFormatTableAddColumnRight.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddColumnRight.LargeImage")));
            this.ribbonButtonFormatTableAddColumnRight.Name = "ribbonButtonFormatTableAddColumnRight";
            this.ribbonButtonFormatTableAddColumnRight.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddColumnRight.SmallImage")));
            this.ribbonButtonFormatTableAddColumnRight.Text = "Spalte rechts einfügen";
            this.ribbonButtonFormatTableAddColumnRight.Click += new System.EventHandler(this.ribbonButtonFormatTableAddColumnRight_Click);
            // 
            // ribbonButtonFormatTableAddRowAbove
            // 
            this.ribbonButtonFormatTableAddRowAbove.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableAddRowAbove.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddRowAbove.Image")));
            this.ribbonButtonFormatTableAddRowAbove.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddRowAbove.LargeImage")));
            this.ribbonButtonFormatTableAddRowAbove.Name = "ribbonButtonFormatTableAddRowAbove";
            this.ribbonButtonFormatTableAddRowAbove.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddRowAbove.SmallImage")));
            this.ribbonButtonFormatTableAddRowAbove.Text = "Zeile oben einfügen";
            this.ribbonButtonFormatTableAddRowAbove.Click += new System.EventHandler(this.ribbonButtonFormatTableAddRowAbove_Click);
            // 
            // ribbonButtonFormatTableAddRowBelow
            // 
            this.ribbonButtonFormatTableAddRowBelow.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableAddRowBelow.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddRowBelow.Image")));
            this.ribbonButtonFormatTableAddRowBelow.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddRowBelow.LargeImage")));
            this.ribbonButtonFormatTableAddRowBelow.Name = "ribbonButtonFormatTableAddRowBelow";
            this.ribbonButtonFormatTableAddRowBelow.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableAddRowBelow.SmallImage")));
            this.ribbonButtonFormatTableAddRowBelow.Text = "Zeile unten einfügen";
            this.ribbonButtonFormatTableAddRowBelow.Click += new System.EventHandler(this.ribbonButtonFormatTableAddRowBelow_Click);
            // 
            // ribbonSeparator5
            // 
            this.ribbonSeparator5.Name = "ribbonSeparator5";
            // 
            // ribbonButtonFormatTableRemoveColumn
            // 
            this.ribbonButtonFormatTableRemoveColumn.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableRemoveColumn.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveColumn.Image")));
            this.ribbonButtonFormatTableRemoveColumn.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveColumn.LargeImage")));
            this.ribbonButtonFormatTableRemoveColumn.Name = "ribbonButtonFormatTableRemoveColumn";
            this.ribbonButtonFormatTableRemoveColumn.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveColumn.SmallImage")));
            this.ribbonButtonFormatTableRemoveColumn.Text = "Spalte löschen";
            this.ribbonButtonFormatTableRemoveColumn.Click += new System.EventHandler(this.ribbonButtonFormatTableRemoveColumn_Click);
            // 
            // ribbonButtonFormatTableRemoveRow
            // 
            this.ribbonButtonFormatTableRemoveRow.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableRemoveRow.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveRow.Image")));
            this.ribbonButtonFormatTableRemoveRow.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveRow.LargeImage")));
            this.ribbonButtonFormatTableRemoveRow.Name = "ribbonButtonFormatTableRemoveRow";
            this.ribbonButtonFormatTableRemoveRow.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveRow.SmallImage")));
            this.ribbonButtonFormatTableRemoveRow.Text = "Zeile löschen";
            this.ribbonButtonFormatTableRemoveRow.Click += new System.EventHandler(this.ribbonButtonFormatTableRemoveRow_Click);
            // 
            // ribbonButtonFormatTableRemoveTable
            // 
            this.ribbonButtonFormatTableRemoveTable.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableRemoveTable.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveTable.Image")));
            this.ribbonButtonFormatTableRemoveTable.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveTable.LargeImage")));
            this.ribbonButtonFormatTableRemoveTable.Name = "ribbonButtonFormatTableRemoveTable";
            this.ribbonButtonFormatTableRemoveTable.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableRemoveTable.SmallImage")));
            this.ribbonButtonFormatTableRemoveTable.Text = "Tabelle löschen";
            this.ribbonButtonFormatTableRemoveTable.Click += new System.EventHandler(this.ribbonButtonFormatTableRemoveTable_Click);
            // 
            // ribbonSeparator6
            // 
            this.ribbonSeparator6.Name = "ribbonSeparator6";
            // 
            // ribbonButtonFormatTableSplit
            // 
            this.ribbonButtonFormatTableSplit.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableSplit.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableSplit.Image")));
            this.ribbonButtonFormatTableSplit.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableSplit.LargeImage")));
            this.ribbonButtonFormatTableSplit.Name = "ribbonButtonFormatTableSplit";
            this.ribbonButtonFormatTableSplit.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableSplit.SmallImage")));
            this.ribbonButtonFormatTableSplit.Text = "Tabelle teilen";
            this.ribbonButtonFormatTableSplit.Click += new System.EventHandler(this.ribbonButtonFormatTableSplit_Click);
            // 
            // ribbonSeparator3
            // 
            this.ribbonSeparator3.Name = "ribbonSeparator3";
            // 
            // ribbonButtonFormatTableProperties
            // 
            this.ribbonButtonFormatTableProperties.DropDownArrowDirection = System.Windows.Forms.RibbonArrowDirection.Left;
            this.ribbonButtonFormatTableProperties.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableProperties.Image")));
            this.ribbonButtonFormatTableProperties.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableProperties.LargeImage")));
            this.ribbonButtonFormatTableProperties.Name = "ribbonButtonFormatTableProperties";
            this.ribbonButtonFormatTableProperties.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatTableProperties.SmallImage")));
            this.ribbonButtonFormatTableProperties.Text = "Eigenschaften...";
            this.ribbonButtonFormatTableProperties.Click += new System.EventHandler(this.ribbonButtonFormatTable_Click);
            // 
            // ribbonButtonFormatPage
            // 
            this.ribbonButtonFormatPage.Enabled = false;
            this.ribbonButtonFormatPage.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatPage.Image")));
            this.ribbonButtonFormatPage.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatPage.LargeImage")));
            this.ribbonButtonFormatPage.Name = "ribbonButtonFormatPage";
            this.ribbonButtonFormatPage.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatPage.SmallImage")));
            this.ribbonButtonFormatPage.Text = "Seite";
            this.ribbonButtonFormatPage.ToolTip = "Seite";
            this.ribbonButtonFormatPage.Click += new System.EventHandler(this.ribbonButtonFormatPage_Click);
            // 
            // ribbonButtonFormatWatermark
            // 
            this.ribbonButtonFormatWatermark.Enabled = false;
            this.ribbonButtonFormatWatermark.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatWatermark.Image")));
            this.ribbonButtonFormatWatermark.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatWatermark.LargeImage")));
            this.ribbonButtonFormatWatermark.Name = "ribbonButtonFormatWatermark";
            this.ribbonButtonFormatWatermark.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonFormatWatermark.SmallImage")));
            this.ribbonButtonFormatWatermark.Text = "Hintergrund";
            this.ribbonButtonFormatWatermark.Click += new System.EventHandler(this.ribbonButtonFormatWatermark_Click);
            // 
            // ribbonTabAdvanced
            // 
            this.ribbonTabAdvanced.Name = "ribbonTabAdvanced";
            this.ribbonTabAdvanced.Panels.Add(this.ribbonPanelAdvancedFields);
            this.ribbonTabAdvanced.Panels.Add(this.ribbonPanelReport);
            this.ribbonTabAdvanced.Panels.Add(this.ribbonPanelView);
            this.ribbonTabAdvanced.Panels.Add(this.ribbonPanelDatafile);
            this.ribbonTabAdvanced.Panels.Add(this.ribbonPanelDatabase);
            this.ribbonTabAdvanced.Text = "Erweitert";
            this.ribbonTabAdvanced.ActiveChanged += new System.EventHandler(this.ribbonTabAdvanced_ActiveChanged);
            // 
            // ribbonPanelAdvancedFields
            // 
            this.ribbonPanelAdvancedFields.ButtonMoreVisible = false;
            this.ribbonPanelAdvancedFields.Items.Add(this.ribbonButtonDatabaseFields);
            this.ribbonPanelAdvancedFields.Name = "ribbonPanelAdvancedFields";
            this.ribbonPanelAdvancedFields.Text = "renmeNix";
            // 
            // ribbonButtonDatabaseFields
            // 
            this.ribbonButtonDatabaseFields.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonDatabaseFields.Image")));
            this.ribbonButtonDatabaseFields.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonDatabaseFields.LargeImage")));
            this.ribbonButtonDatabaseFields.Name = "ribbonButtonDatabaseFields";
            this.ribbonButtonDatabaseFields.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonDatabaseFields.SmallImage")));
            this.ribbonButtonDatabaseFields.Text = "Felder";
            this.ribbonButtonDatabaseFields.ToolTip = "Felder";
            this.ribbonButtonDatabaseFields.Click += new System.EventHandler(this.ribbonButtonDatabaseFields_Click);
            // 
            // ribbonPanelReport
            // 
            this.ribbonPanelReport.ButtonMoreVisible = false;
            this.ribbonPanelReport.Items.Add(this.ribbonButtonReportControls);
            this.ribbonPanelReport.Items.Add(this.ribbonButtonReportFields);
            this.ribbonPanelReport.Items.Add(this.ribbonButtonControlUsages);
            this.ribbonPanelReport.Name = "ribbonPanelReport";
            this.ribbonPanelReport.Text = "Bericht";
            // 
            // ribbonButtonReportControls
            // 
            this.ribbonButtonReportControls.Enabled = false;
            this.ribbonButtonReportControls.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReportControls.Image")));
            this.ribbonButtonReportControls.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReportControls.LargeImage")));
            this.ribbonButtonReportControls.Name = "ribbonButtonReportControls";
            this.ribbonButtonReportControls.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReportControls.SmallImage")));
            this.ribbonButtonReportControls.Text = "Bausteine";
            this.ribbonButtonReportControls.ToolTip = "Bausteine";
            this.ribbonButtonReportControls.Click += new System.EventHandler(this.ribbonButtonReportControls_Click);
            // 
            // ribbonButtonReportFields
            // 
            this.ribbonButtonReportFields.Enabled = false;
            this.ribbonButtonReportFields.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReportFields.Image")));
            this.ribbonButtonReportFields.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReportFields.LargeImage")));
            this.ribbonButtonReportFields.Name = "ribbonButtonReportFields";
            this.ribbonButtonReportFields.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonReportFields.SmallImage")));
            this.ribbonButtonReportFields.Text = "Felder";
            this.ribbonButtonReportFields.ToolTip = "Felder";
            this.ribbonButtonReportFields.Click += new System.EventHandler(this.ribbonButtonReportFields_Click);
            // 
            // ribbonButtonControlUsages
            // 
            this.ribbonButtonControlUsages.Enabled = false;
            this.ribbonButtonControlUsages.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonControlUsages.Image")));
            this.ribbonButtonControlUsages.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonControlUsages.LargeImage")));
            this.ribbonButtonControlUsages.Name = "ribbonButtonControlUsages";
            this.ribbonButtonControlUsages.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonControlUsages.SmallImage")));
            this.ribbonButtonControlUsages.Text = "Verwendung";
            this.ribbonButtonControlUsages.ToolTip = "Verwendung";
            this.ribbonButtonControlUsages.Click += new System.EventHandler(this.ribbonButtonControlUsages_Click);
            // 
            // ribbonPanelView
            // 
            this.ribbonPanelView.ButtonMoreVisible = false;
            this.ribbonPanelView.Items.Add(this.ribbonCheckBoxControls);
            this.ribbonPanelView.Items.Add(this.ribbonCheckBoxOverallView);
            this.ribbonPanelView.Items.Add(this.ribbonCheckBoxProperties);
            this.ribbonPanelView.Items.Add(this.ribbonButtonViewControls);
            this.ribbonPanelView.Name = "ribbonPanelView";
            this.ribbonPanelView.Text = "Ansicht";
            // 
            // ribbonCheckBoxControls
            // 
            this.ribbonCheckBoxControls.Name = "ribbonCheckBoxControls";
            this.ribbonCheckBoxControls.Text = "Bausteine";
            this.ribbonCheckBoxControls.ToolTip = "Bausteine";
            this.ribbonCheckBoxControls.CheckBoxCheckChanged += new System.EventHandler(this.ribbonCheckBoxControls_CheckBoxCheckChanged);
            this.ribbonCheckBoxControls.Click += new System.EventHandler(this.ribbonCheckBoxControls_Click);
            // 
            // ribbonCheckBoxOverallView
            // 
            this.ribbonCheckBoxOverallView.Name = "ribbonCheckBoxOverallView";
            this.ribbonCheckBoxOverallView.Text = "Gesamt";
            this.ribbonCheckBoxOverallView.ToolTip = "Gesamt";
            this.ribbonCheckBoxOverallView.CheckBoxCheckChanged += new System.EventHandler(this.ribbonCheckBoxOverallView_CheckBoxCheckChanged);
            this.ribbonCheckBoxOverallView.Click += new System.EventHandler(this.ribbonCheckBoxOverallView_Click);
            // 
            // ribbonCheckBoxProperties
            // 
            this.ribbonCheckBoxProperties.Name = "ribbonCheckBoxProperties";
            this.ribbonCheckBoxProperties.Text = "Eigenschaften";
            this.ribbonCheckBoxProperties.ToolTip = "Eigenschaften";
            this.ribbonCheckBoxProperties.CheckBoxCheckChanged += new System.EventHandler(this.ribbonCheckBoxProperties_CheckBoxCheckChanged);
            this.ribbonCheckBoxProperties.Click += new System.EventHandler(this.ribbonCheckBoxProperties_CheckBoxCheckChanged);
            // 
            // ribbonButtonViewControls
            // 
            this.ribbonButtonViewControls.Enabled = false;
            this.ribbonButtonViewControls.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonViewControls.Image")));
            this.ribbonButtonViewControls.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonViewControls.LargeImage")));
            this.ribbonButtonViewControls.Name = "ribbonButtonViewControls";
            this.ribbonButtonViewControls.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonViewControls.SmallImage")));
            this.ribbonButtonViewControls.Text = "Bausteine";
            this.ribbonButtonViewControls.ToolTip = "Bausteine";
            this.ribbonButtonViewControls.Click += new System.EventHandler(this.ribbonButtonViewControls_Click);
            // 
            // ribbonPanelDatafile
            // 
            this.ribbonPanelDatafile.ButtonMoreVisible = false;
            this.ribbonPanelDatafile.Items.Add(this.ribbonButtonOpenData);
            this.ribbonPanelDatafile.Items.Add(this.ribbonButtonCloseData);
            this.ribbonPanelDatafile.Items.Add(this.ribbonSeparator4);
            this.ribbonPanelDatafile.Items.Add(this.ribbonButtonExportData);
            this.ribbonPanelDatafile.Name = "ribbonPanelDatafile";
            this.ribbonPanelDatafile.Text = "Datendatei";
            // 
            // ribbonButtonOpenData
            // 
            this.ribbonButtonOpenData.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonOpenData.Image")));
            this.ribbonButtonOpenData.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonOpenData.LargeImage")));
            this.ribbonButtonOpenData.Name = "ribbonButtonOpenData";
            this.ribbonButtonOpenData.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonOpenData.SmallImage")));
            this.ribbonButtonOpenData.Text = "Öffnen";
            this.ribbonButtonOpenData.ToolTip = "Öffnen";
            this.ribbonButtonOpenData.Click += new System.EventHandler(this.ribbonButtonOpenData_Click);
            // 
            // ribbonButtonCloseData
            // 
            this.ribbonButtonCloseData.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCloseData.Image")));
            this.ribbonButtonCloseData.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCloseData.LargeImage")));
            this.ribbonButtonCloseData.Name = "ribbonButtonCloseData";
            this.ribbonButtonCloseData.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonCloseData.SmallImage")));
            this.ribbonButtonCloseData.Text = "Schliessen";
            this.ribbonButtonCloseData.ToolTip = "Schliessen";
            this.ribbonButtonCloseData.Click += new System.EventHandler(this.ribbonButtonCloseData_Click);
            // 
            // ribbonSeparator4
            // 
            this.ribbonSeparator4.Name = "ribbonSeparator4";
            // 
            // ribbonButtonExportData
            // 
            this.ribbonButtonExportData.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonExportData.Image")));
            this.ribbonButtonExportData.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonExportData.LargeImage")));
            this.ribbonButtonExportData.Name = "ribbonButtonExportData";
            this.ribbonButtonExportData.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonExportData.SmallImage")));
            this.ribbonButtonExportData.Text = "Speichern";
            this.ribbonButtonExportData.ToolTip = "Speichern";
            this.ribbonButtonExportData.Click += new System.EventHandler(this.ribbonButtonExportData_Click);
            // 
            // ribbonPanelDatabase
            // 
            this.ribbonPanelDatabase.ButtonMoreVisible = false;
            this.ribbonPanelDatabase.Items.Add(this.ribbonButtonDatabaseRtxOpen);
            this.ribbonPanelDatabase.Items.Add(this.ribbonButtonDatabaseRtxSave);
            this.ribbonPanelDatabase.Items.Add(this.ribbonButtonDatabaseRtxDelete);
            this.ribbonPanelDatabase.Items.Add(this.ribbonButtonDatabaseRlvImport);
            this.ribbonPanelDatabase.Items.Add(this.ribbonButtonExportAll);
            this.ribbonPanelDatabase.Name = "ribbonPanelDatabase";
            this.ribbonPanelDatabase.Text = "Datenbank";
            // 
            // ribbonButtonDatabaseRtxOpen
            // 
            this.ribbonButtonDatabaseRtxOpen.Name = "ribbonButtonDatabaseRtxOpen";
            this.ribbonButtonDatabaseRtxOpen.Text = "Öffnen";
            this.ribbonButtonDatabaseRtxOpen.ToolTip = "Bericht aus der Datenbank öffnen";
            this.ribbonButtonDatabaseRtxOpen.Click += new System.EventHandler(this.ribbonButtonDatabaseRtxOpen_Click);
            // 
            // ribbonButtonDatabaseRtxSave
            // 
            this.ribbonButtonDatabaseRtxSave.Name = "ribbonButtonDatabaseRtxSave";
            this.ribbonButtonDatabaseRtxSave.Text = "Speichern";
            this.ribbonButtonDatabaseRtxSave.ToolTip = "Bericht in der Datenbank speichern";
            this.ribbonButtonDatabaseRtxSave.Click += new System.EventHandler(this.ribbonButtonDatabaseRtxSave_Click);
            // 
            // ribbonButtonDatabaseRtxDelete
            // 
            this.ribbonButtonDatabaseRtxDelete.Name = "ribbonButtonDatabaseRtxDelete";
            this.ribbonButtonDatabaseRtxDelete.Text = "Löschen";
            this.ribbonButtonDatabaseRtxDelete.ToolTip = "Bericht aus der Datenbank löschen";
            this.ribbonButtonDatabaseRtxDelete.Click += new System.EventHandler(this.ribbonButtonDatabaseRtxDelete_Click);
            // 
            // ribbonButtonDatabaseRlvImport
            // 
            this.ribbonButtonDatabaseRlvImport.Name = "ribbonButtonDatabaseRlvImport";
            this.ribbonButtonDatabaseRlvImport.Text = "RLV importieren";
            this.ribbonButtonDatabaseRlvImport.ToolTip = "RLV-Bericht aus der Datenbank importieren";
            this.ribbonButtonDatabaseRlvImport.Click += new System.EventHandler(this.ribbonButtonDatabaseRlvImport_Click);
            // 
            // ribbonButtonExportAll
            // 
            this.ribbonButtonExportAll.Name = "ribbonButtonExportAll";
            this.ribbonButtonExportAll.Text = "Alle konvertieren";
            this.ribbonButtonExportAll.ToolTip = "Alle RLV-Berichte der Datenbank in RTX konvertieren";
            this.ribbonButtonExportAll.Click += new System.EventHandler(this.ribbonButtonExportAll_Click);
            // 
            // ribbonTabOverallView
            // 
            this.ribbonTabOverallView.Name = "ribbonTabOverallView";
            this.ribbonTabOverallView.Panels.Add(this.ribbonPanelChanges);
            this.ribbonTabOverallView.Text = "Gesamt";
            this.ribbonTabOverallView.ActiveChanged += new System.EventHandler(this.ribbonTabOverallView_ActiveChanged);
            // 
            // ribbonPanelChanges
            // 
            this.ribbonPanelChanges.ButtonMoreVisible = false;
            this.ribbonPanelChanges.Items.Add(this.ribbonButtonChangesControls);
            this.ribbonPanelChanges.Items.Add(this.ribbonButtonChangesUndo);
            this.ribbonPanelChanges.Items.Add(this.ribbonButtonChangesCommit);
            this.ribbonPanelChanges.Name = "ribbonPanelChanges";
            this.ribbonPanelChanges.Text = "Änderungen";
            // 
            // ribbonButtonChangesControls
            // 
            this.ribbonButtonChangesControls.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesControls.Image")));
            this.ribbonButtonChangesControls.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesControls.LargeImage")));
            this.ribbonButtonChangesControls.Name = "ribbonButtonChangesControls";
            this.ribbonButtonChangesControls.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesControls.SmallImage")));
            this.ribbonButtonChangesControls.Style = System.Windows.Forms.RibbonButtonStyle.DropDown;
            this.ribbonButtonChangesControls.Text = "Bausteine";
            this.ribbonButtonChangesControls.ToolTip = "Bausteine";
            // 
            // ribbonButtonChangesUndo
            // 
            this.ribbonButtonChangesUndo.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesUndo.Image")));
            this.ribbonButtonChangesUndo.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesUndo.LargeImage")));
            this.ribbonButtonChangesUndo.Name = "ribbonButtonChangesUndo";
            this.ribbonButtonChangesUndo.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesUndo.SmallImage")));
            this.ribbonButtonChangesUndo.Text = "Verwerfen";
            this.ribbonButtonChangesUndo.ToolTip = "Verwerfen";
            this.ribbonButtonChangesUndo.Click += new System.EventHandler(this.ribbonButtonChangesUndo_Click);
            // 
            // ribbonButtonChangesCommit
            // 
            this.ribbonButtonChangesCommit.Image = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesCommit.Image")));
            this.ribbonButtonChangesCommit.LargeImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesCommit.LargeImage")));
            this.ribbonButtonChangesCommit.Name = "ribbonButtonChangesCommit";
            this.ribbonButtonChangesCommit.SmallImage = ((System.Drawing.Image)(resources.GetObject("ribbonButtonChangesCommit.SmallImage")));
            this.ribbonButtonChangesCommit.Text = "Übernehmen";
            this.ribbonButtonChangesCommit.ToolTip = "Übernehmen";
            this.ribbonButtonChangesCommit.Click += new System.EventHandler(this.ribbonButtonChangesCommit_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 117);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tabControl);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.multiPropertyGrid);
            this.splitContainer.Size = new System.Drawing.Size(1154, 457);
            this.splitContainer.SplitterDistance = 848;
            this.splitContainer.TabIndex = 13;
            // 
            // loadWorker
            // 
            this.loadWorker.WorkerReportsProgress = true;
            this.loadWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.loadWorker_DoWork);
            this.loadWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.loadWorker_ProgressChanged);
            this.loadWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.loadWorker_RunWorkerCompleted);
            // 
            // tabControl
            // 
            this.tabControl.AllowDrop = true;
            this.tabControl.ContextMenuStrip = this.tabControlContextMenuStrip;
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.HotTrack = true;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.MaxSortableIndex = int.MaxValue;
            this.tabControl.MinSortableIndex = int.MaxValue;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(844, 453);
            this.tabControl.TabIndex = 0;
            this.tabControl.SortChanged += new global::TextControl.UI.SortChangedHandler(this.tabControl_SortChanged);
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            this.tabControl.Deselected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Deselected);
            // 
            // multiPropertyGrid
            // 
            this.multiPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multiPropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.multiPropertyGrid.Name = "multiPropertyGrid";
            this.multiPropertyGrid.RuntimeConfig = null;
            this.multiPropertyGrid.Size = new System.Drawing.Size(298, 453);
            this.multiPropertyGrid.TabIndex = 2;
            // 
            // TPREditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1154, 596);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.ribbonMain);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "TPREditForm";
            this.Text = "TPREdit";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TPREditForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.Move += new System.EventHandler(this.MainForm_Move);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.tabControlContextMenuStrip.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelModify;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelUser;
        private System.Windows.Forms.ContextMenuStrip tabControlContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem closeTabMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Ribbon ribbonMain;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemRtxOpen;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemRlvOpen;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemRtxSaveAs;
        private System.Windows.Forms.RibbonButton ribbonOrbMenuItemRtxSave;
        private System.Windows.Forms.RibbonButton ribbonOrbMenuItemTxExport;
        private System.Windows.Forms.RibbonSeparator ribbonSeparator1;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemOptions;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemProtocol;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemAbout;
        private System.Windows.Forms.RibbonSeparator ribbonSeparator2;
        private System.Windows.Forms.RibbonOrbMenuItem ribbonOrbMenuItemQuit;
        private System.Windows.Forms.RibbonTab ribbonTabStart;
        private System.Windows.Forms.RibbonPanel ribbonPanelStartPreview;
        private System.Windows.Forms.RibbonButton ribbonButtonStartPreviewPrint;
        private System.Windows.Forms.RibbonButton ribbonButtonStartPreviewPdf;
        private System.Windows.Forms.RibbonButton ribbonButtonStartPreviewEdit;
        private System.Windows.Forms.RibbonTab ribbonTabHome;
        private System.Windows.Forms.RibbonPanel ribbonPanelPreview;
        private System.Windows.Forms.RibbonButton ribbonButtonPreviewPrint;
        private System.Windows.Forms.RibbonButton ribbonButtonPreviewPdf;
        private System.Windows.Forms.RibbonButton ribbonButtonPreviewCreate;
        private System.Windows.Forms.RibbonPanel ribbonPanelLayout;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutPage;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutNormal;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom50;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom75;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom100;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom125;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom150;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom200;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom250;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom300;
        private System.Windows.Forms.RibbonButton ribbonButtonLayoutZoom400;
        private System.Windows.Forms.RibbonPanel ribbonPanelClipboard;
        private System.Windows.Forms.RibbonButton ribbonButtonPaste;
        private System.Windows.Forms.RibbonButton ribbonButtonCut;
        private System.Windows.Forms.RibbonButton ribbonButtonCopy;
        private System.Windows.Forms.RibbonButton ribbonButtonUndo;
        private System.Windows.Forms.RibbonButton ribbonButtonRedo;
        private System.Windows.Forms.RibbonButton ribbonButtonSelect;
        private System.Windows.Forms.RibbonPanel ribbonPanelFind;
        private System.Windows.Forms.RibbonButton ribbonButtonFind;
        private System.Windows.Forms.RibbonButton ribbonButtonReplace;
        private System.Windows.Forms.RibbonPanel ribbonPanelInsert;
        private System.Windows.Forms.RibbonButton ribbonButtonAddField;
        private System.Windows.Forms.RibbonButton ribbonButtonAddImage;
        private System.Windows.Forms.RibbonButton ribbonButtonAddImageFromFile;
        private System.Windows.Forms.RibbonButton ribbonButtonAddImageLogo;
        private System.Windows.Forms.RibbonButton ribbonButtonAddTable;
        private System.Windows.Forms.RibbonButton ribbonButtonAddPageBreak;
        private System.Windows.Forms.RibbonButton ribbonButtonAddFilecontent;
        private System.Windows.Forms.RibbonButton ribbonButtonAddSymbol;
        private System.Windows.Forms.RibbonPanel ribbonPanelFormat;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatFont;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatParagraph;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTabs;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatImage;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTable;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableAddColumnLeft;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableAddColumnRight;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableAddRowAbove;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableAddRowBelow;
        private System.Windows.Forms.RibbonSeparator ribbonSeparator5;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableRemoveColumn;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableRemoveRow;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableRemoveTable;
        private System.Windows.Forms.RibbonSeparator ribbonSeparator6;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableSplit;
        private System.Windows.Forms.RibbonSeparator ribbonSeparator3;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatTableProperties;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatPage;
        private System.Windows.Forms.RibbonButton ribbonButtonFormatWatermark;
        private System.Windows.Forms.RibbonTab ribbonTabAdvanced;
        private System.Windows.Forms.RibbonPanel ribbonPanelAdvancedFields;
        private System.Windows.Forms.RibbonButton ribbonButtonDatabaseFields;
        private System.Windows.Forms.RibbonPanel ribbonPanelReport;
        private System.Windows.Forms.RibbonButton ribbonButtonReportControls;
        private System.Windows.Forms.RibbonButton ribbonButtonReportFields;
        private System.Windows.Forms.RibbonButton ribbonButtonControlUsages;
        private System.Windows.Forms.RibbonPanel ribbonPanelView;
        private System.Windows.Forms.RibbonCheckBox ribbonCheckBoxControls;
        private System.Windows.Forms.RibbonCheckBox ribbonCheckBoxOverallView;
        private System.Windows.Forms.RibbonCheckBox ribbonCheckBoxProperties;
        private System.Windows.Forms.RibbonButton ribbonButtonViewControls;
        private System.Windows.Forms.RibbonPanel ribbonPanelDatafile;
        private System.Windows.Forms.RibbonPanel ribbonPanelDatabase;
        private System.Windows.Forms.RibbonButton ribbonButtonDatabaseRtxOpen;
        private System.Windows.Forms.RibbonButton ribbonButtonDatabaseRtxSave;
        private System.Windows.Forms.RibbonButton ribbonButtonDatabaseRtxDelete;
        private System.Windows.Forms.RibbonButton ribbonButtonDatabaseRlvImport;
        private System.Windows.Forms.RibbonButton ribbonButtonExportAll;
        private System.Windows.Forms.RibbonButton ribbonButtonOpenData;
        private System.Windows.Forms.RibbonButton ribbonButtonCloseData;
        private System.Windows.Forms.RibbonSeparator ribbonSeparator4;
        private System.Windows.Forms.RibbonButton ribbonButtonExportData;
        private System.Windows.Forms.RibbonTab ribbonTabOverallView;
        private System.Windows.Forms.RibbonPanel ribbonPanelChanges;
        private System.Windows.Forms.RibbonButton ribbonButtonChangesControls;
        private System.Windows.Forms.RibbonButton ribbonButtonChangesUndo;
        private System.Windows.Forms.RibbonButton ribbonButtonChangesCommit;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.ComponentModel.BackgroundWorker loadWorker;
        private global::TextControl.UI.SortableTabControl tabControl;
        private global::TextControl.TPREdit.UI.MultiPropertyGrid multiPropertyGrid;
    }
}
