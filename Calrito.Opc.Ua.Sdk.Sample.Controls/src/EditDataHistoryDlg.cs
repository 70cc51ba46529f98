/*
 * Windows Forms dialog for reading and editing the OPC UA history of a single node. The
 * constructor stores the session and node, wraps the session in a HistoricalAccessClient and then
 * calls SetInitialState, which fills every node-id text box and reads the node's DataType
 * attribute from the server. The grid helpers turn each HistoryData result into DataTable rows
 * with local, millisecond-precision timestamp strings, and most of them either start a fresh table
 * or append to the one already bound. The result helpers write per-operation status codes back
 * into the request tables by row index, so those tables must keep the same order as the values or
 * times that were sent. Combo-box helpers fill the aggregate, status and update-type choices from
 * the server and the stack.
 */
using System.Collections.Generic;
#region Using Directives

using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Reflection;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Client.Controls;
using Opc.Ua.Configuration;

using System.Xml.Serialization;
using System.ComponentModel;

#endregion

namespace Calrito.Opc.Ua.Sdk.Sample.Controls
{
    /// <summary>
    /// Displays the historical data of a selected node of the address space.
    /// </summary>
    public partial class EditDataHistoryDlg : Form
    {           
        #region Private Fields
        /// <summary>
        /// Session passed to the constructor; SetInitialState uses its NodeCache for display text,
        /// while ReadDataType and RetrieveSupportedAggregates go through
        /// m_historicalAccessClient.Session.
        /// </summary>
        private Session m_session;
        /// <summary>
        /// Created from the session in the constructor before SetInitialState runs, because
        /// ReadDataType needs its Session to issue the DataType read.
        /// </summary>
        private HistoricalAccessClient m_historicalAccessClient;
        /// <summary>
        /// Node whose display text fills each tab's node-id box and whose DataType attribute
        /// decides the history-update choices.
        /// </summary>
        private NodeId m_selectedNodeId;
        private DateTimeCollection m_readAtTimeReqTimes;
        /// <summary>
        /// BuiltInType returned by ReadDataType; its underlying number is compared with the
        /// Annotation data type identifier to choose the label text and whether Remove is offered
        /// as an update type.
        /// </summary>
        private BuiltInType m_historyUpdateNodeDataType;
        private DataValueCollection m_historyUpdateValues;
        /// <summary>
        /// UpdateHistoryUpdateResults writes operation result i into column 4 of row i, so the rows
        /// must be in the same order as the values that were sent.
        /// </summary>
        private DataTable m_historyUpdateReqHistoryData;
        /// <summary>
        /// Null at construction, so the UpdateHistoryDeleteAtTimeReqData call in SetInitialState
        /// leaves the request grid empty until this collection is assigned.
        /// </summary>
        private DateTimeCollection m_deleteAtTimeReqTimes;
        /// <summary>
        /// Rebuilt on each UpdateHistoryDeleteAtTimeReqData call; column 1 stays empty until
        /// UpdateHistoryDeleteAtTimeResults fills it by row index.
        /// </summary>
        private DataTable m_deleteAtTimeData;
        private bool m_isStructure;
        /// <summary>
        /// Each read kind (raw, modified, processed) has its own pair of a details object and a
        /// HistoryReadValueId, and all of them start as null.
        /// </summary>
        private ReadRawModifiedDetails m_detailsReadRaw = null;
        private HistoryReadValueId m_nodeToContinueReadRaw = null;
        private ReadRawModifiedDetails m_detailsReadModified = null;
        private HistoryReadValueId m_nodeToContinueReadModified = null;
        private ReadProcessedDetails m_detailsReadProcessed = null;
        private HistoryReadValueId m_nodeToContinueReadProcessed = null;
        #endregion

