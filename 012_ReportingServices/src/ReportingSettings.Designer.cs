namespace ReportingServices
{
    partial class ReportingSettings
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Reports");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportingSettings));
            this.contextMenuStripReportNew = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuReportNew = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonExit = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.progressBarLoadProgress = new System.Windows.Forms.ProgressBar();
            this.groupBoxOverview = new System.Windows.Forms.GroupBox();
            this.treeViewReports = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxServer = new System.Windows.Forms.ComboBox();
            this.groupBoxReportProperties = new System.Windows.Forms.GroupBox();
            this.buttonRunReportNow = new System.Windows.Forms.Button();
            this.textBoxReportName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxReportEnabled = new System.Windows.Forms.CheckBox();
            this.groupBoxReportMailProperties = new System.Windows.Forms.GroupBox();
            this.checkBoxReportMailEnabled = new System.Windows.Forms.CheckBox();
            this.textBoxReportMailSender = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxReportMailRecipients = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxReportMailServerPort = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxReportMailServer = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.multipageReports = new Kerido.Controls.MultiPaneControl();
            this.pageQueries = new Kerido.Controls.MultiPanePage();
            this.groupBoxQueries = new System.Windows.Forms.GroupBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridQueries = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Timeout = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sourceEditorQuery = new ScintillaNet.Scintilla();
            this.pageReportProperties = new Kerido.Controls.MultiPanePage();
            this.groupBoxReportExportFilter = new System.Windows.Forms.GroupBox();
            this.comboBoxReportExportFilter = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.pageLinkedServers = new Kerido.Controls.MultiPanePage();
            this.groupBoxLinkedServers = new System.Windows.Forms.GroupBox();
            this.dataGridLinkedServers = new System.Windows.Forms.DataGridView();
            this.Alias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProviderString = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pageParameters = new Kerido.Controls.MultiPanePage();
            this.groupBoxParameters = new System.Windows.Forms.GroupBox();
            this.dataGridParameters = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStripReportDelete = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuReportDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripReportNew.SuspendLayout();
            this.groupBoxOverview.SuspendLayout();
            this.groupBoxReportProperties.SuspendLayout();
            this.groupBoxReportMailProperties.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.multipageReports.SuspendLayout();
            this.pageQueries.SuspendLayout();
            this.groupBoxQueries.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridQueries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sourceEditorQuery)).BeginInit();
            this.pageReportProperties.SuspendLayout();
            this.groupBoxReportExportFilter.SuspendLayout();
            this.pageLinkedServers.SuspendLayout();
            this.groupBoxLinkedServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLinkedServers)).BeginInit();
            this.pageParameters.SuspendLayout();
            this.groupBoxParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridParameters)).BeginInit();
            this.contextMenuStripReportDelete.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripReportNew
            // 
            this.contextMenuStripReportNew.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuReportNew});
            this.contextMenuStripReportNew.Name = "contextMenuStripReportNew";
            this.contextMenuStripReportNew.Size = new System.Drawing.Size(99, 26);
            // 
            // toolStripMenuReportNew
            // 
            this.toolStripMenuReportNew.Name = "toolStripMenuReportNew";
            this.toolStripMenuReportNew.Size = new System.Drawing.Size(98, 22);
            this.toolStripMenuReportNew.Text = "New";
            this.toolStripMenuReportNew.Click += new System.EventHandler(this.toolStripMenuReportNew_Click);
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonExit.Location = new System.Drawing.Point(817, 411);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(94, 23);
            this.buttonExit.TabIndex = 2;
            this.buttonExit.Text = "&Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Location = new System.Drawing.Point(717, 411);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(94, 23);
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = "&Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonLoad
            // 
            this.buttonLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoad.Location = new System.Drawing.Point(177, 28);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(65, 23);
            this.buttonLoad.TabIndex = 2;
            this.buttonLoad.Text = "&Load";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // progressBarLoadProgress
            // 
            this.progressBarLoadProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarLoadProgress.Location = new System.Drawing.Point(12, 411);
            this.progressBarLoadProgress.Name = "progressBarLoadProgress";
            this.progressBarLoadProgress.Size = new System.Drawing.Size(699, 23);
            this.progressBarLoadProgress.Step = 1;
            this.progressBarLoadProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarLoadProgress.TabIndex = 0;
            this.progressBarLoadProgress.Visible = false;
            // 
            // groupBoxOverview
            // 
            this.groupBoxOverview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxOverview.Controls.Add(this.treeViewReports);
            this.groupBoxOverview.Controls.Add(this.label1);
            this.groupBoxOverview.Controls.Add(this.buttonLoad);
            this.groupBoxOverview.Controls.Add(this.comboBoxServer);
            this.groupBoxOverview.Location = new System.Drawing.Point(0, 3);
            this.groupBoxOverview.Margin = new System.Windows.Forms.Padding(10);
            this.groupBoxOverview.Name = "groupBoxOverview";
            this.groupBoxOverview.Padding = new System.Windows.Forms.Padding(10);
            this.groupBoxOverview.Size = new System.Drawing.Size(256, 390);
            this.groupBoxOverview.TabIndex = 0;
            this.groupBoxOverview.TabStop = false;
            this.groupBoxOverview.Text = "Overview";
            // 
            // treeViewReports
            // 
            this.treeViewReports.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewReports.HideSelection = false;
            this.treeViewReports.ImageIndex = 0;
            this.treeViewReports.ImageList = this.imageList;
            this.treeViewReports.Location = new System.Drawing.Point(13, 57);
            this.treeViewReports.Name = "treeViewReports";
            treeNode16.ContextMenuStrip = this.contextMenuStripReportNew;
            treeNode16.ImageKey = "Main";
            treeNode16.Name = "Root";
            treeNode16.SelectedImageKey = "Main";
            treeNode16.Tag = "";
            treeNode16.Text = "Reports";
            treeNode16.ToolTipText = "Right click to add new report";
            this.treeViewReports.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode16});
            this.treeViewReports.SelectedImageIndex = 0;
            this.treeViewReports.ShowNodeToolTips = true;
            this.treeViewReports.Size = new System.Drawing.Size(230, 320);
            this.treeViewReports.TabIndex = 3;
            this.treeViewReports.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewReports_AfterSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Main");
            this.imageList.Images.SetKeyName(1, "LinkedServer");
            this.imageList.Images.SetKeyName(2, "Report");
            this.imageList.Images.SetKeyName(3, "Query");
            this.imageList.Images.SetKeyName(4, "Parameter");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server:";
            // 
            // comboBoxServer
            // 
            this.comboBoxServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxServer.Items.AddRange(new object[] {
            "localhost"});
            this.comboBoxServer.Location = new System.Drawing.Point(72, 28);
            this.comboBoxServer.Name = "comboBoxServer";
            this.comboBoxServer.Size = new System.Drawing.Size(99, 22);
            this.comboBoxServer.TabIndex = 1;
            this.comboBoxServer.Text = "localhost";
            this.comboBoxServer.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxServer_KeyUp);
            // 
            // groupBoxReportProperties
            // 
            this.groupBoxReportProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReportProperties.Controls.Add(this.buttonRunReportNow);
            this.groupBoxReportProperties.Controls.Add(this.textBoxReportName);
            this.groupBoxReportProperties.Controls.Add(this.label2);
            this.groupBoxReportProperties.Controls.Add(this.checkBoxReportEnabled);
            this.groupBoxReportProperties.Location = new System.Drawing.Point(9, 3);
            this.groupBoxReportProperties.Margin = new System.Windows.Forms.Padding(10);
            this.groupBoxReportProperties.Name = "groupBoxReportProperties";
            this.groupBoxReportProperties.Padding = new System.Windows.Forms.Padding(10);
            this.groupBoxReportProperties.Size = new System.Drawing.Size(621, 109);
            this.groupBoxReportProperties.TabIndex = 0;
            this.groupBoxReportProperties.TabStop = false;
            // 
            // buttonRunReportNow
            // 
            this.buttonRunReportNow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRunReportNow.AutoEllipsis = true;
            this.buttonRunReportNow.Location = new System.Drawing.Point(467, 66);
            this.buttonRunReportNow.Name = "buttonRunReportNow";
            this.buttonRunReportNow.Size = new System.Drawing.Size(134, 23);
            this.buttonRunReportNow.TabIndex = 3;
            this.buttonRunReportNow.Text = "Run report now...";
            this.buttonRunReportNow.UseVisualStyleBackColor = true;
            this.buttonRunReportNow.Click += new System.EventHandler(this.buttonRunReportNow_Click);
            // 
            // textBoxReportName
            // 
            this.textBoxReportName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReportName.Location = new System.Drawing.Point(83, 34);
            this.textBoxReportName.Margin = new System.Windows.Forms.Padding(5, 10, 10, 10);
            this.textBoxReportName.Name = "textBoxReportName";
            this.textBoxReportName.Size = new System.Drawing.Size(518, 22);
            this.textBoxReportName.TabIndex = 2;
            this.textBoxReportName.TextChanged += new System.EventHandler(this.textBoxReportName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 37);
            this.label2.Margin = new System.Windows.Forms.Padding(10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 14);
            this.label2.TabIndex = 1;
            this.label2.Text = "Name:";
            // 
            // checkBoxReportEnabled
            // 
            this.checkBoxReportEnabled.AutoSize = true;
            this.checkBoxReportEnabled.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxReportEnabled.Location = new System.Drawing.Point(13, 0);
            this.checkBoxReportEnabled.Name = "checkBoxReportEnabled";
            this.checkBoxReportEnabled.Size = new System.Drawing.Size(109, 18);
            this.checkBoxReportEnabled.TabIndex = 0;
            this.checkBoxReportEnabled.Text = "Report active";
            this.checkBoxReportEnabled.UseVisualStyleBackColor = false;
            this.checkBoxReportEnabled.CheckedChanged += new System.EventHandler(this.checkBoxReportEnabled_CheckedChanged);
            // 
            // groupBoxReportMailProperties
            // 
            this.groupBoxReportMailProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReportMailProperties.Controls.Add(this.checkBoxReportMailEnabled);
            this.groupBoxReportMailProperties.Controls.Add(this.textBoxReportMailSender);
            this.groupBoxReportMailProperties.Controls.Add(this.label7);
            this.groupBoxReportMailProperties.Controls.Add(this.label6);
            this.groupBoxReportMailProperties.Controls.Add(this.textBoxReportMailRecipients);
            this.groupBoxReportMailProperties.Controls.Add(this.label5);
            this.groupBoxReportMailProperties.Controls.Add(this.textBoxReportMailServerPort);
            this.groupBoxReportMailProperties.Controls.Add(this.label4);
            this.groupBoxReportMailProperties.Controls.Add(this.textBoxReportMailServer);
            this.groupBoxReportMailProperties.Controls.Add(this.label3);
            this.groupBoxReportMailProperties.Location = new System.Drawing.Point(10, 132);
            this.groupBoxReportMailProperties.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.groupBoxReportMailProperties.Name = "groupBoxReportMailProperties";
            this.groupBoxReportMailProperties.Size = new System.Drawing.Size(621, 173);
            this.groupBoxReportMailProperties.TabIndex = 1;
            this.groupBoxReportMailProperties.TabStop = false;
            // 
            // checkBoxReportMailEnabled
            // 
            this.checkBoxReportMailEnabled.AutoSize = true;
            this.checkBoxReportMailEnabled.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxReportMailEnabled.Location = new System.Drawing.Point(13, 0);
            this.checkBoxReportMailEnabled.Margin = new System.Windows.Forms.Padding(10);
            this.checkBoxReportMailEnabled.Name = "checkBoxReportMailEnabled";
            this.checkBoxReportMailEnabled.Size = new System.Drawing.Size(149, 18);
            this.checkBoxReportMailEnabled.TabIndex = 0;
            this.checkBoxReportMailEnabled.Text = "Send report by mail";
            this.checkBoxReportMailEnabled.UseVisualStyleBackColor = false;
            this.checkBoxReportMailEnabled.CheckedChanged += new System.EventHandler(this.checkBoxReportMailEnabled_CheckedChanged);
            // 
            // textBoxReportMailSender
            // 
            this.textBoxReportMailSender.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReportMailSender.Location = new System.Drawing.Point(92, 78);
            this.textBoxReportMailSender.Margin = new System.Windows.Forms.Padding(5, 10, 10, 10);
            this.textBoxReportMailSender.Name = "textBoxReportMailSender";
            this.textBoxReportMailSender.Size = new System.Drawing.Size(509, 22);
            this.textBoxReportMailSender.TabIndex = 6;
            this.textBoxReportMailSender.TextChanged += new System.EventHandler(this.textBoxReportMailSender_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(20, 81);
            this.label7.Margin = new System.Windows.Forms.Padding(10);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(57, 14);
            this.label7.TabIndex = 5;
            this.label7.Text = "Sender:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(108, 146);
            this.label6.Margin = new System.Windows.Forms.Padding(10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(205, 14);
            this.label6.TabIndex = 9;
            this.label6.Text = "Add recipients separated by \"|\"";
            // 
            // textBoxReportMailRecipients
            // 
            this.textBoxReportMailRecipients.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReportMailRecipients.Location = new System.Drawing.Point(111, 120);
            this.textBoxReportMailRecipients.Margin = new System.Windows.Forms.Padding(5, 10, 10, 10);
            this.textBoxReportMailRecipients.Name = "textBoxReportMailRecipients";
            this.textBoxReportMailRecipients.Size = new System.Drawing.Size(490, 22);
            this.textBoxReportMailRecipients.TabIndex = 8;
            this.textBoxReportMailRecipients.TextChanged += new System.EventHandler(this.textBoxReportMailRecipients_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(20, 123);
            this.label5.Margin = new System.Windows.Forms.Padding(10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 14);
            this.label5.TabIndex = 7;
            this.label5.Text = "Recipients:";
            // 
            // textBoxReportMailServerPort
            // 
            this.textBoxReportMailServerPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReportMailServerPort.Location = new System.Drawing.Point(536, 36);
            this.textBoxReportMailServerPort.Margin = new System.Windows.Forms.Padding(5, 10, 10, 10);
            this.textBoxReportMailServerPort.Name = "textBoxReportMailServerPort";
            this.textBoxReportMailServerPort.Size = new System.Drawing.Size(65, 22);
            this.textBoxReportMailServerPort.TabIndex = 4;
            this.textBoxReportMailServerPort.TextChanged += new System.EventHandler(this.textBoxReportMailServerPort_TextChanged);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(483, 38);
            this.label4.Margin = new System.Windows.Forms.Padding(10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 14);
            this.label4.TabIndex = 3;
            this.label4.Text = "Port:";
            // 
            // textBoxReportMailServer
            // 
            this.textBoxReportMailServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxReportMailServer.Location = new System.Drawing.Point(88, 36);
            this.textBoxReportMailServer.Margin = new System.Windows.Forms.Padding(5, 10, 10, 10);
            this.textBoxReportMailServer.Name = "textBoxReportMailServer";
            this.textBoxReportMailServer.Size = new System.Drawing.Size(391, 22);
            this.textBoxReportMailServer.TabIndex = 2;
            this.textBoxReportMailServer.TextChanged += new System.EventHandler(this.textBoxReportMailServer_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 38);
            this.label3.Margin = new System.Windows.Forms.Padding(10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 14);
            this.label3.TabIndex = 1;
            this.label3.Text = "Server:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(12, 5);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxOverview);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.multipageReports);
            this.splitContainer1.Size = new System.Drawing.Size(899, 397);
            this.splitContainer1.SplitterDistance = 262;
            this.splitContainer1.TabIndex = 17;
            // 
            // multipageReports
            // 
            this.multipageReports.BackColor = System.Drawing.Color.Transparent;
            this.multipageReports.Controls.Add(this.pageQueries);
            this.multipageReports.Controls.Add(this.pageReportProperties);
            this.multipageReports.Controls.Add(this.pageLinkedServers);
            this.multipageReports.Controls.Add(this.pageParameters);
            this.multipageReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.multipageReports.Enabled = false;
            this.multipageReports.Location = new System.Drawing.Point(0, 0);
            this.multipageReports.Name = "multipageReports";
            this.multipageReports.SelectedPage = this.pageReportProperties;
            this.multipageReports.Size = new System.Drawing.Size(633, 397);
            this.multipageReports.TabIndex = 18;
            // 
            // pageQueries
            // 
            this.pageQueries.Controls.Add(this.groupBoxQueries);
            this.pageQueries.Name = "pageQueries";
            this.pageQueries.Size = new System.Drawing.Size(633, 397);
            this.pageQueries.TabIndex = 0;
            // 
            // groupBoxQueries
            // 
            this.groupBoxQueries.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxQueries.Controls.Add(this.splitContainer2);
            this.groupBoxQueries.Location = new System.Drawing.Point(10, 3);
            this.groupBoxQueries.Margin = new System.Windows.Forms.Padding(10);
            this.groupBoxQueries.Name = "groupBoxQueries";
            this.groupBoxQueries.Size = new System.Drawing.Size(623, 390);
            this.groupBoxQueries.TabIndex = 13;
            this.groupBoxQueries.TabStop = false;
            this.groupBoxQueries.Text = "Queries";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(3, 18);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataGridQueries);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.sourceEditorQuery);
            this.splitContainer2.Size = new System.Drawing.Size(617, 369);
            this.splitContainer2.SplitterDistance = 184;
            this.splitContainer2.TabIndex = 0;
            // 
            // dataGridQueries
            // 
            this.dataGridQueries.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridQueries.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridQueries.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridQueries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridQueries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.Type,
            this.Timeout});
            this.dataGridQueries.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridQueries.Location = new System.Drawing.Point(10, 3);
            this.dataGridQueries.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.dataGridQueries.Name = "dataGridQueries";
            this.dataGridQueries.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridQueries.RowTemplate.ContextMenuStrip = this.contextMenuStripReportNew;
            this.dataGridQueries.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridQueries.Size = new System.Drawing.Size(597, 178);
            this.dataGridQueries.TabIndex = 0;
            this.dataGridQueries.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridQueries_CellValueChanged);
            this.dataGridQueries.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridQueries_RowsRemoved);
            this.dataGridQueries.SelectionChanged += new System.EventHandler(this.dataGridQueries_SelectionChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.FillWeight = 20F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Description";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ToolTipText = "Description for SQL statement, used in export filter as table name";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.FillWeight = 60F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Query";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ToolTipText = "SQL statement for data creation";
            // 
            // Type
            // 
            this.Type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Type.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.Type.FillWeight = 10F;
            this.Type.HeaderText = "Type";
            this.Type.Items.AddRange(new object[] {
            "Procedure",
            "Query",
            "Statement"});
            this.Type.Name = "Type";
            this.Type.ToolTipText = "SQL statement type";
            // 
            // Timeout
            // 
            this.Timeout.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Timeout.FillWeight = 10F;
            this.Timeout.HeaderText = "Timeout";
            this.Timeout.Name = "Timeout";
            this.Timeout.ToolTipText = "Execution timeout for SQL statement";
            // 
            // sourceEditorQuery
            // 
            this.sourceEditorQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sourceEditorQuery.ConfigurationManager.ClearMargins = true;
            this.sourceEditorQuery.ConfigurationManager.ClearMarkers = true;
            this.sourceEditorQuery.ConfigurationManager.ClearSnippets = true;
            this.sourceEditorQuery.ConfigurationManager.ClearStyles = true;
            this.sourceEditorQuery.ConfigurationManager.IsUserEnabled = false;
            this.sourceEditorQuery.ConfigurationManager.Language = "mssql";
            this.sourceEditorQuery.Location = new System.Drawing.Point(10, 3);
            this.sourceEditorQuery.Margins.Margin1.IsMarkerMargin = false;
            this.sourceEditorQuery.Margins.Margin1.Width = 0;
            this.sourceEditorQuery.Margins.Margin2.IsClickable = false;
            this.sourceEditorQuery.Margins.Margin2.IsFoldMargin = false;
            this.sourceEditorQuery.Name = "sourceEditorQuery";
            this.sourceEditorQuery.Size = new System.Drawing.Size(597, 168);
            this.sourceEditorQuery.TabIndex = 0;
            this.sourceEditorQuery.TextDeleted += new System.EventHandler<ScintillaNet.TextModifiedEventArgs>(this.sourceEditorQuery_TextDeleted);
            this.sourceEditorQuery.TextInserted += new System.EventHandler<ScintillaNet.TextModifiedEventArgs>(this.sourceEditorQuery_TextInserted);
            // 
            // pageReportProperties
            // 
            this.pageReportProperties.Controls.Add(this.groupBoxReportExportFilter);
            this.pageReportProperties.Controls.Add(this.groupBoxReportProperties);
            this.pageReportProperties.Controls.Add(this.groupBoxReportMailProperties);
            this.pageReportProperties.Name = "pageReportProperties";
            this.pageReportProperties.Size = new System.Drawing.Size(633, 397);
            this.pageReportProperties.TabIndex = 0;
            // 
            // groupBoxReportExportFilter
            // 
            this.groupBoxReportExportFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReportExportFilter.Controls.Add(this.comboBoxReportExportFilter);
            this.groupBoxReportExportFilter.Controls.Add(this.label9);
            this.groupBoxReportExportFilter.Controls.Add(this.label8);
            this.groupBoxReportExportFilter.Location = new System.Drawing.Point(9, 318);
            this.groupBoxReportExportFilter.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.groupBoxReportExportFilter.Name = "groupBoxReportExportFilter";
            this.groupBoxReportExportFilter.Size = new System.Drawing.Size(621, 74);
            this.groupBoxReportExportFilter.TabIndex = 2;
            this.groupBoxReportExportFilter.TabStop = false;
            this.groupBoxReportExportFilter.Text = "Export filter";
            // 
            // comboBoxReportExportFilter
            // 
            this.comboBoxReportExportFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxReportExportFilter.FormattingEnabled = true;
            this.comboBoxReportExportFilter.Items.AddRange(new object[] {
            "Excel",
            "CSV",
            "CSV2005",
            "CSV_WithoutHeaders",
            "CSV_WithoutHeaders2005",
            "Queue",
            "Queue_WithoutHeaders"});
            this.comboBoxReportExportFilter.Location = new System.Drawing.Point(76, 28);
            this.comboBoxReportExportFilter.Name = "comboBoxReportExportFilter";
            this.comboBoxReportExportFilter.Size = new System.Drawing.Size(525, 22);
            this.comboBoxReportExportFilter.TabIndex = 2;
            this.comboBoxReportExportFilter.TextUpdate += new System.EventHandler(this.comboBoxReportExportFilter_TextUpdate);
            this.comboBoxReportExportFilter.SelectedIndexChanged += new System.EventHandler(this.comboBoxReportExportFilter_TextUpdate);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(20, 31);
            this.label9.Margin = new System.Windows.Forms.Padding(10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(43, 14);
            this.label9.TabIndex = 1;
            this.label9.Text = "Filter:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(-243, 42);
            this.label8.Margin = new System.Windows.Forms.Padding(10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(76, 14);
            this.label8.TabIndex = 0;
            this.label8.Text = "Recipients:";
            // 
            // pageLinkedServers
            // 
            this.pageLinkedServers.Controls.Add(this.groupBoxLinkedServers);
            this.pageLinkedServers.Name = "pageLinkedServers";
            this.pageLinkedServers.Size = new System.Drawing.Size(633, 397);
            this.pageLinkedServers.TabIndex = 2;
            // 
            // groupBoxLinkedServers
            // 
            this.groupBoxLinkedServers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxLinkedServers.Controls.Add(this.dataGridLinkedServers);
            this.groupBoxLinkedServers.Location = new System.Drawing.Point(10, 3);
            this.groupBoxLinkedServers.Margin = new System.Windows.Forms.Padding(10);
            this.groupBoxLinkedServers.Name = "groupBoxLinkedServers";
            this.groupBoxLinkedServers.Size = new System.Drawing.Size(623, 390);
            this.groupBoxLinkedServers.TabIndex = 0;
            this.groupBoxLinkedServers.TabStop = false;
            this.groupBoxLinkedServers.Text = "Linked servers";
            // 
            // dataGridLinkedServers
            // 
            this.dataGridLinkedServers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridLinkedServers.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridLinkedServers.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridLinkedServers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridLinkedServers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Alias,
            this.ProviderString});
            this.dataGridLinkedServers.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridLinkedServers.Location = new System.Drawing.Point(13, 21);
            this.dataGridLinkedServers.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.dataGridLinkedServers.Name = "dataGridLinkedServers";
            this.dataGridLinkedServers.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridLinkedServers.RowTemplate.ContextMenuStrip = this.contextMenuStripReportNew;
            this.dataGridLinkedServers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridLinkedServers.Size = new System.Drawing.Size(597, 356);
            this.dataGridLinkedServers.TabIndex = 0;
            this.dataGridLinkedServers.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLinkedServers_CellValueChanged);
            this.dataGridLinkedServers.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridLinkedServers_RowsRemoved);
            // 
            // Alias
            // 
            this.Alias.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Alias.FillWeight = 20F;
            this.Alias.HeaderText = "Alias";
            this.Alias.Name = "Alias";
            this.Alias.ToolTipText = "Alias for linked server, has to be unique";
            // 
            // ProviderString
            // 
            this.ProviderString.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ProviderString.FillWeight = 80F;
            this.ProviderString.HeaderText = "Provider string";
            this.ProviderString.Name = "ProviderString";
            this.ProviderString.ToolTipText = "ODBC provider string, starting with {Driver=...}";
            // 
            // pageParameters
            // 
            this.pageParameters.Controls.Add(this.groupBoxParameters);
            this.pageParameters.Name = "pageParameters";
            this.pageParameters.Size = new System.Drawing.Size(633, 397);
            this.pageParameters.TabIndex = 3;
            // 
            // groupBoxParameters
            // 
            this.groupBoxParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxParameters.Controls.Add(this.dataGridParameters);
            this.groupBoxParameters.Location = new System.Drawing.Point(10, 3);
            this.groupBoxParameters.Margin = new System.Windows.Forms.Padding(10);
            this.groupBoxParameters.Name = "groupBoxParameters";
            this.groupBoxParameters.Size = new System.Drawing.Size(623, 390);
            this.groupBoxParameters.TabIndex = 0;
            this.groupBoxParameters.TabStop = false;
            this.groupBoxParameters.Text = "Parameters";
            // 
            // dataGridParameters
            // 
            this.dataGridParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridParameters.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridParameters.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6});
            this.dataGridParameters.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridParameters.Location = new System.Drawing.Point(13, 21);
            this.dataGridParameters.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.dataGridParameters.Name = "dataGridParameters";
            this.dataGridParameters.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridParameters.RowTemplate.ContextMenuStrip = this.contextMenuStripReportNew;
            this.dataGridParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridParameters.Size = new System.Drawing.Size(597, 356);
            this.dataGridParameters.TabIndex = 0;
            this.dataGridParameters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridParameters_CellValueChanged);
            this.dataGridParameters.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dataGridParameters_RowsRemoved);
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn5.FillWeight = 20F;
            this.dataGridViewTextBoxColumn5.HeaderText = "Name";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ToolTipText = "Name of parameter, replaced in SQL statements";
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn6.FillWeight = 80F;
            this.dataGridViewTextBoxColumn6.HeaderText = "Value";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ToolTipText = "Value of parameter used in SQL statement, separate multiple parameters by \"|\"";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.FillWeight = 20F;
            this.dataGridViewTextBoxColumn3.HeaderText = "Alias";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ToolTipText = "Alias for linked server source used in queries";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.FillWeight = 80F;
            this.dataGridViewTextBoxColumn4.HeaderText = "Provider string";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ToolTipText = "Provider string for linked server connection";
            // 
            // contextMenuStripReportDelete
            // 
            this.contextMenuStripReportDelete.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuReportDelete});
            this.contextMenuStripReportDelete.Name = "contextMenuStripReportDelete";
            this.contextMenuStripReportDelete.Size = new System.Drawing.Size(108, 26);
            // 
            // toolStripMenuReportDelete
            // 
            this.toolStripMenuReportDelete.Name = "toolStripMenuReportDelete";
            this.toolStripMenuReportDelete.Size = new System.Drawing.Size(107, 22);
            this.toolStripMenuReportDelete.Text = "Delete";
            this.toolStripMenuReportDelete.Click += new System.EventHandler(this.toolStripMenuReportDelete_Click);
            // 
            // ReportingSettings
            // 
            this.ClientSize = new System.Drawing.Size(931, 444);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.progressBarLoadProgress);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonExit);
            this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(947, 480);
            this.Name = "frmReportConfig";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "valdaNo Reporting Services - Configurator";
            this.Load += new System.EventHandler(this.frmReportConfig_Load);
            this.contextMenuStripReportNew.ResumeLayout(false);
            this.groupBoxOverview.ResumeLayout(false);
            this.groupBoxOverview.PerformLayout();
            this.groupBoxReportProperties.ResumeLayout(false);
            this.groupBoxReportProperties.PerformLayout();
            this.groupBoxReportMailProperties.ResumeLayout(false);
            this.groupBoxReportMailProperties.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.multipageReports.ResumeLayout(false);
            this.pageQueries.ResumeLayout(false);
            this.groupBoxQueries.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridQueries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sourceEditorQuery)).EndInit();
            this.pageReportProperties.ResumeLayout(false);
            this.groupBoxReportExportFilter.ResumeLayout(false);
            this.groupBoxReportExportFilter.PerformLayout();
            this.pageLinkedServers.ResumeLayout(false);
            this.groupBoxLinkedServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridLinkedServers)).EndInit();
            this.pageParameters.ResumeLayout(false);
            this.groupBoxParameters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridParameters)).EndInit();
            this.contextMenuStripReportDelete.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonLoad;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.ProgressBar progressBarLoadProgress;
        private System.Windows.Forms.GroupBox groupBoxOverview;
        private System.Windows.Forms.TreeView treeViewReports;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxServer;
        private System.Windows.Forms.GroupBox groupBoxReportMailProperties;
        private System.Windows.Forms.TextBox textBoxReportMailSender;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxReportMailRecipients;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxReportMailServerPort;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxReportMailServer;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxReportMailEnabled;
        private System.Windows.Forms.GroupBox groupBoxReportProperties;
        private System.Windows.Forms.Button buttonRunReportNow;
        private System.Windows.Forms.TextBox textBoxReportName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxReportEnabled;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBoxReportExportFilter;
        private System.Windows.Forms.ComboBox comboBoxReportExportFilter;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBoxQueries;
        private Kerido.Controls.MultiPaneControl multipageReports;
        private Kerido.Controls.MultiPanePage pageQueries;
        private Kerido.Controls.MultiPanePage pageReportProperties;
        private Kerido.Controls.MultiPanePage pageLinkedServers;
        private Kerido.Controls.MultiPanePage pageParameters;
        private System.Windows.Forms.GroupBox groupBoxLinkedServers;
        private System.Windows.Forms.DataGridView dataGridLinkedServers;
        private System.Windows.Forms.GroupBox groupBoxParameters;
        private System.Windows.Forms.DataGridView dataGridParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.DataGridViewTextBoxColumn Alias;
        private System.Windows.Forms.DataGridViewTextBoxColumn ProviderString;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.DataGridView dataGridQueries;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewComboBoxColumn Type;
        private System.Windows.Forms.DataGridViewTextBoxColumn Timeout;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripReportNew;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuReportNew;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripReportDelete;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuReportDelete;
        private ScintillaNet.Scintilla sourceEditorQuery;

    }
}
