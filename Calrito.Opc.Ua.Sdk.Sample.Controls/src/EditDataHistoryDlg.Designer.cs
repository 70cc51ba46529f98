namespace Calrito.Opc.Ua.Sdk.Sample.Controls
{
    using System.Windows.Forms;
    public partial class EditDataHistoryDlg : Form
    {
        private void InitializeComponent()
        {
            this.HistoryPnl = new System.Windows.Forms.Panel();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.btn_ok = new System.Windows.Forms.Button();
            this.HistoryTbc = new System.Windows.Forms.TabControl();
            this.ReadRawTab = new System.Windows.Forms.TabPage();
            this.ReadRawResPnl = new System.Windows.Forms.Panel();
            this.ReadRawDgv = new System.Windows.Forms.DataGridView();
            this.SourceTimestampCH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ServerTimestampCH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueCH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusCodeCH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HistoryInfoCH = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReadRawReqPnl = new System.Windows.Forms.Panel();
            this.ReadRawReqGrb = new System.Windows.Forms.GroupBox();
            this.ReadRawStopBtn = new System.Windows.Forms.Button();
            this.ReadRawResultLbl = new System.Windows.Forms.Label();
            this.ReadRawBtn = new System.Windows.Forms.Button();
            this.ReadRawMaxValChb = new System.Windows.Forms.CheckBox();
            this.ReadRawReturnBoundsChb = new System.Windows.Forms.CheckBox();
            this.ReadRawReturnBoundsLbl = new System.Windows.Forms.Label();
            this.ReadRawMaxValNud = new System.Windows.Forms.NumericUpDown();
            this.ReadRawMaxValLbl = new System.Windows.Forms.Label();
            this.ReadRawEndLbl = new System.Windows.Forms.Label();
            this.ReadRawEndDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadRawStartLbl = new System.Windows.Forms.Label();
            this.ReadRawStartDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadRawNodeIdTxb = new System.Windows.Forms.TextBox();
            this.ReadRawNodeIdLbl = new System.Windows.Forms.Label();
            this.ReadModifiedTab = new System.Windows.Forms.TabPage();
            this.ReadModifiedResPnl = new System.Windows.Forms.Panel();
            this.ReadModifiedDgv = new System.Windows.Forms.DataGridView();
            this.SourceTimestampM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ServerTimestampM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusCodeM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HistoryInfoM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTypeM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTimeM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserNameM = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReadModifiedReqPnl = new System.Windows.Forms.Panel();
            this.ReadModifiedReqGrb = new System.Windows.Forms.GroupBox();
            this.ReadModifiedStopBtn = new System.Windows.Forms.Button();
            this.ReadModifiedBtn = new System.Windows.Forms.Button();
            this.ReadModifiedResultLbl = new System.Windows.Forms.Label();
            this.ReadModifiedMaxValChb = new System.Windows.Forms.CheckBox();
            this.ReadModifiedMaxValNud = new System.Windows.Forms.NumericUpDown();
            this.ReadModifiedMaxValLbl = new System.Windows.Forms.Label();
            this.ReadModifiedEndLbl = new System.Windows.Forms.Label();
            this.ReadModifiedEndDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadModifiedStartLbl = new System.Windows.Forms.Label();
            this.ReadModifiedStartDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadModifiedNodeIdTxb = new System.Windows.Forms.TextBox();
            this.ReadModifiedNodeIdLbl = new System.Windows.Forms.Label();
            this.ReadAtTimeTab = new System.Windows.Forms.TabPage();
            this.ReadAtTimeResPnl = new System.Windows.Forms.Panel();
            this.ReadAtTimeDgv = new System.Windows.Forms.DataGridView();
            this.SourceTimestampT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ServerTimestampT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusCodeT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HistoryInfoT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReadAtTimeReqPnl = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ReadAtTimeStopBtn = new System.Windows.Forms.Button();
            this.ReadAtTimeBtn = new System.Windows.Forms.Button();
            this.ReadAtTimeResultLbl = new System.Windows.Forms.Label();
            this.ReadAtTimeReqDgv = new System.Windows.Forms.DataGridView();
            this.RequestedTimesT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReadAtTimeClearBtn = new System.Windows.Forms.Button();
            this.ReadAtTimeAddReqTimeBtn = new System.Windows.Forms.Button();
            this.ReadAtTimeMilisecNud = new System.Windows.Forms.NumericUpDown();
            this.ReadAtTimeMilisecLbl = new System.Windows.Forms.Label();
            this.ReadAtTimeReqTimeDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadAtTimeUseSimpleBoundsChb = new System.Windows.Forms.CheckBox();
            this.ReadAtTimeBounsLbl = new System.Windows.Forms.Label();
            this.ReadAtTimeReqTimeLbl = new System.Windows.Forms.Label();
            this.ReadAtTimeNodeIdTxb = new System.Windows.Forms.TextBox();
            this.ReadAtTimeNodeIdLbl = new System.Windows.Forms.Label();
            this.ReadProcessedTab = new System.Windows.Forms.TabPage();
            this.ReadProcessedResPnl = new System.Windows.Forms.Panel();
            this.ReadProcessedDgv = new System.Windows.Forms.DataGridView();
            this.SourceTimestampP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ServerTimestampP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusCodeP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HistoryInfoP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ReadProcessedReqPnl = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ReadProcessedStopBtn = new System.Windows.Forms.Button();
            this.ReadProcessedBtn = new System.Windows.Forms.Button();
            this.ReadProcessedResultLbl = new System.Windows.Forms.Label();
            this.ReadProcessedAggregateCmb = new System.Windows.Forms.ComboBox();
            this.ReadProcessedMSLbl = new System.Windows.Forms.Label();
            this.ReadProcessedAggregateLbl = new System.Windows.Forms.Label();
            this.ReadProcessedIntervalNud = new System.Windows.Forms.NumericUpDown();
            this.ReadProcessedIntervalLbl = new System.Windows.Forms.Label();
            this.ReadProcessedEndLbl = new System.Windows.Forms.Label();
            this.ReadProcessedEndDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadProcessedStartLbl = new System.Windows.Forms.Label();
            this.ReadProcessedStartDtp = new System.Windows.Forms.DateTimePicker();
            this.ReadProcessedNodeIdTxb = new System.Windows.Forms.TextBox();
            this.ReadProcessedNodeIdLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateTab = new System.Windows.Forms.TabPage();
            this.HistoryUpdateResPnl = new System.Windows.Forms.Panel();
            this.HistoryUpdateReqDgv = new System.Windows.Forms.DataGridView();
            this.SourceTimestampHU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ServerTimestampHU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueHU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusCodeHU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HistoryUpdateResultHU = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HistoryUpdateReqPnl = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.HistoryUpdateBtn = new System.Windows.Forms.Button();
            this.HistoryUpdateResultLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateUpdTypeLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateUpdTypeCmb = new System.Windows.Forms.ComboBox();
            this.HistoryUpdateDataTypeTxb = new System.Windows.Forms.TextBox();
            this.HistoryUpdateDataTypeLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateStatusCmb = new System.Windows.Forms.ComboBox();
            this.HistoryUpdateClearListBtn = new System.Windows.Forms.Button();
            this.HistoryUpdateAddValBtn = new System.Windows.Forms.Button();
            this.HistoryUpdateStatusLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateUseSrcTimestampLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateValueTxb = new System.Windows.Forms.TextBox();
            this.HistoryUpdateValueLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateUseSrcTimestampChb = new System.Windows.Forms.CheckBox();
            this.HistoryUpdateSrvMilisecNud = new System.Windows.Forms.NumericUpDown();
            this.HistoryUpdateSrvMilisecLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateSrvTimestampDtp = new System.Windows.Forms.DateTimePicker();
            this.HistoryUpdateSrvTimestampLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateSrcMilisecNud = new System.Windows.Forms.NumericUpDown();
            this.HistoryUpdateSrcMilisecLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateSrcTimestampDtp = new System.Windows.Forms.DateTimePicker();
            this.HistoryUpdateSrcTimestampLbl = new System.Windows.Forms.Label();
            this.HistoryUpdateNodeIdTxb = new System.Windows.Forms.TextBox();
            this.HistoryUpdateNodeIdLbl = new System.Windows.Forms.Label();
            this.DeleteRawTab = new System.Windows.Forms.TabPage();
            this.DeleteRawResPnl = new System.Windows.Forms.Panel();
            this.DeleteRawDgv = new System.Windows.Forms.DataGridView();
            this.DeleteRawReqPnl = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.DeleteRawBtn = new System.Windows.Forms.Button();
            this.DeleteRawResultLbl = new System.Windows.Forms.Label();
            this.DeleteRawIsDeleteModifiedChb = new System.Windows.Forms.CheckBox();
            this.DeleteRawDelModifiedLbl = new System.Windows.Forms.Label();
            this.DeleteRawEndLbl = new System.Windows.Forms.Label();
            this.DeleteRawEndDtp = new System.Windows.Forms.DateTimePicker();
            this.DeleteRawRawStartLbl = new System.Windows.Forms.Label();
            this.DeleteRawStartDtp = new System.Windows.Forms.DateTimePicker();
            this.DeleteRawNodeIdTxb = new System.Windows.Forms.TextBox();
            this.DeleteRawNodeIdLbl = new System.Windows.Forms.Label();
            this.DeleteAtTimeTab = new System.Windows.Forms.TabPage();
            this.DeleteAtTimeResPnl = new System.Windows.Forms.Panel();
            this.DeleteAtTimeDgv = new System.Windows.Forms.DataGridView();
            this.DeleteAtTimeReqPnl = new System.Windows.Forms.Panel();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.DeleteAtTimeBtn = new System.Windows.Forms.Button();
            this.DeleteAtTimeResultLbl = new System.Windows.Forms.Label();
            this.DeleteAtTimeMilisecNud = new System.Windows.Forms.NumericUpDown();
            this.DeleteAtTimeMsecLbl = new System.Windows.Forms.Label();
            this.DeleteAtTimeClearBtn = new System.Windows.Forms.Button();
            this.DeleteAtTimeAddReqTimeBtn = new System.Windows.Forms.Button();
            this.DeleteAtTimeReqTimeDtp = new System.Windows.Forms.DateTimePicker();
            this.DeleteAtTimeReqDgv = new System.Windows.Forms.DataGridView();
            this.RequestedTimesDT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeleteResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeleteAtTimeReqTimeLbl = new System.Windows.Forms.Label();
            this.DeleteAtTimeNodeIdTxb = new System.Windows.Forms.TextBox();
            this.DeleteAtTimeNodeIdLbl = new System.Windows.Forms.Label();
            this.MainPnl = new System.Windows.Forms.Panel();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.HistoryPnl.SuspendLayout();
            this.HistoryTbc.SuspendLayout();
            this.ReadRawTab.SuspendLayout();
            this.ReadRawResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadRawDgv)).BeginInit();
            this.ReadRawReqPnl.SuspendLayout();
            this.ReadRawReqGrb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadRawMaxValNud)).BeginInit();
            this.ReadModifiedTab.SuspendLayout();
            this.ReadModifiedResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadModifiedDgv)).BeginInit();
            this.ReadModifiedReqPnl.SuspendLayout();
            this.ReadModifiedReqGrb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadModifiedMaxValNud)).BeginInit();
            this.ReadAtTimeTab.SuspendLayout();
            this.ReadAtTimeResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadAtTimeDgv)).BeginInit();
            this.ReadAtTimeReqPnl.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadAtTimeReqDgv)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReadAtTimeMilisecNud)).BeginInit();
            this.ReadProcessedTab.SuspendLayout();
            this.ReadProcessedResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadProcessedDgv)).BeginInit();
            this.ReadProcessedReqPnl.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReadProcessedIntervalNud)).BeginInit();
            this.HistoryUpdateTab.SuspendLayout();
            this.HistoryUpdateResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HistoryUpdateReqDgv)).BeginInit();
            this.HistoryUpdateReqPnl.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HistoryUpdateSrvMilisecNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HistoryUpdateSrcMilisecNud)).BeginInit();
            this.DeleteRawTab.SuspendLayout();
            this.DeleteRawResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteRawDgv)).BeginInit();
            this.DeleteRawReqPnl.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.DeleteAtTimeTab.SuspendLayout();
            this.DeleteAtTimeResPnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteAtTimeDgv)).BeginInit();
            this.DeleteAtTimeReqPnl.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteAtTimeMilisecNud)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteAtTimeReqDgv)).BeginInit();
            this.MainPnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // HistoryPnl
            // 
            this.HistoryPnl.Controls.Add(this.btn_cancel);
            this.HistoryPnl.Controls.Add(this.btn_ok);
            this.HistoryPnl.Controls.Add(this.HistoryTbc);
            this.HistoryPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HistoryPnl.Location = new System.Drawing.Point(0, 0);
            this.HistoryPnl.Name = "HistoryPnl";
            this.HistoryPnl.Size = new System.Drawing.Size(1036, 598);
            this.HistoryPnl.TabIndex = 0;
            // 
            // btn_cancel
            // 
            this.btn_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Location = new System.Drawing.Point(957, 571);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_cancel.TabIndex = 3;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_ok.Location = new System.Drawing.Point(4, 571);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(75, 23);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "OK";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // HistoryTbc
            // 
            this.HistoryTbc.Controls.Add(this.ReadRawTab);
            this.HistoryTbc.Controls.Add(this.ReadModifiedTab);
            this.HistoryTbc.Controls.Add(this.ReadAtTimeTab);
            this.HistoryTbc.Controls.Add(this.ReadProcessedTab);
            this.HistoryTbc.Controls.Add(this.HistoryUpdateTab);
            this.HistoryTbc.Controls.Add(this.DeleteRawTab);
            this.HistoryTbc.Controls.Add(this.DeleteAtTimeTab);
            this.HistoryTbc.Dock = System.Windows.Forms.DockStyle.Top;
            this.HistoryTbc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryTbc.ItemSize = new System.Drawing.Size(130, 20);
            this.HistoryTbc.Location = new System.Drawing.Point(0, 0);
            this.HistoryTbc.Name = "HistoryTbc";
            this.HistoryTbc.SelectedIndex = 0;
            this.HistoryTbc.Size = new System.Drawing.Size(1036, 570);
            this.HistoryTbc.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.HistoryTbc.TabIndex = 1;
            // 
            // ReadRawTab
            // 
            this.ReadRawTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.ReadRawTab.Controls.Add(this.ReadRawResPnl);
            this.ReadRawTab.Controls.Add(this.ReadRawReqPnl);
            this.ReadRawTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawTab.Location = new System.Drawing.Point(4, 24);
            this.ReadRawTab.Name = "ReadRawTab";
            this.ReadRawTab.Padding = new System.Windows.Forms.Padding(3);
            this.ReadRawTab.Size = new System.Drawing.Size(1028, 542);
            this.ReadRawTab.TabIndex = 2;
            this.ReadRawTab.Text = "Read Raw";
            this.ReadRawTab.UseVisualStyleBackColor = true;
            // 
            // ReadRawResPnl
            // 
            this.ReadRawResPnl.Controls.Add(this.ReadRawDgv);
            this.ReadRawResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadRawResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawResPnl.Location = new System.Drawing.Point(271, 3);
            this.ReadRawResPnl.Name = "ReadRawResPnl";
            this.ReadRawResPnl.Size = new System.Drawing.Size(754, 536);
            this.ReadRawResPnl.TabIndex = 3;
            // 
            // ReadRawDgv
            // 
            this.ReadRawDgv.AllowUserToAddRows = false;
            this.ReadRawDgv.AllowUserToDeleteRows = false;
            this.ReadRawDgv.AllowUserToResizeRows = false;
            this.ReadRawDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ReadRawDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReadRawDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SourceTimestampCH,
            this.ServerTimestampCH,
            this.ValueCH,
            this.StatusCodeCH,
            this.HistoryInfoCH});
            this.ReadRawDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadRawDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReadRawDgv.Location = new System.Drawing.Point(0, 0);
            this.ReadRawDgv.Name = "ReadRawDgv";
            this.ReadRawDgv.Size = new System.Drawing.Size(754, 536);
            this.ReadRawDgv.TabIndex = 1;
            // 
            // SourceTimestampCH
            // 
            this.SourceTimestampCH.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SourceTimestampCH.DataPropertyName = "SourceTimestamp";
            this.SourceTimestampCH.HeaderText = "SourceTimestamp";
            this.SourceTimestampCH.Name = "SourceTimestampCH";
            this.SourceTimestampCH.ReadOnly = true;
            this.SourceTimestampCH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.SourceTimestampCH.Width = 98;
            // 
            // ServerTimestampCH
            // 
            this.ServerTimestampCH.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ServerTimestampCH.DataPropertyName = "ServerTimestamp";
            this.ServerTimestampCH.HeaderText = "ServerTimestamp";
            this.ServerTimestampCH.Name = "ServerTimestampCH";
            this.ServerTimestampCH.ReadOnly = true;
            this.ServerTimestampCH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ServerTimestampCH.Width = 95;
            // 
            // ValueCH
            // 
            this.ValueCH.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ValueCH.DataPropertyName = "Value";
            this.ValueCH.HeaderText = "Value";
            this.ValueCH.Name = "ValueCH";
            this.ValueCH.ReadOnly = true;
            this.ValueCH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ValueCH.Width = 40;
            // 
            // StatusCodeCH
            // 
            this.StatusCodeCH.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.StatusCodeCH.DataPropertyName = "StatusCode";
            this.StatusCodeCH.HeaderText = "StatusCode";
            this.StatusCodeCH.Name = "StatusCodeCH";
            this.StatusCodeCH.ReadOnly = true;
            this.StatusCodeCH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.StatusCodeCH.Width = 68;
            // 
            // HistoryInfoCH
            // 
            this.HistoryInfoCH.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.HistoryInfoCH.DataPropertyName = "HistoryInfo";
            this.HistoryInfoCH.HeaderText = "HistoryInfo";
            this.HistoryInfoCH.Name = "HistoryInfoCH";
            this.HistoryInfoCH.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.HistoryInfoCH.Width = 63;
            // 
            // ReadRawReqPnl
            // 
            this.ReadRawReqPnl.Controls.Add(this.ReadRawReqGrb);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawMaxValChb);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawReturnBoundsChb);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawReturnBoundsLbl);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawMaxValNud);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawMaxValLbl);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawEndLbl);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawEndDtp);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawStartLbl);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawStartDtp);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawNodeIdTxb);
            this.ReadRawReqPnl.Controls.Add(this.ReadRawNodeIdLbl);
            this.ReadRawReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.ReadRawReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawReqPnl.Location = new System.Drawing.Point(3, 3);
            this.ReadRawReqPnl.Name = "ReadRawReqPnl";
            this.ReadRawReqPnl.Size = new System.Drawing.Size(268, 536);
            this.ReadRawReqPnl.TabIndex = 2;
            // 
            // ReadRawReqGrb
            // 
            this.ReadRawReqGrb.Controls.Add(this.ReadRawStopBtn);
            this.ReadRawReqGrb.Controls.Add(this.ReadRawResultLbl);
            this.ReadRawReqGrb.Controls.Add(this.ReadRawBtn);
            this.ReadRawReqGrb.Location = new System.Drawing.Point(7, 168);
            this.ReadRawReqGrb.Name = "ReadRawReqGrb";
            this.ReadRawReqGrb.Size = new System.Drawing.Size(252, 88);
            this.ReadRawReqGrb.TabIndex = 60;
            this.ReadRawReqGrb.TabStop = false;
            this.ReadRawReqGrb.Text = "Send Request";
            // 
            // ReadRawStopBtn
            // 
            this.ReadRawStopBtn.Enabled = false;
            this.ReadRawStopBtn.Location = new System.Drawing.Point(136, 20);
            this.ReadRawStopBtn.Name = "ReadRawStopBtn";
            this.ReadRawStopBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadRawStopBtn.TabIndex = 37;
            this.ReadRawStopBtn.Text = "Stop";
            this.ReadRawStopBtn.UseVisualStyleBackColor = true;
            this.ReadRawStopBtn.Click += new System.EventHandler(this.ReadRawStopBtn_Click);
            // 
            // ReadRawResultLbl
            // 
            this.ReadRawResultLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawResultLbl.Location = new System.Drawing.Point(8, 52);
            this.ReadRawResultLbl.Name = "ReadRawResultLbl";
            this.ReadRawResultLbl.Size = new System.Drawing.Size(238, 24);
            this.ReadRawResultLbl.TabIndex = 36;
            this.ReadRawResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadRawBtn
            // 
            this.ReadRawBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadRawBtn.Location = new System.Drawing.Point(8, 20);
            this.ReadRawBtn.Name = "ReadRawBtn";
            this.ReadRawBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadRawBtn.TabIndex = 34;
            this.ReadRawBtn.Text = "Read Raw";
            this.ReadRawBtn.UseVisualStyleBackColor = true;
            this.ReadRawBtn.Click += new System.EventHandler(this.ReadRawBtn_Click);
            // 
            // ReadRawMaxValChb
            // 
            this.ReadRawMaxValChb.AutoSize = true;
            this.ReadRawMaxValChb.Location = new System.Drawing.Point(108, 109);
            this.ReadRawMaxValChb.Name = "ReadRawMaxValChb";
            this.ReadRawMaxValChb.Size = new System.Drawing.Size(15, 14);
            this.ReadRawMaxValChb.TabIndex = 35;
            this.ReadRawMaxValChb.UseVisualStyleBackColor = true;
            this.ReadRawMaxValChb.CheckedChanged += new System.EventHandler(this.ReadRawMaxValChb_CheckedChanged);
            // 
            // ReadRawReturnBoundsChb
            // 
            this.ReadRawReturnBoundsChb.AutoSize = true;
            this.ReadRawReturnBoundsChb.Location = new System.Drawing.Point(108, 142);
            this.ReadRawReturnBoundsChb.Name = "ReadRawReturnBoundsChb";
            this.ReadRawReturnBoundsChb.Size = new System.Drawing.Size(15, 14);
            this.ReadRawReturnBoundsChb.TabIndex = 33;
            this.ReadRawReturnBoundsChb.UseVisualStyleBackColor = true;
            // 
            // ReadRawReturnBoundsLbl
            // 
            this.ReadRawReturnBoundsLbl.Location = new System.Drawing.Point(8, 136);
            this.ReadRawReturnBoundsLbl.Name = "ReadRawReturnBoundsLbl";
            this.ReadRawReturnBoundsLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadRawReturnBoundsLbl.TabIndex = 32;
            this.ReadRawReturnBoundsLbl.Text = "Return Bounds";
            this.ReadRawReturnBoundsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadRawMaxValNud
            // 
            this.ReadRawMaxValNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadRawMaxValNud.Enabled = false;
            this.ReadRawMaxValNud.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.ReadRawMaxValNud.Location = new System.Drawing.Point(126, 105);
            this.ReadRawMaxValNud.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.ReadRawMaxValNud.Name = "ReadRawMaxValNud";
            this.ReadRawMaxValNud.Size = new System.Drawing.Size(133, 20);
            this.ReadRawMaxValNud.TabIndex = 31;
            // 
            // ReadRawMaxValLbl
            // 
            this.ReadRawMaxValLbl.Location = new System.Drawing.Point(8, 104);
            this.ReadRawMaxValLbl.Name = "ReadRawMaxValLbl";
            this.ReadRawMaxValLbl.Size = new System.Drawing.Size(95, 24);
            this.ReadRawMaxValLbl.TabIndex = 30;
            this.ReadRawMaxValLbl.Text = "Max Val Per Node";
            this.ReadRawMaxValLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadRawEndLbl
            // 
            this.ReadRawEndLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawEndLbl.Location = new System.Drawing.Point(8, 72);
            this.ReadRawEndLbl.Name = "ReadRawEndLbl";
            this.ReadRawEndLbl.Size = new System.Drawing.Size(91, 24);
            this.ReadRawEndLbl.TabIndex = 28;
            this.ReadRawEndLbl.Text = "End Time";
            this.ReadRawEndLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadRawEndDtp
            // 
            this.ReadRawEndDtp.CustomFormat = "dd-MM-yyyy HH\':\'mm\':\'ss";
            this.ReadRawEndDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawEndDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadRawEndDtp.Location = new System.Drawing.Point(105, 72);
            this.ReadRawEndDtp.Name = "ReadRawEndDtp";
            this.ReadRawEndDtp.ShowCheckBox = true;
            this.ReadRawEndDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadRawEndDtp.TabIndex = 27;
            // 
            // ReadRawStartLbl
            // 
            this.ReadRawStartLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawStartLbl.Location = new System.Drawing.Point(8, 40);
            this.ReadRawStartLbl.Name = "ReadRawStartLbl";
            this.ReadRawStartLbl.Size = new System.Drawing.Size(91, 24);
            this.ReadRawStartLbl.TabIndex = 20;
            this.ReadRawStartLbl.Text = "Start Time";
            this.ReadRawStartLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadRawStartDtp
            // 
            this.ReadRawStartDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.ReadRawStartDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawStartDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadRawStartDtp.Location = new System.Drawing.Point(105, 40);
            this.ReadRawStartDtp.Name = "ReadRawStartDtp";
            this.ReadRawStartDtp.ShowCheckBox = true;
            this.ReadRawStartDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadRawStartDtp.TabIndex = 19;
            // 
            // ReadRawNodeIdTxb
            // 
            this.ReadRawNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadRawNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.ReadRawNodeIdTxb.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.ReadRawNodeIdTxb.Name = "ReadRawNodeIdTxb";
            this.ReadRawNodeIdTxb.ReadOnly = true;
            this.ReadRawNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.ReadRawNodeIdTxb.TabIndex = 17;
            // 
            // ReadRawNodeIdLbl
            // 
            this.ReadRawNodeIdLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadRawNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.ReadRawNodeIdLbl.Name = "ReadRawNodeIdLbl";
            this.ReadRawNodeIdLbl.Size = new System.Drawing.Size(91, 24);
            this.ReadRawNodeIdLbl.TabIndex = 16;
            this.ReadRawNodeIdLbl.Text = "NodeId";
            this.ReadRawNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadModifiedTab
            // 
            this.ReadModifiedTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.ReadModifiedTab.Controls.Add(this.ReadModifiedResPnl);
            this.ReadModifiedTab.Controls.Add(this.ReadModifiedReqPnl);
            this.ReadModifiedTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadModifiedTab.Location = new System.Drawing.Point(4, 24);
            this.ReadModifiedTab.Name = "ReadModifiedTab";
            this.ReadModifiedTab.Padding = new System.Windows.Forms.Padding(3);
            this.ReadModifiedTab.Size = new System.Drawing.Size(1028, 542);
            this.ReadModifiedTab.TabIndex = 5;
            this.ReadModifiedTab.Text = "Read Modified";
            this.ReadModifiedTab.UseVisualStyleBackColor = true;
            // 
            // ReadModifiedResPnl
            // 
            this.ReadModifiedResPnl.Controls.Add(this.ReadModifiedDgv);
            this.ReadModifiedResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadModifiedResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadModifiedResPnl.Location = new System.Drawing.Point(271, 3);
            this.ReadModifiedResPnl.Name = "ReadModifiedResPnl";
            this.ReadModifiedResPnl.Size = new System.Drawing.Size(754, 536);
            this.ReadModifiedResPnl.TabIndex = 3;
            // 
            // ReadModifiedDgv
            // 
            this.ReadModifiedDgv.AllowUserToAddRows = false;
            this.ReadModifiedDgv.AllowUserToDeleteRows = false;
            this.ReadModifiedDgv.AllowUserToResizeRows = false;
            this.ReadModifiedDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ReadModifiedDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReadModifiedDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SourceTimestampM,
            this.ServerTimestampM,
            this.ValueM,
            this.StatusCodeM,
            this.HistoryInfoM,
            this.UpdateTypeM,
            this.UpdateTimeM,
            this.UserNameM});
            this.ReadModifiedDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadModifiedDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReadModifiedDgv.Location = new System.Drawing.Point(0, 0);
            this.ReadModifiedDgv.Name = "ReadModifiedDgv";
            this.ReadModifiedDgv.Size = new System.Drawing.Size(754, 536);
            this.ReadModifiedDgv.TabIndex = 1;
            // 
            // SourceTimestampM
            // 
            this.SourceTimestampM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SourceTimestampM.DataPropertyName = "SourceTimestamp";
            this.SourceTimestampM.HeaderText = "SourceTimestamp";
            this.SourceTimestampM.Name = "SourceTimestampM";
            this.SourceTimestampM.ReadOnly = true;
            this.SourceTimestampM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.SourceTimestampM.Width = 98;
            // 
            // ServerTimestampM
            // 
            this.ServerTimestampM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ServerTimestampM.DataPropertyName = "ServerTimestamp";
            this.ServerTimestampM.HeaderText = "ServerTimestamp";
            this.ServerTimestampM.Name = "ServerTimestampM";
            this.ServerTimestampM.ReadOnly = true;
            this.ServerTimestampM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ServerTimestampM.Width = 95;
            // 
            // ValueM
            // 
            this.ValueM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ValueM.DataPropertyName = "Value";
            this.ValueM.HeaderText = "Value";
            this.ValueM.Name = "ValueM";
            this.ValueM.ReadOnly = true;
            this.ValueM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ValueM.Width = 40;
            // 
            // StatusCodeM
            // 
            this.StatusCodeM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.StatusCodeM.DataPropertyName = "StatusCode";
            this.StatusCodeM.HeaderText = "StatusCode";
            this.StatusCodeM.Name = "StatusCodeM";
            this.StatusCodeM.ReadOnly = true;
            this.StatusCodeM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.StatusCodeM.Width = 68;
            // 
            // HistoryInfoM
            // 
            this.HistoryInfoM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.HistoryInfoM.DataPropertyName = "HistoryInfo";
            this.HistoryInfoM.HeaderText = "HistoryInfo";
            this.HistoryInfoM.Name = "HistoryInfoM";
            this.HistoryInfoM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.HistoryInfoM.Width = 63;
            // 
            // UpdateTypeM
            // 
            this.UpdateTypeM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.UpdateTypeM.DataPropertyName = "UpdateType";
            this.UpdateTypeM.HeaderText = "UpdateType";
            this.UpdateTypeM.Name = "UpdateTypeM";
            this.UpdateTypeM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.UpdateTypeM.Width = 72;
            // 
            // UpdateTimeM
            // 
            this.UpdateTimeM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.UpdateTimeM.DataPropertyName = "UpdateTime";
            this.UpdateTimeM.HeaderText = "UpdateTime";
            this.UpdateTimeM.Name = "UpdateTimeM";
            this.UpdateTimeM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.UpdateTimeM.Width = 71;
            // 
            // UserNameM
            // 
            this.UserNameM.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.UserNameM.DataPropertyName = "UserName";
            this.UserNameM.HeaderText = "UserName";
            this.UserNameM.Name = "UserNameM";
            this.UserNameM.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.UserNameM.Width = 63;
            // 
            // ReadModifiedReqPnl
            // 
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedReqGrb);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedMaxValChb);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedMaxValNud);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedMaxValLbl);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedEndLbl);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedEndDtp);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedStartLbl);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedStartDtp);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedNodeIdTxb);
            this.ReadModifiedReqPnl.Controls.Add(this.ReadModifiedNodeIdLbl);
            this.ReadModifiedReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.ReadModifiedReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadModifiedReqPnl.Location = new System.Drawing.Point(3, 3);
            this.ReadModifiedReqPnl.Name = "ReadModifiedReqPnl";
            this.ReadModifiedReqPnl.Size = new System.Drawing.Size(268, 536);
            this.ReadModifiedReqPnl.TabIndex = 2;
            // 
            // ReadModifiedReqGrb
            // 
            this.ReadModifiedReqGrb.Controls.Add(this.ReadModifiedStopBtn);
            this.ReadModifiedReqGrb.Controls.Add(this.ReadModifiedBtn);
            this.ReadModifiedReqGrb.Controls.Add(this.ReadModifiedResultLbl);
            this.ReadModifiedReqGrb.Location = new System.Drawing.Point(7, 136);
            this.ReadModifiedReqGrb.Name = "ReadModifiedReqGrb";
            this.ReadModifiedReqGrb.Size = new System.Drawing.Size(252, 88);
            this.ReadModifiedReqGrb.TabIndex = 61;
            this.ReadModifiedReqGrb.TabStop = false;
            this.ReadModifiedReqGrb.Text = "Send Request";
            // 
            // ReadModifiedStopBtn
            // 
            this.ReadModifiedStopBtn.Enabled = false;
            this.ReadModifiedStopBtn.Location = new System.Drawing.Point(136, 20);
            this.ReadModifiedStopBtn.Name = "ReadModifiedStopBtn";
            this.ReadModifiedStopBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadModifiedStopBtn.TabIndex = 38;
            this.ReadModifiedStopBtn.Text = "Stop";
            this.ReadModifiedStopBtn.UseVisualStyleBackColor = true;
            this.ReadModifiedStopBtn.Click += new System.EventHandler(this.ReadModifiedStopBtn_Click);
            // 
            // ReadModifiedBtn
            // 
            this.ReadModifiedBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadModifiedBtn.Location = new System.Drawing.Point(8, 20);
            this.ReadModifiedBtn.Name = "ReadModifiedBtn";
            this.ReadModifiedBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadModifiedBtn.TabIndex = 34;
            this.ReadModifiedBtn.Text = "Read Modified";
            this.ReadModifiedBtn.UseVisualStyleBackColor = true;
            this.ReadModifiedBtn.Click += new System.EventHandler(this.ReadModifiedBtn_Click);
            // 
            // ReadModifiedResultLbl
            // 
            this.ReadModifiedResultLbl.Location = new System.Drawing.Point(8, 52);
            this.ReadModifiedResultLbl.Name = "ReadModifiedResultLbl";
            this.ReadModifiedResultLbl.Size = new System.Drawing.Size(238, 24);
            this.ReadModifiedResultLbl.TabIndex = 37;
            this.ReadModifiedResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadModifiedMaxValChb
            // 
            this.ReadModifiedMaxValChb.AutoSize = true;
            this.ReadModifiedMaxValChb.Location = new System.Drawing.Point(108, 109);
            this.ReadModifiedMaxValChb.Name = "ReadModifiedMaxValChb";
            this.ReadModifiedMaxValChb.Size = new System.Drawing.Size(15, 14);
            this.ReadModifiedMaxValChb.TabIndex = 35;
            this.ReadModifiedMaxValChb.UseVisualStyleBackColor = true;
            this.ReadModifiedMaxValChb.CheckedChanged += new System.EventHandler(this.ReadModifiedMaxValChb_CheckedChanged);
            // 
            // ReadModifiedMaxValNud
            // 
            this.ReadModifiedMaxValNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadModifiedMaxValNud.Enabled = false;
            this.ReadModifiedMaxValNud.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.ReadModifiedMaxValNud.Location = new System.Drawing.Point(126, 105);
            this.ReadModifiedMaxValNud.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.ReadModifiedMaxValNud.Name = "ReadModifiedMaxValNud";
            this.ReadModifiedMaxValNud.Size = new System.Drawing.Size(133, 20);
            this.ReadModifiedMaxValNud.TabIndex = 31;
            // 
            // ReadModifiedMaxValLbl
            // 
            this.ReadModifiedMaxValLbl.Location = new System.Drawing.Point(8, 104);
            this.ReadModifiedMaxValLbl.Name = "ReadModifiedMaxValLbl";
            this.ReadModifiedMaxValLbl.Size = new System.Drawing.Size(95, 24);
            this.ReadModifiedMaxValLbl.TabIndex = 30;
            this.ReadModifiedMaxValLbl.Text = "Max Val Per Node";
            this.ReadModifiedMaxValLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadModifiedEndLbl
            // 
            this.ReadModifiedEndLbl.Location = new System.Drawing.Point(8, 72);
            this.ReadModifiedEndLbl.Name = "ReadModifiedEndLbl";
            this.ReadModifiedEndLbl.Size = new System.Drawing.Size(91, 24);
            this.ReadModifiedEndLbl.TabIndex = 28;
            this.ReadModifiedEndLbl.Text = "End Time";
            this.ReadModifiedEndLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadModifiedEndDtp
            // 
            this.ReadModifiedEndDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.ReadModifiedEndDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadModifiedEndDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadModifiedEndDtp.Location = new System.Drawing.Point(105, 72);
            this.ReadModifiedEndDtp.Name = "ReadModifiedEndDtp";
            this.ReadModifiedEndDtp.ShowCheckBox = true;
            this.ReadModifiedEndDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadModifiedEndDtp.TabIndex = 27;
            // 
            // ReadModifiedStartLbl
            // 
            this.ReadModifiedStartLbl.Location = new System.Drawing.Point(8, 40);
            this.ReadModifiedStartLbl.Name = "ReadModifiedStartLbl";
            this.ReadModifiedStartLbl.Size = new System.Drawing.Size(91, 24);
            this.ReadModifiedStartLbl.TabIndex = 20;
            this.ReadModifiedStartLbl.Text = "Start Time";
            this.ReadModifiedStartLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadModifiedStartDtp
            // 
            this.ReadModifiedStartDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.ReadModifiedStartDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadModifiedStartDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadModifiedStartDtp.Location = new System.Drawing.Point(105, 40);
            this.ReadModifiedStartDtp.Name = "ReadModifiedStartDtp";
            this.ReadModifiedStartDtp.ShowCheckBox = true;
            this.ReadModifiedStartDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadModifiedStartDtp.TabIndex = 19;
            // 
            // ReadModifiedNodeIdTxb
            // 
            this.ReadModifiedNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadModifiedNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.ReadModifiedNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.ReadModifiedNodeIdTxb.Name = "ReadModifiedNodeIdTxb";
            this.ReadModifiedNodeIdTxb.ReadOnly = true;
            this.ReadModifiedNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.ReadModifiedNodeIdTxb.TabIndex = 17;
            // 
            // ReadModifiedNodeIdLbl
            // 
            this.ReadModifiedNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.ReadModifiedNodeIdLbl.Name = "ReadModifiedNodeIdLbl";
            this.ReadModifiedNodeIdLbl.Size = new System.Drawing.Size(91, 24);
            this.ReadModifiedNodeIdLbl.TabIndex = 16;
            this.ReadModifiedNodeIdLbl.Text = "NodeId";
            this.ReadModifiedNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadAtTimeTab
            // 
            this.ReadAtTimeTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.ReadAtTimeTab.Controls.Add(this.ReadAtTimeResPnl);
            this.ReadAtTimeTab.Controls.Add(this.ReadAtTimeReqPnl);
            this.ReadAtTimeTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadAtTimeTab.Location = new System.Drawing.Point(4, 24);
            this.ReadAtTimeTab.Name = "ReadAtTimeTab";
            this.ReadAtTimeTab.Padding = new System.Windows.Forms.Padding(3);
            this.ReadAtTimeTab.Size = new System.Drawing.Size(1028, 542);
            this.ReadAtTimeTab.TabIndex = 6;
            this.ReadAtTimeTab.Text = "Read At Time";
            this.ReadAtTimeTab.UseVisualStyleBackColor = true;
            // 
            // ReadAtTimeResPnl
            // 
            this.ReadAtTimeResPnl.Controls.Add(this.ReadAtTimeDgv);
            this.ReadAtTimeResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadAtTimeResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadAtTimeResPnl.Location = new System.Drawing.Point(271, 3);
            this.ReadAtTimeResPnl.Name = "ReadAtTimeResPnl";
            this.ReadAtTimeResPnl.Size = new System.Drawing.Size(754, 536);
            this.ReadAtTimeResPnl.TabIndex = 3;
            // 
            // ReadAtTimeDgv
            // 
            this.ReadAtTimeDgv.AllowUserToAddRows = false;
            this.ReadAtTimeDgv.AllowUserToDeleteRows = false;
            this.ReadAtTimeDgv.AllowUserToResizeRows = false;
            this.ReadAtTimeDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ReadAtTimeDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReadAtTimeDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SourceTimestampT,
            this.ServerTimestampT,
            this.ValueT,
            this.StatusCodeT,
            this.HistoryInfoT});
            this.ReadAtTimeDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadAtTimeDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReadAtTimeDgv.Location = new System.Drawing.Point(0, 0);
            this.ReadAtTimeDgv.Name = "ReadAtTimeDgv";
            this.ReadAtTimeDgv.Size = new System.Drawing.Size(754, 536);
            this.ReadAtTimeDgv.TabIndex = 1;
            // 
            // SourceTimestampT
            // 
            this.SourceTimestampT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SourceTimestampT.DataPropertyName = "SourceTimestamp";
            this.SourceTimestampT.HeaderText = "SourceTimestamp";
            this.SourceTimestampT.Name = "SourceTimestampT";
            this.SourceTimestampT.ReadOnly = true;
            this.SourceTimestampT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.SourceTimestampT.Width = 98;
            // 
            // ServerTimestampT
            // 
            this.ServerTimestampT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ServerTimestampT.DataPropertyName = "ServerTimestamp";
            this.ServerTimestampT.HeaderText = "ServerTimestamp";
            this.ServerTimestampT.Name = "ServerTimestampT";
            this.ServerTimestampT.ReadOnly = true;
            this.ServerTimestampT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ServerTimestampT.Width = 95;
            // 
            // ValueT
            // 
            this.ValueT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ValueT.DataPropertyName = "Value";
            this.ValueT.HeaderText = "Value";
            this.ValueT.Name = "ValueT";
            this.ValueT.ReadOnly = true;
            this.ValueT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ValueT.Width = 40;
            // 
            // StatusCodeT
            // 
            this.StatusCodeT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.StatusCodeT.DataPropertyName = "StatusCode";
            this.StatusCodeT.HeaderText = "StatusCode";
            this.StatusCodeT.Name = "StatusCodeT";
            this.StatusCodeT.ReadOnly = true;
            this.StatusCodeT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.StatusCodeT.Width = 68;
            // 
            // HistoryInfoT
            // 
            this.HistoryInfoT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.HistoryInfoT.DataPropertyName = "HistoryInfo";
            this.HistoryInfoT.HeaderText = "HistoryInfo";
            this.HistoryInfoT.Name = "HistoryInfoT";
            this.HistoryInfoT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.HistoryInfoT.Width = 63;
            // 
            // ReadAtTimeReqPnl
            // 
            this.ReadAtTimeReqPnl.Controls.Add(this.groupBox1);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeMilisecNud);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeMilisecLbl);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeReqTimeDtp);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeUseSimpleBoundsChb);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeBounsLbl);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeReqTimeLbl);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeNodeIdTxb);
            this.ReadAtTimeReqPnl.Controls.Add(this.ReadAtTimeNodeIdLbl);
            this.ReadAtTimeReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.ReadAtTimeReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadAtTimeReqPnl.Location = new System.Drawing.Point(3, 3);
            this.ReadAtTimeReqPnl.Name = "ReadAtTimeReqPnl";
            this.ReadAtTimeReqPnl.Size = new System.Drawing.Size(268, 536);
            this.ReadAtTimeReqPnl.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ReadAtTimeStopBtn);
            this.groupBox1.Controls.Add(this.ReadAtTimeBtn);
            this.groupBox1.Controls.Add(this.ReadAtTimeResultLbl);
            this.groupBox1.Controls.Add(this.ReadAtTimeReqDgv);
            this.groupBox1.Controls.Add(this.ReadAtTimeClearBtn);
            this.groupBox1.Controls.Add(this.ReadAtTimeAddReqTimeBtn);
            this.groupBox1.Location = new System.Drawing.Point(7, 131);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(252, 412);
            this.groupBox1.TabIndex = 62;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Send Request";
            // 
            // ReadAtTimeStopBtn
            // 
            this.ReadAtTimeStopBtn.Location = new System.Drawing.Point(132, 359);
            this.ReadAtTimeStopBtn.Name = "ReadAtTimeStopBtn";
            this.ReadAtTimeStopBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadAtTimeStopBtn.TabIndex = 44;
            this.ReadAtTimeStopBtn.Text = "Stop";
            this.ReadAtTimeStopBtn.UseVisualStyleBackColor = true;
            this.ReadAtTimeStopBtn.Visible = false;
            // 
            // ReadAtTimeBtn
            // 
            this.ReadAtTimeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadAtTimeBtn.Location = new System.Drawing.Point(8, 358);
            this.ReadAtTimeBtn.Name = "ReadAtTimeBtn";
            this.ReadAtTimeBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadAtTimeBtn.TabIndex = 34;
            this.ReadAtTimeBtn.Text = "Read At Time";
            this.ReadAtTimeBtn.UseVisualStyleBackColor = true;
            this.ReadAtTimeBtn.Click += new System.EventHandler(this.ReadAtTimeBtn_Click);
            // 
            // ReadAtTimeResultLbl
            // 
            this.ReadAtTimeResultLbl.Location = new System.Drawing.Point(5, 385);
            this.ReadAtTimeResultLbl.Name = "ReadAtTimeResultLbl";
            this.ReadAtTimeResultLbl.Size = new System.Drawing.Size(238, 24);
            this.ReadAtTimeResultLbl.TabIndex = 43;
            this.ReadAtTimeResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadAtTimeReqDgv
            // 
            this.ReadAtTimeReqDgv.AllowUserToAddRows = false;
            this.ReadAtTimeReqDgv.AllowUserToDeleteRows = false;
            this.ReadAtTimeReqDgv.AllowUserToResizeColumns = false;
            this.ReadAtTimeReqDgv.AllowUserToResizeRows = false;
            this.ReadAtTimeReqDgv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ReadAtTimeReqDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ReadAtTimeReqDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReadAtTimeReqDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RequestedTimesT});
            this.ReadAtTimeReqDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReadAtTimeReqDgv.Location = new System.Drawing.Point(8, 67);
            this.ReadAtTimeReqDgv.Name = "ReadAtTimeReqDgv";
            this.ReadAtTimeReqDgv.Size = new System.Drawing.Size(254, 284);
            this.ReadAtTimeReqDgv.TabIndex = 37;
            // 
            // RequestedTimesT
            // 
            this.RequestedTimesT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.RequestedTimesT.DataPropertyName = "RequestedTimes";
            this.RequestedTimesT.HeaderText = "RequestedTimes";
            this.RequestedTimesT.Name = "RequestedTimesT";
            this.RequestedTimesT.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.RequestedTimesT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.RequestedTimesT.Width = 210;
            // 
            // ReadAtTimeClearBtn
            // 
            this.ReadAtTimeClearBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ReadAtTimeClearBtn.Location = new System.Drawing.Point(142, 29);
            this.ReadAtTimeClearBtn.Name = "ReadAtTimeClearBtn";
            this.ReadAtTimeClearBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadAtTimeClearBtn.TabIndex = 40;
            this.ReadAtTimeClearBtn.Text = "Clear List";
            this.ReadAtTimeClearBtn.UseVisualStyleBackColor = true;
            this.ReadAtTimeClearBtn.Click += new System.EventHandler(this.ReadAtTimeClearBtn_Click);
            // 
            // ReadAtTimeAddReqTimeBtn
            // 
            this.ReadAtTimeAddReqTimeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ReadAtTimeAddReqTimeBtn.Location = new System.Drawing.Point(8, 29);
            this.ReadAtTimeAddReqTimeBtn.Name = "ReadAtTimeAddReqTimeBtn";
            this.ReadAtTimeAddReqTimeBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadAtTimeAddReqTimeBtn.TabIndex = 39;
            this.ReadAtTimeAddReqTimeBtn.Text = "Add Req Time";
            this.ReadAtTimeAddReqTimeBtn.UseVisualStyleBackColor = true;
            this.ReadAtTimeAddReqTimeBtn.Click += new System.EventHandler(this.ReadAtTimeAddReqTimeBtn_Click);
            // 
            // ReadAtTimeMilisecNud
            // 
            this.ReadAtTimeMilisecNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadAtTimeMilisecNud.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.ReadAtTimeMilisecNud.Location = new System.Drawing.Point(105, 74);
            this.ReadAtTimeMilisecNud.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.ReadAtTimeMilisecNud.Name = "ReadAtTimeMilisecNud";
            this.ReadAtTimeMilisecNud.Size = new System.Drawing.Size(154, 20);
            this.ReadAtTimeMilisecNud.TabIndex = 42;
            // 
            // ReadAtTimeMilisecLbl
            // 
            this.ReadAtTimeMilisecLbl.Location = new System.Drawing.Point(8, 72);
            this.ReadAtTimeMilisecLbl.Name = "ReadAtTimeMilisecLbl";
            this.ReadAtTimeMilisecLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadAtTimeMilisecLbl.TabIndex = 41;
            this.ReadAtTimeMilisecLbl.Text = "Miliseconds";
            this.ReadAtTimeMilisecLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadAtTimeReqTimeDtp
            // 
            this.ReadAtTimeReqTimeDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.ReadAtTimeReqTimeDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadAtTimeReqTimeDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadAtTimeReqTimeDtp.Location = new System.Drawing.Point(105, 40);
            this.ReadAtTimeReqTimeDtp.Name = "ReadAtTimeReqTimeDtp";
            this.ReadAtTimeReqTimeDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadAtTimeReqTimeDtp.TabIndex = 38;
            // 
            // ReadAtTimeUseSimpleBoundsChb
            // 
            this.ReadAtTimeUseSimpleBoundsChb.AutoSize = true;
            this.ReadAtTimeUseSimpleBoundsChb.Location = new System.Drawing.Point(105, 110);
            this.ReadAtTimeUseSimpleBoundsChb.Name = "ReadAtTimeUseSimpleBoundsChb";
            this.ReadAtTimeUseSimpleBoundsChb.Size = new System.Drawing.Size(15, 14);
            this.ReadAtTimeUseSimpleBoundsChb.TabIndex = 33;
            this.ReadAtTimeUseSimpleBoundsChb.UseVisualStyleBackColor = true;
            // 
            // ReadAtTimeBounsLbl
            // 
            this.ReadAtTimeBounsLbl.Location = new System.Drawing.Point(8, 104);
            this.ReadAtTimeBounsLbl.Name = "ReadAtTimeBounsLbl";
            this.ReadAtTimeBounsLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadAtTimeBounsLbl.TabIndex = 32;
            this.ReadAtTimeBounsLbl.Text = "Use Simple Bounds";
            this.ReadAtTimeBounsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadAtTimeReqTimeLbl
            // 
            this.ReadAtTimeReqTimeLbl.Location = new System.Drawing.Point(8, 40);
            this.ReadAtTimeReqTimeLbl.Name = "ReadAtTimeReqTimeLbl";
            this.ReadAtTimeReqTimeLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadAtTimeReqTimeLbl.TabIndex = 20;
            this.ReadAtTimeReqTimeLbl.Text = "Requested Time";
            this.ReadAtTimeReqTimeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadAtTimeNodeIdTxb
            // 
            this.ReadAtTimeNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadAtTimeNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.ReadAtTimeNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.ReadAtTimeNodeIdTxb.Name = "ReadAtTimeNodeIdTxb";
            this.ReadAtTimeNodeIdTxb.ReadOnly = true;
            this.ReadAtTimeNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.ReadAtTimeNodeIdTxb.TabIndex = 17;
            // 
            // ReadAtTimeNodeIdLbl
            // 
            this.ReadAtTimeNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.ReadAtTimeNodeIdLbl.Name = "ReadAtTimeNodeIdLbl";
            this.ReadAtTimeNodeIdLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadAtTimeNodeIdLbl.TabIndex = 16;
            this.ReadAtTimeNodeIdLbl.Text = "NodeId";
            this.ReadAtTimeNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedTab
            // 
            this.ReadProcessedTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.ReadProcessedTab.Controls.Add(this.ReadProcessedResPnl);
            this.ReadProcessedTab.Controls.Add(this.ReadProcessedReqPnl);
            this.ReadProcessedTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadProcessedTab.Location = new System.Drawing.Point(4, 24);
            this.ReadProcessedTab.Name = "ReadProcessedTab";
            this.ReadProcessedTab.Padding = new System.Windows.Forms.Padding(3);
            this.ReadProcessedTab.Size = new System.Drawing.Size(1028, 542);
            this.ReadProcessedTab.TabIndex = 7;
            this.ReadProcessedTab.Text = "Read Processed";
            this.ReadProcessedTab.UseVisualStyleBackColor = true;
            // 
            // ReadProcessedResPnl
            // 
            this.ReadProcessedResPnl.Controls.Add(this.ReadProcessedDgv);
            this.ReadProcessedResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadProcessedResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadProcessedResPnl.Location = new System.Drawing.Point(271, 3);
            this.ReadProcessedResPnl.Name = "ReadProcessedResPnl";
            this.ReadProcessedResPnl.Size = new System.Drawing.Size(754, 536);
            this.ReadProcessedResPnl.TabIndex = 3;
            // 
            // ReadProcessedDgv
            // 
            this.ReadProcessedDgv.AllowUserToAddRows = false;
            this.ReadProcessedDgv.AllowUserToDeleteRows = false;
            this.ReadProcessedDgv.AllowUserToResizeRows = false;
            this.ReadProcessedDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.ReadProcessedDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ReadProcessedDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SourceTimestampP,
            this.ServerTimestampP,
            this.ValueP,
            this.StatusCodeP,
            this.HistoryInfoP});
            this.ReadProcessedDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ReadProcessedDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.ReadProcessedDgv.Location = new System.Drawing.Point(0, 0);
            this.ReadProcessedDgv.Name = "ReadProcessedDgv";
            this.ReadProcessedDgv.Size = new System.Drawing.Size(754, 536);
            this.ReadProcessedDgv.TabIndex = 1;
            // 
            // SourceTimestampP
            // 
            this.SourceTimestampP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SourceTimestampP.DataPropertyName = "SourceTimestamp";
            this.SourceTimestampP.HeaderText = "SourceTimestamp";
            this.SourceTimestampP.Name = "SourceTimestampP";
            this.SourceTimestampP.ReadOnly = true;
            this.SourceTimestampP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.SourceTimestampP.Width = 98;
            // 
            // ServerTimestampP
            // 
            this.ServerTimestampP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ServerTimestampP.DataPropertyName = "ServerTimestamp";
            this.ServerTimestampP.HeaderText = "ServerTimestamp";
            this.ServerTimestampP.Name = "ServerTimestampP";
            this.ServerTimestampP.ReadOnly = true;
            this.ServerTimestampP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ServerTimestampP.Width = 95;
            // 
            // ValueP
            // 
            this.ValueP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ValueP.DataPropertyName = "Value";
            this.ValueP.HeaderText = "Value";
            this.ValueP.Name = "ValueP";
            this.ValueP.ReadOnly = true;
            this.ValueP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ValueP.Width = 40;
            // 
            // StatusCodeP
            // 
            this.StatusCodeP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.StatusCodeP.DataPropertyName = "StatusCode";
            this.StatusCodeP.HeaderText = "StatusCode";
            this.StatusCodeP.Name = "StatusCodeP";
            this.StatusCodeP.ReadOnly = true;
            this.StatusCodeP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.StatusCodeP.Width = 68;
            // 
            // HistoryInfoP
            // 
            this.HistoryInfoP.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.HistoryInfoP.DataPropertyName = "HistoryInfo";
            this.HistoryInfoP.HeaderText = "HistoryInfo";
            this.HistoryInfoP.Name = "HistoryInfoP";
            this.HistoryInfoP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.HistoryInfoP.Width = 63;
            // 
            // ReadProcessedReqPnl
            // 
            this.ReadProcessedReqPnl.Controls.Add(this.groupBox2);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedAggregateCmb);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedMSLbl);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedAggregateLbl);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedIntervalNud);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedIntervalLbl);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedEndLbl);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedEndDtp);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedStartLbl);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedStartDtp);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedNodeIdTxb);
            this.ReadProcessedReqPnl.Controls.Add(this.ReadProcessedNodeIdLbl);
            this.ReadProcessedReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.ReadProcessedReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadProcessedReqPnl.Location = new System.Drawing.Point(3, 3);
            this.ReadProcessedReqPnl.Name = "ReadProcessedReqPnl";
            this.ReadProcessedReqPnl.Size = new System.Drawing.Size(268, 536);
            this.ReadProcessedReqPnl.TabIndex = 2;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ReadProcessedStopBtn);
            this.groupBox2.Controls.Add(this.ReadProcessedBtn);
            this.groupBox2.Controls.Add(this.ReadProcessedResultLbl);
            this.groupBox2.Location = new System.Drawing.Point(7, 168);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(252, 88);
            this.groupBox2.TabIndex = 63;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Send Request";
            // 
            // ReadProcessedStopBtn
            // 
            this.ReadProcessedStopBtn.Enabled = false;
            this.ReadProcessedStopBtn.Location = new System.Drawing.Point(136, 21);
            this.ReadProcessedStopBtn.Name = "ReadProcessedStopBtn";
            this.ReadProcessedStopBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadProcessedStopBtn.TabIndex = 45;
            this.ReadProcessedStopBtn.Text = "Stop";
            this.ReadProcessedStopBtn.UseVisualStyleBackColor = true;
            this.ReadProcessedStopBtn.Click += new System.EventHandler(this.ReadProcessedStopBtn_Click);
            // 
            // ReadProcessedBtn
            // 
            this.ReadProcessedBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadProcessedBtn.Location = new System.Drawing.Point(8, 20);
            this.ReadProcessedBtn.Name = "ReadProcessedBtn";
            this.ReadProcessedBtn.Size = new System.Drawing.Size(110, 24);
            this.ReadProcessedBtn.TabIndex = 34;
            this.ReadProcessedBtn.Text = "Read Processed";
            this.ReadProcessedBtn.UseVisualStyleBackColor = true;
            this.ReadProcessedBtn.Click += new System.EventHandler(this.ReadProcessedBtn_Click);
            // 
            // ReadProcessedResultLbl
            // 
            this.ReadProcessedResultLbl.Location = new System.Drawing.Point(8, 52);
            this.ReadProcessedResultLbl.Name = "ReadProcessedResultLbl";
            this.ReadProcessedResultLbl.Size = new System.Drawing.Size(238, 24);
            this.ReadProcessedResultLbl.TabIndex = 44;
            this.ReadProcessedResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedAggregateCmb
            // 
            this.ReadProcessedAggregateCmb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadProcessedAggregateCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReadProcessedAggregateCmb.DropDownWidth = 210;
            this.ReadProcessedAggregateCmb.FormattingEnabled = true;
            this.ReadProcessedAggregateCmb.Location = new System.Drawing.Point(105, 136);
            this.ReadProcessedAggregateCmb.Name = "ReadProcessedAggregateCmb";
            this.ReadProcessedAggregateCmb.Size = new System.Drawing.Size(131, 21);
            this.ReadProcessedAggregateCmb.TabIndex = 36;
            // 
            // ReadProcessedMSLbl
            // 
            this.ReadProcessedMSLbl.Location = new System.Drawing.Point(242, 104);
            this.ReadProcessedMSLbl.Name = "ReadProcessedMSLbl";
            this.ReadProcessedMSLbl.Size = new System.Drawing.Size(31, 24);
            this.ReadProcessedMSLbl.TabIndex = 35;
            this.ReadProcessedMSLbl.Text = "ms";
            this.ReadProcessedMSLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedAggregateLbl
            // 
            this.ReadProcessedAggregateLbl.Location = new System.Drawing.Point(8, 136);
            this.ReadProcessedAggregateLbl.Name = "ReadProcessedAggregateLbl";
            this.ReadProcessedAggregateLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadProcessedAggregateLbl.TabIndex = 32;
            this.ReadProcessedAggregateLbl.Text = "Aggregate Type";
            this.ReadProcessedAggregateLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedIntervalNud
            // 
            this.ReadProcessedIntervalNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadProcessedIntervalNud.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.ReadProcessedIntervalNud.Location = new System.Drawing.Point(105, 106);
            this.ReadProcessedIntervalNud.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.ReadProcessedIntervalNud.Name = "ReadProcessedIntervalNud";
            this.ReadProcessedIntervalNud.Size = new System.Drawing.Size(131, 20);
            this.ReadProcessedIntervalNud.TabIndex = 31;
            this.ReadProcessedIntervalNud.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // ReadProcessedIntervalLbl
            // 
            this.ReadProcessedIntervalLbl.Location = new System.Drawing.Point(8, 104);
            this.ReadProcessedIntervalLbl.Name = "ReadProcessedIntervalLbl";
            this.ReadProcessedIntervalLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadProcessedIntervalLbl.TabIndex = 30;
            this.ReadProcessedIntervalLbl.Text = "Processing Interval";
            this.ReadProcessedIntervalLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedEndLbl
            // 
            this.ReadProcessedEndLbl.Location = new System.Drawing.Point(8, 72);
            this.ReadProcessedEndLbl.Name = "ReadProcessedEndLbl";
            this.ReadProcessedEndLbl.Size = new System.Drawing.Size(80, 24);
            this.ReadProcessedEndLbl.TabIndex = 28;
            this.ReadProcessedEndLbl.Text = "End Time";
            this.ReadProcessedEndLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedEndDtp
            // 
            this.ReadProcessedEndDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.ReadProcessedEndDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadProcessedEndDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadProcessedEndDtp.Location = new System.Drawing.Point(105, 72);
            this.ReadProcessedEndDtp.Name = "ReadProcessedEndDtp";
            this.ReadProcessedEndDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadProcessedEndDtp.TabIndex = 27;
            // 
            // ReadProcessedStartLbl
            // 
            this.ReadProcessedStartLbl.Location = new System.Drawing.Point(8, 40);
            this.ReadProcessedStartLbl.Name = "ReadProcessedStartLbl";
            this.ReadProcessedStartLbl.Size = new System.Drawing.Size(80, 24);
            this.ReadProcessedStartLbl.TabIndex = 20;
            this.ReadProcessedStartLbl.Text = "Start Time";
            this.ReadProcessedStartLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadProcessedStartDtp
            // 
            this.ReadProcessedStartDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.ReadProcessedStartDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ReadProcessedStartDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.ReadProcessedStartDtp.Location = new System.Drawing.Point(105, 40);
            this.ReadProcessedStartDtp.Name = "ReadProcessedStartDtp";
            this.ReadProcessedStartDtp.Size = new System.Drawing.Size(154, 20);
            this.ReadProcessedStartDtp.TabIndex = 19;
            // 
            // ReadProcessedNodeIdTxb
            // 
            this.ReadProcessedNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.ReadProcessedNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.ReadProcessedNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.ReadProcessedNodeIdTxb.Name = "ReadProcessedNodeIdTxb";
            this.ReadProcessedNodeIdTxb.ReadOnly = true;
            this.ReadProcessedNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.ReadProcessedNodeIdTxb.TabIndex = 17;
            // 
            // ReadProcessedNodeIdLbl
            // 
            this.ReadProcessedNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.ReadProcessedNodeIdLbl.Name = "ReadProcessedNodeIdLbl";
            this.ReadProcessedNodeIdLbl.Size = new System.Drawing.Size(100, 24);
            this.ReadProcessedNodeIdLbl.TabIndex = 16;
            this.ReadProcessedNodeIdLbl.Text = "NodeId";
            this.ReadProcessedNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateTab
            // 
            this.HistoryUpdateTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.HistoryUpdateTab.Controls.Add(this.HistoryUpdateResPnl);
            this.HistoryUpdateTab.Controls.Add(this.HistoryUpdateReqPnl);
            this.HistoryUpdateTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryUpdateTab.Location = new System.Drawing.Point(4, 24);
            this.HistoryUpdateTab.Name = "HistoryUpdateTab";
            this.HistoryUpdateTab.Padding = new System.Windows.Forms.Padding(3);
            this.HistoryUpdateTab.Size = new System.Drawing.Size(1028, 542);
            this.HistoryUpdateTab.TabIndex = 8;
            this.HistoryUpdateTab.Text = "History Update";
            this.HistoryUpdateTab.UseVisualStyleBackColor = true;
            // 
            // HistoryUpdateResPnl
            // 
            this.HistoryUpdateResPnl.Controls.Add(this.HistoryUpdateReqDgv);
            this.HistoryUpdateResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HistoryUpdateResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryUpdateResPnl.Location = new System.Drawing.Point(271, 3);
            this.HistoryUpdateResPnl.Name = "HistoryUpdateResPnl";
            this.HistoryUpdateResPnl.Size = new System.Drawing.Size(754, 536);
            this.HistoryUpdateResPnl.TabIndex = 3;
            // 
            // HistoryUpdateReqDgv
            // 
            this.HistoryUpdateReqDgv.AllowUserToAddRows = false;
            this.HistoryUpdateReqDgv.AllowUserToDeleteRows = false;
            this.HistoryUpdateReqDgv.AllowUserToResizeRows = false;
            this.HistoryUpdateReqDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.HistoryUpdateReqDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.HistoryUpdateReqDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SourceTimestampHU,
            this.ServerTimestampHU,
            this.ValueHU,
            this.StatusCodeHU,
            this.HistoryUpdateResultHU});
            this.HistoryUpdateReqDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HistoryUpdateReqDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.HistoryUpdateReqDgv.Location = new System.Drawing.Point(0, 0);
            this.HistoryUpdateReqDgv.Name = "HistoryUpdateReqDgv";
            this.HistoryUpdateReqDgv.Size = new System.Drawing.Size(754, 536);
            this.HistoryUpdateReqDgv.TabIndex = 1;
            // 
            // SourceTimestampHU
            // 
            this.SourceTimestampHU.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.SourceTimestampHU.DataPropertyName = "SourceTimestamp";
            this.SourceTimestampHU.HeaderText = "SourceTimestamp";
            this.SourceTimestampHU.Name = "SourceTimestampHU";
            this.SourceTimestampHU.ReadOnly = true;
            this.SourceTimestampHU.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.SourceTimestampHU.Width = 98;
            // 
            // ServerTimestampHU
            // 
            this.ServerTimestampHU.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ServerTimestampHU.DataPropertyName = "ServerTimestamp";
            this.ServerTimestampHU.HeaderText = "ServerTimestamp";
            this.ServerTimestampHU.Name = "ServerTimestampHU";
            this.ServerTimestampHU.ReadOnly = true;
            this.ServerTimestampHU.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ServerTimestampHU.Width = 95;
            // 
            // ValueHU
            // 
            this.ValueHU.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ValueHU.DataPropertyName = "Value";
            this.ValueHU.HeaderText = "Value";
            this.ValueHU.Name = "ValueHU";
            this.ValueHU.ReadOnly = true;
            this.ValueHU.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ValueHU.Width = 40;
            // 
            // StatusCodeHU
            // 
            this.StatusCodeHU.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.StatusCodeHU.DataPropertyName = "StatusCode";
            this.StatusCodeHU.HeaderText = "StatusCode";
            this.StatusCodeHU.Name = "StatusCodeHU";
            this.StatusCodeHU.ReadOnly = true;
            this.StatusCodeHU.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.StatusCodeHU.Width = 68;
            // 
            // HistoryUpdateResultHU
            // 
            this.HistoryUpdateResultHU.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.HistoryUpdateResultHU.DataPropertyName = "HistoryUpdateResult";
            this.HistoryUpdateResultHU.HeaderText = "HistoryUpdateResult";
            this.HistoryUpdateResultHU.Name = "HistoryUpdateResultHU";
            this.HistoryUpdateResultHU.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.HistoryUpdateResultHU.Width = 110;
            // 
            // HistoryUpdateReqPnl
            // 
            this.HistoryUpdateReqPnl.Controls.Add(this.groupBox3);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateDataTypeTxb);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateDataTypeLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateStatusCmb);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateClearListBtn);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateAddValBtn);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateStatusLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateUseSrcTimestampLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateValueTxb);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateValueLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateUseSrcTimestampChb);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrvMilisecNud);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrvMilisecLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrvTimestampDtp);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrvTimestampLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrcMilisecNud);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrcMilisecLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrcTimestampDtp);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateSrcTimestampLbl);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateNodeIdTxb);
            this.HistoryUpdateReqPnl.Controls.Add(this.HistoryUpdateNodeIdLbl);
            this.HistoryUpdateReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.HistoryUpdateReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryUpdateReqPnl.Location = new System.Drawing.Point(3, 3);
            this.HistoryUpdateReqPnl.Name = "HistoryUpdateReqPnl";
            this.HistoryUpdateReqPnl.Size = new System.Drawing.Size(268, 536);
            this.HistoryUpdateReqPnl.TabIndex = 2;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.HistoryUpdateBtn);
            this.groupBox3.Controls.Add(this.HistoryUpdateResultLbl);
            this.groupBox3.Controls.Add(this.HistoryUpdateUpdTypeLbl);
            this.groupBox3.Controls.Add(this.HistoryUpdateUpdTypeCmb);
            this.groupBox3.Location = new System.Drawing.Point(7, 348);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(252, 115);
            this.groupBox3.TabIndex = 64;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Send Request";
            // 
            // HistoryUpdateBtn
            // 
            this.HistoryUpdateBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryUpdateBtn.Location = new System.Drawing.Point(8, 45);
            this.HistoryUpdateBtn.Name = "HistoryUpdateBtn";
            this.HistoryUpdateBtn.Size = new System.Drawing.Size(110, 24);
            this.HistoryUpdateBtn.TabIndex = 34;
            this.HistoryUpdateBtn.Text = "History Update";
            this.HistoryUpdateBtn.UseVisualStyleBackColor = true;
            this.HistoryUpdateBtn.Click += new System.EventHandler(this.HistoryUpdateBtn_Click);
            // 
            // HistoryUpdateResultLbl
            // 
            this.HistoryUpdateResultLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryUpdateResultLbl.Location = new System.Drawing.Point(8, 77);
            this.HistoryUpdateResultLbl.Name = "HistoryUpdateResultLbl";
            this.HistoryUpdateResultLbl.Size = new System.Drawing.Size(239, 24);
            this.HistoryUpdateResultLbl.TabIndex = 56;
            this.HistoryUpdateResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateUpdTypeLbl
            // 
            this.HistoryUpdateUpdTypeLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryUpdateUpdTypeLbl.Location = new System.Drawing.Point(8, 13);
            this.HistoryUpdateUpdTypeLbl.Name = "HistoryUpdateUpdTypeLbl";
            this.HistoryUpdateUpdTypeLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateUpdTypeLbl.TabIndex = 54;
            this.HistoryUpdateUpdTypeLbl.Text = "Update Type";
            this.HistoryUpdateUpdTypeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateUpdTypeCmb
            // 
            this.HistoryUpdateUpdTypeCmb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryUpdateUpdTypeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.HistoryUpdateUpdTypeCmb.FormattingEnabled = true;
            this.HistoryUpdateUpdTypeCmb.Location = new System.Drawing.Point(130, 13);
            this.HistoryUpdateUpdTypeCmb.Name = "HistoryUpdateUpdTypeCmb";
            this.HistoryUpdateUpdTypeCmb.Size = new System.Drawing.Size(110, 21);
            this.HistoryUpdateUpdTypeCmb.TabIndex = 55;
            // 
            // HistoryUpdateDataTypeTxb
            // 
            this.HistoryUpdateDataTypeTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.HistoryUpdateDataTypeTxb.Enabled = false;
            this.HistoryUpdateDataTypeTxb.Location = new System.Drawing.Point(105, 200);
            this.HistoryUpdateDataTypeTxb.Name = "HistoryUpdateDataTypeTxb";
            this.HistoryUpdateDataTypeTxb.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateDataTypeTxb.TabIndex = 58;
            // 
            // HistoryUpdateDataTypeLbl
            // 
            this.HistoryUpdateDataTypeLbl.Location = new System.Drawing.Point(8, 200);
            this.HistoryUpdateDataTypeLbl.Name = "HistoryUpdateDataTypeLbl";
            this.HistoryUpdateDataTypeLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateDataTypeLbl.TabIndex = 57;
            this.HistoryUpdateDataTypeLbl.Text = "Data Type";
            this.HistoryUpdateDataTypeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateStatusCmb
            // 
            this.HistoryUpdateStatusCmb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.HistoryUpdateStatusCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.HistoryUpdateStatusCmb.DropDownWidth = 210;
            this.HistoryUpdateStatusCmb.FormattingEnabled = true;
            this.HistoryUpdateStatusCmb.Location = new System.Drawing.Point(105, 264);
            this.HistoryUpdateStatusCmb.Name = "HistoryUpdateStatusCmb";
            this.HistoryUpdateStatusCmb.Size = new System.Drawing.Size(154, 21);
            this.HistoryUpdateStatusCmb.Sorted = true;
            this.HistoryUpdateStatusCmb.TabIndex = 53;
            // 
            // HistoryUpdateClearListBtn
            // 
            this.HistoryUpdateClearListBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryUpdateClearListBtn.Location = new System.Drawing.Point(138, 297);
            this.HistoryUpdateClearListBtn.Name = "HistoryUpdateClearListBtn";
            this.HistoryUpdateClearListBtn.Size = new System.Drawing.Size(120, 24);
            this.HistoryUpdateClearListBtn.TabIndex = 40;
            this.HistoryUpdateClearListBtn.Text = "Clear List";
            this.HistoryUpdateClearListBtn.UseVisualStyleBackColor = true;
            this.HistoryUpdateClearListBtn.Click += new System.EventHandler(this.HistoryUpdateClearListBtn_Click);
            // 
            // HistoryUpdateAddValBtn
            // 
            this.HistoryUpdateAddValBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.HistoryUpdateAddValBtn.Location = new System.Drawing.Point(5, 297);
            this.HistoryUpdateAddValBtn.Name = "HistoryUpdateAddValBtn";
            this.HistoryUpdateAddValBtn.Size = new System.Drawing.Size(120, 24);
            this.HistoryUpdateAddValBtn.TabIndex = 39;
            this.HistoryUpdateAddValBtn.Text = "Add History Value";
            this.HistoryUpdateAddValBtn.UseVisualStyleBackColor = true;
            this.HistoryUpdateAddValBtn.Click += new System.EventHandler(this.HistoryUpdateAddValBtn_Click);
            // 
            // HistoryUpdateStatusLbl
            // 
            this.HistoryUpdateStatusLbl.Location = new System.Drawing.Point(8, 264);
            this.HistoryUpdateStatusLbl.Name = "HistoryUpdateStatusLbl";
            this.HistoryUpdateStatusLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateStatusLbl.TabIndex = 52;
            this.HistoryUpdateStatusLbl.Text = "Status";
            this.HistoryUpdateStatusLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateUseSrcTimestampLbl
            // 
            this.HistoryUpdateUseSrcTimestampLbl.Location = new System.Drawing.Point(8, 168);
            this.HistoryUpdateUseSrcTimestampLbl.Name = "HistoryUpdateUseSrcTimestampLbl";
            this.HistoryUpdateUseSrcTimestampLbl.Size = new System.Drawing.Size(95, 24);
            this.HistoryUpdateUseSrcTimestampLbl.TabIndex = 51;
            this.HistoryUpdateUseSrcTimestampLbl.Text = "Use Source Time";
            this.HistoryUpdateUseSrcTimestampLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateValueTxb
            // 
            this.HistoryUpdateValueTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.HistoryUpdateValueTxb.Location = new System.Drawing.Point(105, 232);
            this.HistoryUpdateValueTxb.Name = "HistoryUpdateValueTxb";
            this.HistoryUpdateValueTxb.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateValueTxb.TabIndex = 50;
            // 
            // HistoryUpdateValueLbl
            // 
            this.HistoryUpdateValueLbl.Location = new System.Drawing.Point(8, 232);
            this.HistoryUpdateValueLbl.Name = "HistoryUpdateValueLbl";
            this.HistoryUpdateValueLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateValueLbl.TabIndex = 49;
            this.HistoryUpdateValueLbl.Text = "Value";
            this.HistoryUpdateValueLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateUseSrcTimestampChb
            // 
            this.HistoryUpdateUseSrcTimestampChb.AutoSize = true;
            this.HistoryUpdateUseSrcTimestampChb.Location = new System.Drawing.Point(105, 172);
            this.HistoryUpdateUseSrcTimestampChb.Name = "HistoryUpdateUseSrcTimestampChb";
            this.HistoryUpdateUseSrcTimestampChb.Size = new System.Drawing.Size(15, 14);
            this.HistoryUpdateUseSrcTimestampChb.TabIndex = 48;
            this.HistoryUpdateUseSrcTimestampChb.UseVisualStyleBackColor = true;
            this.HistoryUpdateUseSrcTimestampChb.CheckedChanged += new System.EventHandler(this.HistoryUpdateUseSrcTimestampChb_CheckedChanged);
            // 
            // HistoryUpdateSrvMilisecNud
            // 
            this.HistoryUpdateSrvMilisecNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.HistoryUpdateSrvMilisecNud.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HistoryUpdateSrvMilisecNud.Location = new System.Drawing.Point(105, 138);
            this.HistoryUpdateSrvMilisecNud.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.HistoryUpdateSrvMilisecNud.Name = "HistoryUpdateSrvMilisecNud";
            this.HistoryUpdateSrvMilisecNud.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateSrvMilisecNud.TabIndex = 46;
            // 
            // HistoryUpdateSrvMilisecLbl
            // 
            this.HistoryUpdateSrvMilisecLbl.Location = new System.Drawing.Point(8, 136);
            this.HistoryUpdateSrvMilisecLbl.Name = "HistoryUpdateSrvMilisecLbl";
            this.HistoryUpdateSrvMilisecLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateSrvMilisecLbl.TabIndex = 45;
            this.HistoryUpdateSrvMilisecLbl.Text = "Miliseconds";
            this.HistoryUpdateSrvMilisecLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateSrvTimestampDtp
            // 
            this.HistoryUpdateSrvTimestampDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.HistoryUpdateSrvTimestampDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryUpdateSrvTimestampDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.HistoryUpdateSrvTimestampDtp.Location = new System.Drawing.Point(105, 104);
            this.HistoryUpdateSrvTimestampDtp.Name = "HistoryUpdateSrvTimestampDtp";
            this.HistoryUpdateSrvTimestampDtp.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateSrvTimestampDtp.TabIndex = 44;
            // 
            // HistoryUpdateSrvTimestampLbl
            // 
            this.HistoryUpdateSrvTimestampLbl.Location = new System.Drawing.Point(8, 104);
            this.HistoryUpdateSrvTimestampLbl.Name = "HistoryUpdateSrvTimestampLbl";
            this.HistoryUpdateSrvTimestampLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateSrvTimestampLbl.TabIndex = 43;
            this.HistoryUpdateSrvTimestampLbl.Text = "Server Timestamp";
            this.HistoryUpdateSrvTimestampLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateSrcMilisecNud
            // 
            this.HistoryUpdateSrcMilisecNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.HistoryUpdateSrcMilisecNud.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.HistoryUpdateSrcMilisecNud.Location = new System.Drawing.Point(105, 72);
            this.HistoryUpdateSrcMilisecNud.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.HistoryUpdateSrcMilisecNud.Name = "HistoryUpdateSrcMilisecNud";
            this.HistoryUpdateSrcMilisecNud.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateSrcMilisecNud.TabIndex = 42;
            // 
            // HistoryUpdateSrcMilisecLbl
            // 
            this.HistoryUpdateSrcMilisecLbl.Location = new System.Drawing.Point(8, 72);
            this.HistoryUpdateSrcMilisecLbl.Name = "HistoryUpdateSrcMilisecLbl";
            this.HistoryUpdateSrcMilisecLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateSrcMilisecLbl.TabIndex = 41;
            this.HistoryUpdateSrcMilisecLbl.Text = "Miliseconds";
            this.HistoryUpdateSrcMilisecLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateSrcTimestampDtp
            // 
            this.HistoryUpdateSrcTimestampDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.HistoryUpdateSrcTimestampDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.HistoryUpdateSrcTimestampDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.HistoryUpdateSrcTimestampDtp.Location = new System.Drawing.Point(105, 40);
            this.HistoryUpdateSrcTimestampDtp.Name = "HistoryUpdateSrcTimestampDtp";
            this.HistoryUpdateSrcTimestampDtp.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateSrcTimestampDtp.TabIndex = 38;
            // 
            // HistoryUpdateSrcTimestampLbl
            // 
            this.HistoryUpdateSrcTimestampLbl.Location = new System.Drawing.Point(8, 40);
            this.HistoryUpdateSrcTimestampLbl.Name = "HistoryUpdateSrcTimestampLbl";
            this.HistoryUpdateSrcTimestampLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateSrcTimestampLbl.TabIndex = 20;
            this.HistoryUpdateSrcTimestampLbl.Text = "Source Timestamp";
            this.HistoryUpdateSrcTimestampLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistoryUpdateNodeIdTxb
            // 
            this.HistoryUpdateNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.HistoryUpdateNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.HistoryUpdateNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.HistoryUpdateNodeIdTxb.Name = "HistoryUpdateNodeIdTxb";
            this.HistoryUpdateNodeIdTxb.ReadOnly = true;
            this.HistoryUpdateNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.HistoryUpdateNodeIdTxb.TabIndex = 17;
            // 
            // HistoryUpdateNodeIdLbl
            // 
            this.HistoryUpdateNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.HistoryUpdateNodeIdLbl.Name = "HistoryUpdateNodeIdLbl";
            this.HistoryUpdateNodeIdLbl.Size = new System.Drawing.Size(100, 24);
            this.HistoryUpdateNodeIdLbl.TabIndex = 16;
            this.HistoryUpdateNodeIdLbl.Text = "NodeId";
            this.HistoryUpdateNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteRawTab
            // 
            this.DeleteRawTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.DeleteRawTab.Controls.Add(this.DeleteRawResPnl);
            this.DeleteRawTab.Controls.Add(this.DeleteRawReqPnl);
            this.DeleteRawTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteRawTab.Location = new System.Drawing.Point(4, 24);
            this.DeleteRawTab.Name = "DeleteRawTab";
            this.DeleteRawTab.Padding = new System.Windows.Forms.Padding(3);
            this.DeleteRawTab.Size = new System.Drawing.Size(1028, 542);
            this.DeleteRawTab.TabIndex = 9;
            this.DeleteRawTab.Text = "Delete RawModified";
            this.DeleteRawTab.UseVisualStyleBackColor = true;
            // 
            // DeleteRawResPnl
            // 
            this.DeleteRawResPnl.Controls.Add(this.DeleteRawDgv);
            this.DeleteRawResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeleteRawResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteRawResPnl.Location = new System.Drawing.Point(271, 3);
            this.DeleteRawResPnl.Name = "DeleteRawResPnl";
            this.DeleteRawResPnl.Size = new System.Drawing.Size(754, 536);
            this.DeleteRawResPnl.TabIndex = 3;
            // 
            // DeleteRawDgv
            // 
            this.DeleteRawDgv.AllowUserToAddRows = false;
            this.DeleteRawDgv.AllowUserToDeleteRows = false;
            this.DeleteRawDgv.AllowUserToResizeRows = false;
            this.DeleteRawDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.DeleteRawDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DeleteRawDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeleteRawDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.DeleteRawDgv.Location = new System.Drawing.Point(0, 0);
            this.DeleteRawDgv.Name = "DeleteRawDgv";
            this.DeleteRawDgv.Size = new System.Drawing.Size(754, 536);
            this.DeleteRawDgv.TabIndex = 1;
            // 
            // DeleteRawReqPnl
            // 
            this.DeleteRawReqPnl.Controls.Add(this.groupBox4);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawIsDeleteModifiedChb);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawDelModifiedLbl);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawEndLbl);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawEndDtp);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawRawStartLbl);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawStartDtp);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawNodeIdTxb);
            this.DeleteRawReqPnl.Controls.Add(this.DeleteRawNodeIdLbl);
            this.DeleteRawReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.DeleteRawReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteRawReqPnl.Location = new System.Drawing.Point(3, 3);
            this.DeleteRawReqPnl.Name = "DeleteRawReqPnl";
            this.DeleteRawReqPnl.Size = new System.Drawing.Size(268, 536);
            this.DeleteRawReqPnl.TabIndex = 2;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.DeleteRawBtn);
            this.groupBox4.Controls.Add(this.DeleteRawResultLbl);
            this.groupBox4.Location = new System.Drawing.Point(7, 136);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(252, 88);
            this.groupBox4.TabIndex = 65;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Send Request";
            // 
            // DeleteRawBtn
            // 
            this.DeleteRawBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteRawBtn.Location = new System.Drawing.Point(8, 20);
            this.DeleteRawBtn.Name = "DeleteRawBtn";
            this.DeleteRawBtn.Size = new System.Drawing.Size(120, 24);
            this.DeleteRawBtn.TabIndex = 34;
            this.DeleteRawBtn.Text = "Delete RawModified";
            this.DeleteRawBtn.UseVisualStyleBackColor = true;
            this.DeleteRawBtn.Click += new System.EventHandler(this.DeleteRawBtn_Click);
            // 
            // DeleteRawResultLbl
            // 
            this.DeleteRawResultLbl.Location = new System.Drawing.Point(8, 52);
            this.DeleteRawResultLbl.Name = "DeleteRawResultLbl";
            this.DeleteRawResultLbl.Size = new System.Drawing.Size(238, 24);
            this.DeleteRawResultLbl.TabIndex = 37;
            this.DeleteRawResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteRawIsDeleteModifiedChb
            // 
            this.DeleteRawIsDeleteModifiedChb.AutoSize = true;
            this.DeleteRawIsDeleteModifiedChb.Location = new System.Drawing.Point(105, 108);
            this.DeleteRawIsDeleteModifiedChb.Name = "DeleteRawIsDeleteModifiedChb";
            this.DeleteRawIsDeleteModifiedChb.Size = new System.Drawing.Size(15, 14);
            this.DeleteRawIsDeleteModifiedChb.TabIndex = 33;
            this.DeleteRawIsDeleteModifiedChb.UseVisualStyleBackColor = true;
            // 
            // DeleteRawDelModifiedLbl
            // 
            this.DeleteRawDelModifiedLbl.Location = new System.Drawing.Point(8, 104);
            this.DeleteRawDelModifiedLbl.Name = "DeleteRawDelModifiedLbl";
            this.DeleteRawDelModifiedLbl.Size = new System.Drawing.Size(100, 24);
            this.DeleteRawDelModifiedLbl.TabIndex = 32;
            this.DeleteRawDelModifiedLbl.Text = "Is DeleteModified";
            this.DeleteRawDelModifiedLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteRawEndLbl
            // 
            this.DeleteRawEndLbl.Location = new System.Drawing.Point(8, 72);
            this.DeleteRawEndLbl.Name = "DeleteRawEndLbl";
            this.DeleteRawEndLbl.Size = new System.Drawing.Size(95, 24);
            this.DeleteRawEndLbl.TabIndex = 28;
            this.DeleteRawEndLbl.Text = "End Time";
            this.DeleteRawEndLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteRawEndDtp
            // 
            this.DeleteRawEndDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.DeleteRawEndDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteRawEndDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DeleteRawEndDtp.Location = new System.Drawing.Point(105, 72);
            this.DeleteRawEndDtp.Name = "DeleteRawEndDtp";
            this.DeleteRawEndDtp.Size = new System.Drawing.Size(154, 20);
            this.DeleteRawEndDtp.TabIndex = 27;
            // 
            // DeleteRawRawStartLbl
            // 
            this.DeleteRawRawStartLbl.Location = new System.Drawing.Point(8, 40);
            this.DeleteRawRawStartLbl.Name = "DeleteRawRawStartLbl";
            this.DeleteRawRawStartLbl.Size = new System.Drawing.Size(95, 24);
            this.DeleteRawRawStartLbl.TabIndex = 20;
            this.DeleteRawRawStartLbl.Text = "Start Time";
            this.DeleteRawRawStartLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteRawStartDtp
            // 
            this.DeleteRawStartDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.DeleteRawStartDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteRawStartDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DeleteRawStartDtp.Location = new System.Drawing.Point(105, 40);
            this.DeleteRawStartDtp.Name = "DeleteRawStartDtp";
            this.DeleteRawStartDtp.Size = new System.Drawing.Size(154, 20);
            this.DeleteRawStartDtp.TabIndex = 19;
            // 
            // DeleteRawNodeIdTxb
            // 
            this.DeleteRawNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteRawNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.DeleteRawNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.DeleteRawNodeIdTxb.Name = "DeleteRawNodeIdTxb";
            this.DeleteRawNodeIdTxb.ReadOnly = true;
            this.DeleteRawNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.DeleteRawNodeIdTxb.TabIndex = 17;
            // 
            // DeleteRawNodeIdLbl
            // 
            this.DeleteRawNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.DeleteRawNodeIdLbl.Name = "DeleteRawNodeIdLbl";
            this.DeleteRawNodeIdLbl.Size = new System.Drawing.Size(95, 24);
            this.DeleteRawNodeIdLbl.TabIndex = 16;
            this.DeleteRawNodeIdLbl.Text = "NodeId";
            this.DeleteRawNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteAtTimeTab
            // 
            this.DeleteAtTimeTab.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.DeleteAtTimeTab.Controls.Add(this.DeleteAtTimeResPnl);
            this.DeleteAtTimeTab.Controls.Add(this.DeleteAtTimeReqPnl);
            this.DeleteAtTimeTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteAtTimeTab.Location = new System.Drawing.Point(4, 24);
            this.DeleteAtTimeTab.Name = "DeleteAtTimeTab";
            this.DeleteAtTimeTab.Padding = new System.Windows.Forms.Padding(3);
            this.DeleteAtTimeTab.Size = new System.Drawing.Size(1028, 542);
            this.DeleteAtTimeTab.TabIndex = 10;
            this.DeleteAtTimeTab.Text = "Delete At Time";
            this.DeleteAtTimeTab.UseVisualStyleBackColor = true;
            // 
            // DeleteAtTimeResPnl
            // 
            this.DeleteAtTimeResPnl.Controls.Add(this.DeleteAtTimeDgv);
            this.DeleteAtTimeResPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeleteAtTimeResPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteAtTimeResPnl.Location = new System.Drawing.Point(271, 3);
            this.DeleteAtTimeResPnl.Name = "DeleteAtTimeResPnl";
            this.DeleteAtTimeResPnl.Size = new System.Drawing.Size(754, 536);
            this.DeleteAtTimeResPnl.TabIndex = 3;
            // 
            // DeleteAtTimeDgv
            // 
            this.DeleteAtTimeDgv.AllowUserToAddRows = false;
            this.DeleteAtTimeDgv.AllowUserToDeleteRows = false;
            this.DeleteAtTimeDgv.AllowUserToResizeRows = false;
            this.DeleteAtTimeDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.DeleteAtTimeDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DeleteAtTimeDgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DeleteAtTimeDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.DeleteAtTimeDgv.Location = new System.Drawing.Point(0, 0);
            this.DeleteAtTimeDgv.Name = "DeleteAtTimeDgv";
            this.DeleteAtTimeDgv.Size = new System.Drawing.Size(754, 536);
            this.DeleteAtTimeDgv.TabIndex = 1;
            // 
            // DeleteAtTimeReqPnl
            // 
            this.DeleteAtTimeReqPnl.Controls.Add(this.groupBox5);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeMilisecNud);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeMsecLbl);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeClearBtn);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeAddReqTimeBtn);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeReqTimeDtp);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeReqDgv);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeReqTimeLbl);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeNodeIdTxb);
            this.DeleteAtTimeReqPnl.Controls.Add(this.DeleteAtTimeNodeIdLbl);
            this.DeleteAtTimeReqPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.DeleteAtTimeReqPnl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteAtTimeReqPnl.Location = new System.Drawing.Point(3, 3);
            this.DeleteAtTimeReqPnl.Name = "DeleteAtTimeReqPnl";
            this.DeleteAtTimeReqPnl.Size = new System.Drawing.Size(268, 536);
            this.DeleteAtTimeReqPnl.TabIndex = 2;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.DeleteAtTimeBtn);
            this.groupBox5.Controls.Add(this.DeleteAtTimeResultLbl);
            this.groupBox5.Location = new System.Drawing.Point(7, 430);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(252, 88);
            this.groupBox5.TabIndex = 66;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Send Request";
            // 
            // DeleteAtTimeBtn
            // 
            this.DeleteAtTimeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteAtTimeBtn.Location = new System.Drawing.Point(8, 20);
            this.DeleteAtTimeBtn.Name = "DeleteAtTimeBtn";
            this.DeleteAtTimeBtn.Size = new System.Drawing.Size(120, 24);
            this.DeleteAtTimeBtn.TabIndex = 34;
            this.DeleteAtTimeBtn.Text = "Delete At Time";
            this.DeleteAtTimeBtn.UseVisualStyleBackColor = true;
            this.DeleteAtTimeBtn.Click += new System.EventHandler(this.DeleteAtTimeBtn_Click);
            // 
            // DeleteAtTimeResultLbl
            // 
            this.DeleteAtTimeResultLbl.Location = new System.Drawing.Point(8, 52);
            this.DeleteAtTimeResultLbl.Name = "DeleteAtTimeResultLbl";
            this.DeleteAtTimeResultLbl.Size = new System.Drawing.Size(234, 24);
            this.DeleteAtTimeResultLbl.TabIndex = 43;
            this.DeleteAtTimeResultLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteAtTimeMilisecNud
            // 
            this.DeleteAtTimeMilisecNud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteAtTimeMilisecNud.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.DeleteAtTimeMilisecNud.Location = new System.Drawing.Point(105, 74);
            this.DeleteAtTimeMilisecNud.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.DeleteAtTimeMilisecNud.Name = "DeleteAtTimeMilisecNud";
            this.DeleteAtTimeMilisecNud.Size = new System.Drawing.Size(154, 20);
            this.DeleteAtTimeMilisecNud.TabIndex = 42;
            // 
            // DeleteAtTimeMsecLbl
            // 
            this.DeleteAtTimeMsecLbl.Location = new System.Drawing.Point(8, 72);
            this.DeleteAtTimeMsecLbl.Name = "DeleteAtTimeMsecLbl";
            this.DeleteAtTimeMsecLbl.Size = new System.Drawing.Size(100, 24);
            this.DeleteAtTimeMsecLbl.TabIndex = 41;
            this.DeleteAtTimeMsecLbl.Text = "Miliseconds";
            this.DeleteAtTimeMsecLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteAtTimeClearBtn
            // 
            this.DeleteAtTimeClearBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteAtTimeClearBtn.Location = new System.Drawing.Point(140, 104);
            this.DeleteAtTimeClearBtn.Name = "DeleteAtTimeClearBtn";
            this.DeleteAtTimeClearBtn.Size = new System.Drawing.Size(120, 24);
            this.DeleteAtTimeClearBtn.TabIndex = 40;
            this.DeleteAtTimeClearBtn.Text = "Clear List";
            this.DeleteAtTimeClearBtn.UseVisualStyleBackColor = true;
            this.DeleteAtTimeClearBtn.Click += new System.EventHandler(this.DeleteAtTimeClearBtn_Click);
            // 
            // DeleteAtTimeAddReqTimeBtn
            // 
            this.DeleteAtTimeAddReqTimeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteAtTimeAddReqTimeBtn.Location = new System.Drawing.Point(8, 104);
            this.DeleteAtTimeAddReqTimeBtn.Name = "DeleteAtTimeAddReqTimeBtn";
            this.DeleteAtTimeAddReqTimeBtn.Size = new System.Drawing.Size(120, 24);
            this.DeleteAtTimeAddReqTimeBtn.TabIndex = 39;
            this.DeleteAtTimeAddReqTimeBtn.Text = "Add Req Time";
            this.DeleteAtTimeAddReqTimeBtn.UseVisualStyleBackColor = true;
            this.DeleteAtTimeAddReqTimeBtn.Click += new System.EventHandler(this.DeleteAtTimeAddReqTimeBtn_Click);
            // 
            // DeleteAtTimeReqTimeDtp
            // 
            this.DeleteAtTimeReqTimeDtp.CustomFormat = "dd.MM.yyyy HH\':\'mm\':\'ss";
            this.DeleteAtTimeReqTimeDtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.DeleteAtTimeReqTimeDtp.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.DeleteAtTimeReqTimeDtp.Location = new System.Drawing.Point(105, 40);
            this.DeleteAtTimeReqTimeDtp.Name = "DeleteAtTimeReqTimeDtp";
            this.DeleteAtTimeReqTimeDtp.Size = new System.Drawing.Size(154, 20);
            this.DeleteAtTimeReqTimeDtp.TabIndex = 38;
            // 
            // DeleteAtTimeReqDgv
            // 
            this.DeleteAtTimeReqDgv.AllowUserToAddRows = false;
            this.DeleteAtTimeReqDgv.AllowUserToDeleteRows = false;
            this.DeleteAtTimeReqDgv.AllowUserToResizeColumns = false;
            this.DeleteAtTimeReqDgv.AllowUserToResizeRows = false;
            this.DeleteAtTimeReqDgv.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.DeleteAtTimeReqDgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DeleteAtTimeReqDgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RequestedTimesDT,
            this.DeleteResult});
            this.DeleteAtTimeReqDgv.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.DeleteAtTimeReqDgv.Location = new System.Drawing.Point(8, 136);
            this.DeleteAtTimeReqDgv.Name = "DeleteAtTimeReqDgv";
            this.DeleteAtTimeReqDgv.RowHeadersVisible = false;
            this.DeleteAtTimeReqDgv.RowHeadersWidth = 5;
            this.DeleteAtTimeReqDgv.Size = new System.Drawing.Size(253, 284);
            this.DeleteAtTimeReqDgv.TabIndex = 37;
            // 
            // RequestedTimesDT
            // 
            this.RequestedTimesDT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.RequestedTimesDT.DataPropertyName = "RequestedTimes";
            this.RequestedTimesDT.HeaderText = "RequestedTimes";
            this.RequestedTimesDT.MinimumWidth = 130;
            this.RequestedTimesDT.Name = "RequestedTimesDT";
            this.RequestedTimesDT.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.RequestedTimesDT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.RequestedTimesDT.Width = 130;
            // 
            // DeleteResult
            // 
            this.DeleteResult.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DeleteResult.DataPropertyName = "DeleteResult";
            this.DeleteResult.HeaderText = "DeleteResult";
            this.DeleteResult.Name = "DeleteResult";
            this.DeleteResult.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DeleteAtTimeReqTimeLbl
            // 
            this.DeleteAtTimeReqTimeLbl.Location = new System.Drawing.Point(8, 40);
            this.DeleteAtTimeReqTimeLbl.Name = "DeleteAtTimeReqTimeLbl";
            this.DeleteAtTimeReqTimeLbl.Size = new System.Drawing.Size(100, 24);
            this.DeleteAtTimeReqTimeLbl.TabIndex = 20;
            this.DeleteAtTimeReqTimeLbl.Text = "Requested Time";
            this.DeleteAtTimeReqTimeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DeleteAtTimeNodeIdTxb
            // 
            this.DeleteAtTimeNodeIdTxb.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteAtTimeNodeIdTxb.BackColor = System.Drawing.SystemColors.Window;
            this.DeleteAtTimeNodeIdTxb.Location = new System.Drawing.Point(105, 8);
            this.DeleteAtTimeNodeIdTxb.Name = "DeleteAtTimeNodeIdTxb";
            this.DeleteAtTimeNodeIdTxb.ReadOnly = true;
            this.DeleteAtTimeNodeIdTxb.Size = new System.Drawing.Size(154, 20);
            this.DeleteAtTimeNodeIdTxb.TabIndex = 17;
            // 
            // DeleteAtTimeNodeIdLbl
            // 
            this.DeleteAtTimeNodeIdLbl.Location = new System.Drawing.Point(8, 8);
            this.DeleteAtTimeNodeIdLbl.Name = "DeleteAtTimeNodeIdLbl";
            this.DeleteAtTimeNodeIdLbl.Size = new System.Drawing.Size(100, 24);
            this.DeleteAtTimeNodeIdLbl.TabIndex = 16;
            this.DeleteAtTimeNodeIdLbl.Text = "NodeId";
            this.DeleteAtTimeNodeIdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MainPnl
            // 
            this.MainPnl.Controls.Add(this.HistoryPnl);
            this.MainPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPnl.Location = new System.Drawing.Point(0, 0);
            this.MainPnl.Name = "MainPnl";
            this.MainPnl.Size = new System.Drawing.Size(1036, 598);
            this.MainPnl.TabIndex = 1;
            // 
            // EditDataHistoryDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_cancel;
            this.ClientSize = new System.Drawing.Size(1036, 598);
            this.Controls.Add(this.MainPnl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditDataHistoryDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "HistoricalAccess Client";
            this.Load += new System.EventHandler(this.EditDataHistoryDlg_Load);
            this.HistoryPnl.ResumeLayout(false);
            this.HistoryTbc.ResumeLayout(false);
            this.ReadRawTab.ResumeLayout(false);
            this.ReadRawResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadRawDgv)).EndInit();
            this.ReadRawReqPnl.ResumeLayout(false);
            this.ReadRawReqPnl.PerformLayout();
            this.ReadRawReqGrb.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadRawMaxValNud)).EndInit();
            this.ReadModifiedTab.ResumeLayout(false);
            this.ReadModifiedResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadModifiedDgv)).EndInit();
            this.ReadModifiedReqPnl.ResumeLayout(false);
            this.ReadModifiedReqPnl.PerformLayout();
            this.ReadModifiedReqGrb.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadModifiedMaxValNud)).EndInit();
            this.ReadAtTimeTab.ResumeLayout(false);
            this.ReadAtTimeResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadAtTimeDgv)).EndInit();
            this.ReadAtTimeReqPnl.ResumeLayout(false);
            this.ReadAtTimeReqPnl.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadAtTimeReqDgv)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReadAtTimeMilisecNud)).EndInit();
            this.ReadProcessedTab.ResumeLayout(false);
            this.ReadProcessedResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadProcessedDgv)).EndInit();
            this.ReadProcessedReqPnl.ResumeLayout(false);
            this.ReadProcessedReqPnl.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ReadProcessedIntervalNud)).EndInit();
            this.HistoryUpdateTab.ResumeLayout(false);
            this.HistoryUpdateResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HistoryUpdateReqDgv)).EndInit();
            this.HistoryUpdateReqPnl.ResumeLayout(false);
            this.HistoryUpdateReqPnl.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HistoryUpdateSrvMilisecNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HistoryUpdateSrcMilisecNud)).EndInit();
            this.DeleteRawTab.ResumeLayout(false);
            this.DeleteRawResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DeleteRawDgv)).EndInit();
            this.DeleteRawReqPnl.ResumeLayout(false);
            this.DeleteRawReqPnl.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.DeleteAtTimeTab.ResumeLayout(false);
            this.DeleteAtTimeResPnl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DeleteAtTimeDgv)).EndInit();
            this.DeleteAtTimeReqPnl.ResumeLayout(false);
            this.DeleteAtTimeReqPnl.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DeleteAtTimeMilisecNud)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeleteAtTimeReqDgv)).EndInit();
            this.MainPnl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