        #region Designer Fields
        private IContainer components;
        private Panel HistoryPnl;
        private TabControl HistoryTbc;
        private TabPage ReadRawTab;
        private Panel ReadRawResPnl;
        private DataGridView ReadRawDgv;
        private DataGridViewTextBoxColumn SourceTimestampCH;
        private DataGridViewTextBoxColumn ServerTimestampCH;
        private DataGridViewTextBoxColumn ValueCH;
        private DataGridViewTextBoxColumn StatusCodeCH;
        private DataGridViewTextBoxColumn HistoryInfoCH;
        private Panel ReadRawReqPnl;
        private Label ReadRawResultLbl;
        private CheckBox ReadRawMaxValChb;
        private Button ReadRawBtn;
        private CheckBox ReadRawReturnBoundsChb;
        private Label ReadRawReturnBoundsLbl;
        private NumericUpDown ReadRawMaxValNud;
        private Label ReadRawMaxValLbl;
        private Label ReadRawEndLbl;
        private DateTimePicker ReadRawEndDtp;
        private Label ReadRawStartLbl;
        private DateTimePicker ReadRawStartDtp;
        private TextBox ReadRawNodeIdTxb;
        private Label ReadRawNodeIdLbl;
        private TabPage ReadModifiedTab;
        private Panel ReadModifiedResPnl;
        private DataGridView ReadModifiedDgv;
        private DataGridViewTextBoxColumn SourceTimestampM;
        private DataGridViewTextBoxColumn ServerTimestampM;
        private DataGridViewTextBoxColumn ValueM;
        private DataGridViewTextBoxColumn StatusCodeM;
        private DataGridViewTextBoxColumn HistoryInfoM;
        private DataGridViewTextBoxColumn UpdateTypeM;
        private DataGridViewTextBoxColumn UpdateTimeM;
        private DataGridViewTextBoxColumn UserNameM;
        private Panel ReadModifiedReqPnl;
        private Label ReadModifiedResultLbl;
        private CheckBox ReadModifiedMaxValChb;
        private Button ReadModifiedBtn;
        private NumericUpDown ReadModifiedMaxValNud;
        private Label ReadModifiedMaxValLbl;
        private Label ReadModifiedEndLbl;
        private DateTimePicker ReadModifiedEndDtp;
        private Label ReadModifiedStartLbl;
        private DateTimePicker ReadModifiedStartDtp;
        private TextBox ReadModifiedNodeIdTxb;
        private Label ReadModifiedNodeIdLbl;
        private TabPage ReadAtTimeTab;
        private Panel ReadAtTimeResPnl;
        private DataGridView ReadAtTimeDgv;
        private DataGridViewTextBoxColumn SourceTimestampT;
        private DataGridViewTextBoxColumn ServerTimestampT;
        private DataGridViewTextBoxColumn ValueT;
        private DataGridViewTextBoxColumn StatusCodeT;
        private DataGridViewTextBoxColumn HistoryInfoT;
        private Panel ReadAtTimeReqPnl;
        private Label ReadAtTimeResultLbl;
        private NumericUpDown ReadAtTimeMilisecNud;
        private Label ReadAtTimeMilisecLbl;
        private Button ReadAtTimeClearBtn;
        private Button ReadAtTimeAddReqTimeBtn;
        private DateTimePicker ReadAtTimeReqTimeDtp;
        private DataGridView ReadAtTimeReqDgv;
        private DataGridViewTextBoxColumn RequestedTimesT;
        private Button ReadAtTimeBtn;
        private CheckBox ReadAtTimeUseSimpleBoundsChb;
        private Label ReadAtTimeBounsLbl;
        private Label ReadAtTimeReqTimeLbl;
        private TextBox ReadAtTimeNodeIdTxb;
        private Label ReadAtTimeNodeIdLbl;
        private TabPage ReadProcessedTab;
        private Panel ReadProcessedResPnl;
        private DataGridView ReadProcessedDgv;
        private DataGridViewTextBoxColumn SourceTimestampP;
        private DataGridViewTextBoxColumn ServerTimestampP;
        private DataGridViewTextBoxColumn ValueP;
        private DataGridViewTextBoxColumn StatusCodeP;
        private DataGridViewTextBoxColumn HistoryInfoP;
        private Panel ReadProcessedReqPnl;
        private Label ReadProcessedResultLbl;
        private ComboBox ReadProcessedAggregateCmb;
        private Label ReadProcessedMSLbl;
        private Button ReadProcessedBtn;
        private Label ReadProcessedAggregateLbl;
        private NumericUpDown ReadProcessedIntervalNud;
        private Label ReadProcessedIntervalLbl;
        private Label ReadProcessedEndLbl;
        private DateTimePicker ReadProcessedEndDtp;
        private Label ReadProcessedStartLbl;
        private DateTimePicker ReadProcessedStartDtp;
        private TextBox ReadProcessedNodeIdTxb;
        private Label ReadProcessedNodeIdLbl;
        private TabPage HistoryUpdateTab;
        private Panel HistoryUpdateResPnl;
        private DataGridView HistoryUpdateReqDgv;
        private Panel HistoryUpdateReqPnl;
        private TextBox HistoryUpdateDataTypeTxb;
        private Label HistoryUpdateDataTypeLbl;
        private Label HistoryUpdateResultLbl;
        private ComboBox HistoryUpdateUpdTypeCmb;
        private Label HistoryUpdateUpdTypeLbl;
        private ComboBox HistoryUpdateStatusCmb;
        private Label HistoryUpdateStatusLbl;
        private Label HistoryUpdateUseSrcTimestampLbl;
        private TextBox HistoryUpdateValueTxb;
        private Label HistoryUpdateValueLbl;
        private CheckBox HistoryUpdateUseSrcTimestampChb;
        private NumericUpDown HistoryUpdateSrvMilisecNud;
        private Label HistoryUpdateSrvMilisecLbl;
        private DateTimePicker HistoryUpdateSrvTimestampDtp;
        private Label HistoryUpdateSrvTimestampLbl;
        private NumericUpDown HistoryUpdateSrcMilisecNud;
        private Label HistoryUpdateSrcMilisecLbl;
        private Button HistoryUpdateClearListBtn;
        private Button HistoryUpdateAddValBtn;
        private DateTimePicker HistoryUpdateSrcTimestampDtp;
        private Button HistoryUpdateBtn;
        private Label HistoryUpdateSrcTimestampLbl;
        private TextBox HistoryUpdateNodeIdTxb;
        private Label HistoryUpdateNodeIdLbl;
        private TabPage DeleteRawTab;
        private Panel DeleteRawResPnl;
        private DataGridView DeleteRawDgv;
        private Panel DeleteRawReqPnl;
        private Label DeleteRawResultLbl;
        private Button DeleteRawBtn;
        private CheckBox DeleteRawIsDeleteModifiedChb;
        private Label DeleteRawDelModifiedLbl;
        private Label DeleteRawEndLbl;
        private DateTimePicker DeleteRawEndDtp;
        private Label DeleteRawRawStartLbl;
        private DateTimePicker DeleteRawStartDtp;
        private TextBox DeleteRawNodeIdTxb;
        private Label DeleteRawNodeIdLbl;
        private TabPage DeleteAtTimeTab;
        private Panel DeleteAtTimeResPnl;
        private DataGridView DeleteAtTimeDgv;
        private Panel DeleteAtTimeReqPnl;
        private Label DeleteAtTimeResultLbl;
        private NumericUpDown DeleteAtTimeMilisecNud;
        private Label DeleteAtTimeMsecLbl;
        private Button DeleteAtTimeClearBtn;
        private Button DeleteAtTimeAddReqTimeBtn;
        private DateTimePicker DeleteAtTimeReqTimeDtp;
        private DataGridView DeleteAtTimeReqDgv;
        private Button DeleteAtTimeBtn;
        private Label DeleteAtTimeReqTimeLbl;
        private TextBox DeleteAtTimeNodeIdTxb;
        private Label DeleteAtTimeNodeIdLbl;
        private Panel MainPnl;
        private DataGridViewTextBoxColumn SourceTimestampHU;
        private DataGridViewTextBoxColumn ServerTimestampHU;
        private DataGridViewTextBoxColumn ValueHU;
        private DataGridViewTextBoxColumn StatusCodeHU;
        private DataGridViewTextBoxColumn HistoryUpdateResultHU;
        private GroupBox ReadRawReqGrb;
        private GroupBox ReadModifiedReqGrb;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private GroupBox groupBox5;
        private DataGridViewTextBoxColumn RequestedTimesDT;
        private DataGridViewTextBoxColumn DeleteResult;
        private Button ReadAtTimeStopBtn;
        private Button ReadModifiedStopBtn;
        private Button ReadRawStopBtn;
        private Button ReadProcessedStopBtn;
        private Button btn_ok;
        private Button btn_cancel;
        private HelpProvider helpProvider;
        #endregion

        #region Private Methods
        // Constructor used by the Visual Studio designer.
        private EditDataHistoryDlg()
        {
            // InitializeComponent creates every designer field, so it must run before any of the
            // controls is touched.
            InitializeComponent();
            this.Icon = ClientUtils.GetAppIcon();
        }

        /// <summary>
        /// Creates the history edit dialog for a node of the given session.
        /// </summary>
        /// <param name="session">The session used to access the server.</param>
        /// <param name="selectedNodeId">The node whose history is edited.</param>
        /// <param name="isStructure">Whether the node value is a structure.</param>
        public EditDataHistoryDlg(Session session, NodeId selectedNodeId, bool isStructure)
        {
            // Must come first because SetInitialState and the help-provider setup both use
            // controls that InitializeComponent creates.
            InitializeComponent();
            this.Icon = ClientUtils.GetAppIcon();

            // set help provider
            if (!String.IsNullOrEmpty(ApplicationInstance.CurrentApplicationConfiguration.DocumentationFilePath))
            {
                helpProvider.SetShowHelp(this, true);
                helpProvider.SetHelpKeyword(this, "HistoricalAccess");
                // F1 opens the documentation's keyword index at the "HistoricalAccess" keyword
                // rather than at a topic page.
                helpProvider.SetHelpNavigator(this, HelpNavigator.KeywordIndex);
                helpProvider.HelpNamespace = Utils.GetAbsoluteFilePath(ApplicationInstance.CurrentApplicationConfiguration.DocumentationFilePath, true, false, false);
            }

            // All four fields are assigned before SetInitialState, because it reads m_session,
            // m_selectedNodeId and m_historicalAccessClient.
            m_session = session;
            m_selectedNodeId = selectedNodeId;
            // The title also serves as the caption of every error shown through
            // ClientUtils.HandleException in this dialog.
            this.Text = session.SessionName + " - History Edit";
            m_historicalAccessClient = new HistoricalAccessClient(session);
            m_isStructure = isStructure;
            // SetInitialState performs a synchronous server read with no try block, so a failed
            // DataType read propagates out of this constructor to its caller.
            SetInitialState();
        }

        private void SetInitialState()
        {
            // GetDisplayText turns the NodeId into readable text from the session's node cache,
            // and the same text is repeated on every tab.
            this.ReadRawNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);
            this.ReadProcessedNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);
            this.ReadModifiedNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);
            this.ReadAtTimeNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);

            // Issues a synchronous Read of the DataType attribute; the result drives both the
            // data-type label here and the update types that SetHistoryUpdateReqComboBoxes offers.
            m_historyUpdateNodeDataType = ReadDataType(m_selectedNodeId);
            // Both sides are cast to uint, so this compares the enum's underlying number with the
            // numeric identifier of the Annotation data type node, not two NodeIds.
            if ((uint)m_historyUpdateNodeDataType == (uint)DataTypeIds.Annotation.Identifier)
            {
                HistoryUpdateDataTypeTxb.Text = "Annotation";
            }
            else
            {
                // Enum.IsDefined makes sure ToString yields a member name; a number outside
                // BuiltInType would otherwise print as a bare digit string, so the fallback text
                // is shown instead.
                HistoryUpdateDataTypeTxb.Text = Enum.IsDefined(typeof(BuiltInType), m_historyUpdateNodeDataType) ? m_historyUpdateNodeDataType.ToString() : "Not managed DataType!";
            }

            this.HistoryUpdateNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);

            this.DeleteRawNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);
            this.DeleteAtTimeNodeIdTxb.Text = m_session.NodeCache.GetDisplayText(m_selectedNodeId);

            // Builds the delete-at-time request grid, but while m_deleteAtTimeReqTimes is still
            // null this call changes nothing.
            UpdateHistoryDeleteAtTimeReqData();
        }

        /// <summary>
        /// Rebuilds the aggregate choices for processed reads from the server's AggregateFunctions
        /// folder, as found in the session's node cache.
        /// </summary>
        private void RetrieveSupportedAggregates()
        {
            try
            {
                // Cleared first so that repeated calls don't pile up duplicate entries; if the
                // session is missing or disconnected, the combo box stays empty.
                ReadProcessedAggregateCmb.Items.Clear();
                bool isAvailable = false;
                if (m_historicalAccessClient.Session != null)
                {
                    if (m_historicalAccessClient.Session.Connected)
                    {
                        isAvailable = true;
                    }
                }
                if (isAvailable == true)
                {
                    // If the AggregateFunctions node isn't in the node cache, the cast gives null
                    // and the combo box is left empty with no fallback entries.
                    ILocalNode parent = m_historicalAccessClient.Session.NodeCache.Find(ObjectIds.Server_ServerCapabilities_AggregateFunctions) as ILocalNode;
                    if (parent != null)
                    {
                        ILocalNode node;
                        // Walks forward hierarchical references, including their subtypes as
                        // resolved through the session's type tree, from the AggregateFunctions
                        // folder.
                        foreach (IReference reference in parent.References.Find(ReferenceTypeIds.HierarchicalReferences, false, true, m_historicalAccessClient.Session.TypeTree))
                        {
                            node = m_historicalAccessClient.Session.NodeCache.Find(reference.TargetId) as ILocalNode;
                            // Keeps only targets whose type definition is AggregateFunctionType;
                            // targets the cache can't resolve are skipped.
                            if ((node != null) && (node.TypeDefinitionId == ObjectTypeIds.AggregateFunctionType))
                            {
                                AvailableAggregate aggregate = new AvailableAggregate();
                                aggregate.NodeId = node.NodeId;
                                aggregate.DisplayName = m_historicalAccessClient.Session.NodeCache.GetDisplayText(node);
                                ReadProcessedAggregateCmb.Items.Add(aggregate);
                            }
                        }

                        // When the server lists no aggregate functions, five standard aggregates
                        // are offered instead, using the stack's well-known ObjectIds.
                        if (ReadProcessedAggregateCmb.Items.Count == 0)
                        {
                            ReadProcessedAggregateCmb.Items.Add(new AvailableAggregate() { NodeId = ObjectIds.AggregateFunction_Interpolative, DisplayName = "Interpolative" });
                            ReadProcessedAggregateCmb.Items.Add(new AvailableAggregate() { NodeId = ObjectIds.AggregateFunction_Average, DisplayName = "Average" });
                            ReadProcessedAggregateCmb.Items.Add(new AvailableAggregate() { NodeId = ObjectIds.AggregateFunction_TimeAverage, DisplayName = "TimeAverage" });
                            ReadProcessedAggregateCmb.Items.Add(new AvailableAggregate() { NodeId = ObjectIds.AggregateFunction_Total, DisplayName = "Total" });
                            ReadProcessedAggregateCmb.Items.Add(new AvailableAggregate() { NodeId = ObjectIds.AggregateFunction_Count, DisplayName = "Count" });
                        }

                        // After the fallback, the list holds at least five entries whenever the
                        // parent node was found, so the first aggregate becomes the default
                        // selection.
                        if (ReadProcessedAggregateCmb.Items.Count > 0)
                        {
                            ReadProcessedAggregateCmb.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure during the browse is reported in a message captioned with the dialog
                // title; the combo box keeps whatever entries were added before the error.
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        private void SetHistoryUpdateReqComboBoxes()
        {
            try
            {
                // The status choices are every status code browse name the stack knows, in the
                // order GetBrowseNames returns them, and the first one is preselected.
                HistoryUpdateStatusCmb.Items.Clear();
                foreach (string statusName in StatusCodes.GetBrowseNames())
                {
                    HistoryUpdateStatusCmb.Items.Add(statusName);
                }

                if (HistoryUpdateStatusCmb.Items.Count > 0)
                {
                    HistoryUpdateStatusCmb.SelectedIndex = 0;
                }

                HistoryUpdateUpdTypeCmb.Items.Clear();

                // Insert, Replace and Update are always offered, and index 0 below makes Insert
                // the default.
                HistoryUpdateUpdTypeCmb.Items.Add(PerformUpdateType.Insert);
                HistoryUpdateUpdTypeCmb.Items.Add(PerformUpdateType.Replace);
                HistoryUpdateUpdTypeCmb.Items.Add(PerformUpdateType.Update);
                // Remove is added only when the node's data type number matches the Annotation
                // identifier, using the same uint comparison as in SetInitialState.
                if ((uint)m_historyUpdateNodeDataType == (uint)DataTypeIds.Annotation.Identifier)
                {
                    HistoryUpdateUpdTypeCmb.Items.Add(PerformUpdateType.Remove);
                }

                HistoryUpdateUpdTypeCmb.SelectedIndex = 0;
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        /// <summary>
        /// With clearGrid true, a new five-column table replaces the grid contents; with false,
        /// rows are appended to the DataTable already bound to ReadRawDgv.
        /// </summary>
        private void UpdateReadRawDataGrid(HistoryData historyData, bool clearGrid)
        {
            DataTable historyDataTable = null;
            if (clearGrid)
            {
                historyDataTable = new DataTable("Results");
                historyDataTable.Columns.Add("SourceTimestamp", typeof(string));
                historyDataTable.Columns.Add("ServerTimestamp", typeof(string));
                historyDataTable.Columns.Add("Value", typeof(Variant));
                historyDataTable.Columns.Add("StatusCode", typeof(StatusCode));
                historyDataTable.Columns.Add("HistoryInfo", typeof(string));
            }
            else
            {
                // The "as" cast gives null when no DataTable is bound yet, so the first call for
                // this grid needs clearGrid true before NewRow can be used.
                historyDataTable = ReadRawDgv.DataSource as DataTable;
            }

            DataRow newrow;
            foreach (DataValue value in historyData.DataValues)
            {
                newrow = historyDataTable.NewRow();
                // Timestamps are converted to local time and formatted with quoted '-' and ':' so
                // those separators don't follow the current culture, giving year-month-day
                // hour:minute:second.milliseconds.
                newrow[0] = value.SourceTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                newrow[1] = value.ServerTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                newrow[2] = value.WrappedValue;
                // A new StatusCode is built from Code alone, and the aggregate bits are shown
                // separately in the HistoryInfo column as text.
                newrow[3] = new StatusCode(value.StatusCode.Code);
                newrow[4] = value.StatusCode.AggregateBits.ToString();
                historyDataTable.Rows.Add(newrow);
            }

            // Assigning the table again rebinds the grid, so appended rows become visible.
            ReadRawDgv.DataSource = historyDataTable;
        }

        /// <summary>
        /// Does nothing if the result isn't HistoryModifiedData; otherwise it builds or appends an
        /// eight-column table that adds update type, modification time and user name to the usual
        /// five columns.
        /// </summary>
        private void UpdateReadModifiedDataGrid(HistoryData historyData, bool clearGrid)
        {
            DataTable historyDataTable = null;

            HistoryModifiedData modifiedData = historyData as HistoryModifiedData;

            if (modifiedData != null)
            {
                if (clearGrid)
                {
                    historyDataTable = new DataTable("Results");
                    historyDataTable.Columns.Add("SourceTimestamp", typeof(string));
                    historyDataTable.Columns.Add("ServerTimestamp", typeof(string));
                    historyDataTable.Columns.Add("Value", typeof(Variant));
                    historyDataTable.Columns.Add("StatusCode", typeof(StatusCode));
                    historyDataTable.Columns.Add("HistoryInfo", typeof(string));
                    historyDataTable.Columns.Add("UpdateType", typeof(HistoryUpdateType));
                    historyDataTable.Columns.Add("UpdateTime", typeof(string));
                    historyDataTable.Columns.Add("UserName", typeof(string));
                }
                else
                {
                    // As with the raw grid, appending needs a DataTable already bound, so the
                    // first call must pass clearGrid true.
                    historyDataTable = ReadModifiedDgv.DataSource as DataTable;
                }

                // Row i pairs DataValues[i] with ModificationInfos[i], so the result must hold at
                // least as many modification infos as values.
                for (int i = 0; i < modifiedData.DataValues.Count; i++)
                {
                    DataRow newrow = historyDataTable.NewRow();
                    newrow[0] = modifiedData.DataValues[i].SourceTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                    newrow[1] = modifiedData.DataValues[i].ServerTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                    newrow[2] = modifiedData.DataValues[i].WrappedValue;
                    newrow[3] = new StatusCode(modifiedData.DataValues[i].StatusCode.Code);
                    newrow[4] = modifiedData.DataValues[i].StatusCode.AggregateBits.ToString();
                    newrow[5] = modifiedData.ModificationInfos[i].UpdateType;
                    // Only the time of day is shown for the modification, and the unquoted ':' in
                    // this format is replaced by the culture's time separator, unlike the value
                    // timestamps.
                    newrow[6] = modifiedData.ModificationInfos[i].ModificationTime.ToLocalTime().ToString("HH:mm:ss");
                    newrow[7] = modifiedData.ModificationInfos[i].UserName;
                    historyDataTable.Rows.Add(newrow);
                }

                ReadModifiedDgv.DataSource = historyDataTable;
            }
        }

        /// <summary>
        /// Always replaces the grid contents: the grid is unbound first and then bound to a freshly
        /// built five-column table.
        /// </summary>
        private void UpdateReadAtTimeDataGrid(HistoryData historyData)
        {
            ReadAtTimeDgv.DataSource = null;

            DataTable historyDataTable = new DataTable("Results");
            historyDataTable.Columns.Add("SourceTimestamp", typeof(string));
            historyDataTable.Columns.Add("ServerTimestamp", typeof(string));
            historyDataTable.Columns.Add("Value", typeof(Variant));
            historyDataTable.Columns.Add("StatusCode", typeof(StatusCode));
            historyDataTable.Columns.Add("HistoryInfo", typeof(string));

            DataRow newrow;
            foreach (DataValue value in historyData.DataValues)
            {
                newrow = historyDataTable.NewRow();
                newrow[0] = value.SourceTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                newrow[1] = value.ServerTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                newrow[2] = value.WrappedValue;
                newrow[3] = new StatusCode(value.StatusCode.Code);
                newrow[4] = value.StatusCode.AggregateBits.ToString();
                historyDataTable.Rows.Add(newrow);
            }

            ReadAtTimeDgv.DataSource = historyDataTable;
        }

        private void UpdateReadProcessedDataGrid(HistoryData historyData, bool clearGrid)
        {
            // The current table is kept before the grid is unbound, so the append branch can add
            // rows to it.
            DataTable previousDataTable = ReadProcessedDgv.DataSource as DataTable;
            ReadProcessedDgv.DataSource = null;
            DataTable historyDataTable = null;
            if (clearGrid)
            {
                historyDataTable = new DataTable("Results");
                historyDataTable.Columns.Add("SourceTimestamp", typeof(string));
                historyDataTable.Columns.Add("ServerTimestamp", typeof(string));
                historyDataTable.Columns.Add("Value", typeof(Variant));
                historyDataTable.Columns.Add("StatusCode", typeof(StatusCode));
                historyDataTable.Columns.Add("HistoryInfo", typeof(string));
            }
            else
            {
                // Appending requires that a DataTable was bound before this call; the first call
                // must pass clearGrid true.
                historyDataTable = previousDataTable;
            }

            DataRow newrow;
            foreach (DataValue value in historyData.DataValues)
            {
                newrow = historyDataTable.NewRow();
                newrow[0] = value.SourceTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                newrow[1] = value.ServerTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                newrow[2] = value.WrappedValue;
                newrow[3] = new StatusCode(value.StatusCode.Code);
                newrow[4] = value.StatusCode.AggregateBits.ToString();
                historyDataTable.Rows.Add(newrow);
            }

            // Rebinding after the unbind at the top makes the grid pick up both new and appended
            // rows.
            ReadProcessedDgv.DataSource = historyDataTable;
        }

        /// <summary>
        /// Reports only the first HistoryUpdateResult, which is the single node being updated: its
        /// status goes to the label and each operation result goes to column 4 of the matching
        /// request row.
        /// </summary>
        private void UpdateHistoryUpdateResults(HistoryUpdateResultCollection historyResultData)
        {
            try
            {
                HistoryUpdateResult[] result = historyResultData.ToArray();
                // An empty result collection makes result[0] throw; the catch below then reports
                // it instead of updating the grid.
                HistoryUpdateResultLbl.Text = String.Format("Result = {0}", result[0].StatusCode);

                // Row i is assumed to hold the value sent as operation i; more operation results
                // than rows throws and is reported by the catch.
                for (int i = 0; i < result[0].OperationResults.Count; i++)
                {
                    m_historyUpdateReqHistoryData.Rows[i][4] = result[0].OperationResults[i].ToString();
                }
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        /// <summary>
        /// Same pattern as UpdateHistoryUpdateResults, but each operation result goes into the
        /// DeleteResult column (index 1) of the request-times table.
        /// </summary>
        private void UpdateHistoryDeleteAtTimeResults(HistoryUpdateResultCollection historyResultData)
        {
            try
            {
                HistoryUpdateResult[] result = historyResultData.ToArray();
                DeleteAtTimeResultLbl.Text = String.Format("Result = {0}", result[0].StatusCode);

                for (int i = 0; i < result[0].OperationResults.Count; i++)
                {
                    // Row i of m_deleteAtTimeData must correspond to the i-th requested time,
                    // which holds because UpdateHistoryDeleteAtTimeReqData adds the rows in
                    // collection order.
                    m_deleteAtTimeData.Rows[i][1] = result[0].OperationResults[i].ToString();
                }
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        /// <summary>
        /// Rebuilds the request-times grid from m_deleteAtTimeReqTimes, leaving DeleteResult empty;
        /// when the collection is null, the grid and table stay as they were.
        /// </summary>
        private void UpdateHistoryDeleteAtTimeReqData()
        {
            try
            {
                if (m_deleteAtTimeReqTimes != null)
                {
                    m_deleteAtTimeData = new DataTable("ReqTimes");
                    m_deleteAtTimeData.Columns.Add("RequestedTimes", typeof(string));
                    m_deleteAtTimeData.Columns.Add("DeleteResult", typeof(string));

                    DateTime[] requestedTimes = m_deleteAtTimeReqTimes.ToArray();
                    foreach (DateTime reqDate in requestedTimes)
                    {
                        DataRow newrow = m_deleteAtTimeData.NewRow();
                        // Each requested time is shown in local time with the same fixed format as
                        // the history grids.
                        newrow[0] = reqDate.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff");
                        m_deleteAtTimeData.Rows.Add(newrow);
                    }

                    DeleteAtTimeReqDgv.DataSource = m_deleteAtTimeData;
                }
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        /// <summary>
        /// Reads the node's DataType attribute in one synchronous service call and maps the
        /// returned data type NodeId to a BuiltInType.
        /// </summary>
        private BuiltInType ReadDataType(NodeId nodeId)
        {
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection();
            ReadValueId valueId = new ReadValueId();
            valueId.NodeId = nodeId;
            valueId.AttributeId = Attributes.DataType;
            nodesToRead.Add(valueId);

            DataValueCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;
            // maxAge 0 asks the server for a current value rather than a cached one, and no
            // timestamps are needed because only the attribute value is used.
            m_historicalAccessClient.Session.Read(null, 0, TimestampsToReturn.Neither, nodesToRead, out results, out diagnosticInfos);
            // These checks throw if the result or diagnostic lists don't line up with the one
            // requested item, so results[0] is present below.
            ClientBase.ValidateResponse(results, nodesToRead);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);

            // The "as" cast gives null when the attribute value isn't a NodeId, for example when
            // the read returned a bad status with no value.
            return DataTypes.GetBuiltInType(results[0].WrappedValue.Value as NodeId);
        }
        #endregion
    }
}
