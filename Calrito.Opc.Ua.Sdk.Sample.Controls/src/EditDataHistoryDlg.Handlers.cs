/*
 * Event handlers for the history dialog's read, update and delete tabs; each builds a history
 * request from its tab's controls and sends it through m_historicalAccessClient. The raw, modified
 * and processed reads share ReadHistory. It keeps each tab's pending details and continuation node
 * in a pair of fields passed by ref, so repeated clicks page through the results until the server
 * returns no continuation point, and StopRead releases a pending point. The at-time time lists and
 * the update value list grow in fields until their Clear button sets them to null; the send
 * handlers use an empty collection when a list is null. Every picker time goes through GetTime,
 * which joins the picker's local time to a milliseconds box and converts the result to UTC.
 */
#region Using Directives

using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using Opc.Ua;
using Opc.Ua.Client.Controls;

#endregion

namespace Calrito.Opc.Ua.Sdk.Sample.Controls
{
    /// <summary>
    /// The event handlers of the history dialog: each tab's request is built from its controls, sent
    /// through the historical access client, and its result shown by the dialog's update helpers.
    /// </summary>
    public partial class EditDataHistoryDlg
    {
        #region Event Handlers
        private void EditDataHistoryDlg_Load(object sender, EventArgs e)
        {
            // Runs once when the dialog loads, before any tab handler reads the lists these calls
            // fill.
            RetrieveSupportedAggregates();
            SetHistoryUpdateReqComboBoxes();
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ReadRawMaxValChb_CheckedChanged(object sender, EventArgs e)
        {
            // The limit box can be edited only while its check box is checked; when unchecked, the
            // request sends 0 for the limit.
            ReadRawMaxValNud.Enabled = ReadRawMaxValChb.Checked;
        }

        private void ReadModifiedMaxValChb_CheckedChanged(object sender, EventArgs e)
        {
            ReadModifiedMaxValNud.Enabled = ReadModifiedMaxValChb.Checked;
        }

        /// <summary>
        /// The first click reads from the tab's request; while the server holds more values each
        /// further click reads the next page and appends it.
        /// </summary>
        private void ReadRawBtn_Click(object sender, EventArgs e)
        {
            // m_detailsReadRaw and m_nodeToContinueReadRaw carry a pending read between clicks;
            // the delegate is called only when no read is pending.
            ReadHistory(ref m_detailsReadRaw, ref m_nodeToContinueReadRaw, ReadRawStopBtn, ReadRawResultLbl, UpdateReadRawDataGrid, delegate
            {
                ReadRawModifiedDetails details = new ReadRawModifiedDetails();
                details.StartTime = GetTime(ReadRawStartDtp, null);
                details.EndTime = GetTime(ReadRawEndDtp, null);
                // 0 asks the server for no per-node limit on the number of values.
                details.NumValuesPerNode = ReadRawMaxValChb.Checked ? (uint)ReadRawMaxValNud.Value : 0;
                details.ReturnBounds = ReadRawReturnBoundsChb.Checked;
                return details;
            });
        }

        private void ReadRawStopBtn_Click(object sender, EventArgs e)
        {
            // Releases this tab's continuation point and clears its pending state, so the next
            // Read click starts over.
            StopRead(ref m_detailsReadRaw, ref m_nodeToContinueReadRaw, ReadRawStopBtn);
        }

        private void ReadModifiedBtn_Click(object sender, EventArgs e)
        {
            // Pages the same way as the raw read, with IsReadModified set and no return-bounds
            // option.
            ReadHistory(ref m_detailsReadModified, ref m_nodeToContinueReadModified, ReadModifiedStopBtn, ReadModifiedResultLbl, UpdateReadModifiedDataGrid, delegate
            {
                ReadRawModifiedDetails details = new ReadRawModifiedDetails();
                details.IsReadModified = true;
                details.StartTime = GetTime(ReadModifiedStartDtp, null);
                details.EndTime = GetTime(ReadModifiedEndDtp, null);
                details.NumValuesPerNode = ReadModifiedMaxValChb.Checked ? (uint)ReadModifiedMaxValNud.Value : 0;
                return details;
            });
        }

        private void ReadModifiedStopBtn_Click(object sender, EventArgs e)
        {
            StopRead(ref m_detailsReadModified, ref m_nodeToContinueReadModified, ReadModifiedStopBtn);
        }

        private void ReadProcessedBtn_Click(object sender, EventArgs e)
        {
            ReadHistory(ref m_detailsReadProcessed, ref m_nodeToContinueReadProcessed, ReadProcessedStopBtn, ReadProcessedResultLbl, UpdateReadProcessedDataGrid, delegate
            {
                // A missing selection, or an item that is not an AvailableAggregate, adds a null
                // aggregate NodeId to the request.
                AvailableAggregate aggregate = ReadProcessedAggregateCmb.SelectedItem as AvailableAggregate;
                ReadProcessedDetails details = new ReadProcessedDetails();
                details.StartTime = GetTime(ReadProcessedStartDtp, null);
                details.EndTime = GetTime(ReadProcessedEndDtp, null);
                // The processing interval is sent in milliseconds, as the standard defines it.
                details.ProcessingInterval = (double)ReadProcessedIntervalNud.Value;
                details.AggregateType.Add(aggregate != null ? aggregate.NodeId : null);
                return details;
            });
        }

        private void ReadProcessedStopBtn_Click(object sender, EventArgs e)
        {
            StopRead(ref m_detailsReadProcessed, ref m_nodeToContinueReadProcessed, ReadProcessedStopBtn);
        }

        private void ReadAtTimeAddReqTimeBtn_Click(object sender, EventArgs e)
        {
            // The time is stored in UTC; the table is then rebuilt from the whole list on each
            // add, so the rows match the list in the order they were added.
            AddRequestedTime(ref m_readAtTimeReqTimes, ReadAtTimeReqTimeDtp, ReadAtTimeMilisecNud);

            DataTable requestedTimes = new DataTable("ReqTimes");
            requestedTimes.Columns.Add("RequestedTimes", typeof(string));
            foreach (DateTime reqDate in m_readAtTimeReqTimes)
            {
                // Shown in local time, with milliseconds.
                requestedTimes.Rows.Add(reqDate.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff"));
            }

            ReadAtTimeReqDgv.DataSource = requestedTimes;
        }

        private void ReadAtTimeClearBtn_Click(object sender, EventArgs e)
        {
            // Clearing the list makes the next read send an empty set of requested times.
            m_readAtTimeReqTimes = null;
            ReadAtTimeReqDgv.DataSource = null;
            ReadAtTimeResultLbl.Text = String.Empty;
        }

        private void ReadAtTimeBtn_Click(object sender, EventArgs e)
        {
            // Locals, not fields, hold the pending state, so each click builds new details from
            // the current requested times and reads from the start.
            ReadAtTimeDetails pending = null;
            HistoryReadValueId nodeToRead = null;
            // Adapts the two-argument grid callback; the at-time grid update ignores clearGrid.
            ReadHistory(ref pending, ref nodeToRead, ReadAtTimeStopBtn, ReadAtTimeResultLbl, delegate(HistoryData historyData, bool clearGrid) { UpdateReadAtTimeDataGrid(historyData); }, delegate
            {
                ReadAtTimeDetails details = new ReadAtTimeDetails();
                // With no times added, the request carries an empty ReqTimes list.
                details.ReqTimes = m_readAtTimeReqTimes ?? new DateTimeCollection();
                details.UseSimpleBounds = ReadAtTimeUseSimpleBoundsChb.Checked;
                return details;
            });
        }

        /// <summary>
        /// With Use Source Time checked the server timestamp of a new value is its source timestamp.
        /// </summary>
        private void HistoryUpdateUseSrcTimestampChb_CheckedChanged(object sender, EventArgs e)
        {
            // While source time is used, the server time controls are disabled because their
            // values are not read.
            HistoryUpdateSrvTimestampDtp.Enabled = !HistoryUpdateUseSrcTimestampChb.Checked;
            HistoryUpdateSrvMilisecNud.Enabled = !HistoryUpdateUseSrcTimestampChb.Checked;
        }

        /// <summary>
        /// Adds a value of the node's data type, with the chosen status and timestamps, to the
        /// request list. For an Annotation node the text becomes the annotation's message.
        /// </summary>
        private void HistoryUpdateAddValBtn_Click(object sender, EventArgs e)
        {
            try
            {
                object value;
                // An annotation gets the text as its message and the current UTC time, and goes
                // into the Variant as an extension object.
                if (IsAnnotationNode)
                {
                    Annotation annotation = new Annotation();
                    annotation.Message = HistoryUpdateValueTxb.Text;
                    annotation.AnnotationTime = DateTime.UtcNow;
                    value = new ExtensionObject(annotation);
                }
                else
                {
                    // The text is converted to the node's scalar CLR type with the invariant
                    // culture, so "1.5" gives 1.5 for a Double node in any locale. A text that
                    // cannot be converted throws into the catch below, and no row is added.
                    value = Convert.ChangeType(HistoryUpdateValueTxb.Text, TypeInfo.GetSystemType(m_historyUpdateNodeDataType, ValueRanks.Scalar), CultureInfo.InvariantCulture);
                }

                // The status combo holds status names; GetIdentifier turns the selected name into
                // its numeric code.
                DataValue dataValue = new DataValue(new Variant(value), StatusCodes.GetIdentifier((string)HistoryUpdateStatusCmb.SelectedItem));
                dataValue.SourceTimestamp = GetTime(HistoryUpdateSrcTimestampDtp, HistoryUpdateSrcMilisecNud);
                dataValue.ServerTimestamp = HistoryUpdateUseSrcTimestampChb.Checked ? dataValue.SourceTimestamp : GetTime(HistoryUpdateSrvTimestampDtp, HistoryUpdateSrvMilisecNud);

                // The first value creates both the value list and the table that mirrors it. Each
                // value is added to both at once, so row N shows value N.
                if (m_historyUpdateValues == null)
                {
                    m_historyUpdateValues = new DataValueCollection();
                    m_historyUpdateReqHistoryData = new DataTable("ReqHistoryData");
                    m_historyUpdateReqHistoryData.Columns.Add("SourceTimestamp", typeof(string));
                    m_historyUpdateReqHistoryData.Columns.Add("ServerTimestamp", typeof(string));
                    m_historyUpdateReqHistoryData.Columns.Add("Value", typeof(Variant));
                    m_historyUpdateReqHistoryData.Columns.Add("StatusCode", typeof(StatusCode));
                    m_historyUpdateReqHistoryData.Columns.Add("HistoryUpdateResult", typeof(string));
                }

                m_historyUpdateValues.Add(dataValue);
                m_historyUpdateReqHistoryData.Rows.Add(
                    dataValue.SourceTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff"),
                    dataValue.ServerTimestamp.ToLocalTime().ToString("yyyy'-'MM'-'dd HH':'mm':'ss.fff"),
                    dataValue.WrappedValue,
                    dataValue.StatusCode,
                    null);
                HistoryUpdateReqDgv.DataSource = m_historyUpdateReqHistoryData;
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        private void HistoryUpdateClearListBtn_Click(object sender, EventArgs e)
        {
            // Both the list and its table are dropped together, so the next added value starts a
            // new pair.
            m_historyUpdateValues = null;
            m_historyUpdateReqHistoryData = null;
            HistoryUpdateReqDgv.DataSource = null;
            HistoryUpdateResultLbl.Text = String.Empty;
        }

        /// <summary>
        /// Sends the listed values with the chosen update type; each value's result goes to its row.
        /// </summary>
        private void HistoryUpdateBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // An annotation node is sent as UpdateStructureDataDetails and any other node as
                // UpdateDataDetails; both take the same settings below.
                UpdateDataDetails details = IsAnnotationNode ? new UpdateStructureDataDetails() : new UpdateDataDetails();
                details.NodeId = m_selectedNodeId;
                // The cast needs the selected item to be a PerformUpdateType; a null selection
                // throws and ends in the catch.
                details.PerformInsertReplace = (PerformUpdateType)HistoryUpdateUpdTypeCmb.SelectedItem;
                // With no values added, an empty update list is sent.
                details.UpdateValues = m_historyUpdateValues ?? new DataValueCollection();
                UpdateHistoryUpdateResults(m_historicalAccessClient.HistoryUpdate(details));
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        private void DeleteRawBtn_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteRawModifiedDetails details = new DeleteRawModifiedDetails();
                details.NodeId = m_selectedNodeId;
                // When checked, only the modified values in the time range are deleted instead of
                // the raw ones.
                details.IsDeleteModified = DeleteRawIsDeleteModifiedChb.Checked;
                details.StartTime = GetTime(DeleteRawStartDtp, null);
                details.EndTime = GetTime(DeleteRawEndDtp, null);

                // Only the first result's status is shown; an empty result array throws on
                // result[0] and ends in the catch.
                HistoryUpdateResult[] result = m_historicalAccessClient.HistoryUpdate(details).ToArray();
                DeleteRawResultLbl.Text = String.Format("Result = {0}", result[0].StatusCode);
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        private void DeleteAtTimeAddReqTimeBtn_Click(object sender, EventArgs e)
        {
            AddRequestedTime(ref m_deleteAtTimeReqTimes, DeleteAtTimeReqTimeDtp, DeleteAtTimeMilisecNud);
            // Refreshes the request table from the updated time list.
            UpdateHistoryDeleteAtTimeReqData();
        }

        private void DeleteAtTimeClearBtn_Click(object sender, EventArgs e)
        {
            // Also drops the table of earlier results, so stale rows are not shown with new times.
            m_deleteAtTimeReqTimes = null;
            m_deleteAtTimeData = null;
            DeleteAtTimeReqDgv.DataSource = null;
            DeleteAtTimeResultLbl.Text = String.Empty;
        }

        private void DeleteAtTimeBtn_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteAtTimeDetails details = new DeleteAtTimeDetails();
                details.NodeId = m_selectedNodeId;
                // With no times added, the delete request carries an empty list.
                details.ReqTimes = m_deleteAtTimeReqTimes ?? new DateTimeCollection();
                UpdateHistoryDeleteAtTimeResults(m_historicalAccessClient.HistoryUpdate(details));
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Whether the node holds annotations (its data type is Annotation).
        /// </summary>
        private bool IsAnnotationNode
        {
            // Compares numeric identifiers with the Annotation data type's id.
            get { return (uint)m_historyUpdateNodeDataType == (uint)DataTypeIds.Annotation.Identifier; }
        }

        /// <summary>
        /// The picker's time to the second plus the milliseconds of the box (if any), in UTC.
        /// </summary>
        private static DateTime GetTime(DateTimePicker picker, NumericUpDown milliseconds)
        {
            // The picker's sub-second part is dropped and replaced by the box's value. Example: a
            // local picker time of 10:15:30.400 with a box of 250 gives 10:15:30.250 local time,
            // which is then converted to UTC. Without a box the milliseconds are 0.
            DateTime time = picker.Value;
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, milliseconds != null ? (int)milliseconds.Value : 0, DateTimeKind.Local).ToUniversalTime();
        }

        private static void AddRequestedTime(ref DateTimeCollection requestedTimes, DateTimePicker picker, NumericUpDown milliseconds)
        {
            // The list is created on first use, so a Clear that set it to null starts a new list.
            if (requestedTimes == null)
            {
                requestedTimes = new DateTimeCollection();
            }

            requestedTimes.Add(GetTime(picker, milliseconds));
        }

        /// <summary>
        /// Reads a page of the node's history into the tab's grid: the first from new details, the
        /// next ones from the server's continuation point. While the server holds more,
        /// nodeToContinue keeps the point and the Stop button is enabled; after the last page both
        /// details and node are null. A failed request goes to the error report.
        /// </summary>
        private void ReadHistory<T>(ref T details, ref HistoryReadValueId nodeToContinue, Button stopBtn, Label resultLbl, Action<HistoryData, bool> updateGrid, Func<T> newDetails) where T : HistoryReadDetails
        {
            try
            {
                // When no continuation node is pending, this is a new read: details come from the
                // controls and the grid is told to start over.
                bool clearGrid = nodeToContinue == null;
                // A continued read resends the stored details with the stored node, which holds
                // the continuation point the server returned last time.
                T request = clearGrid ? newDetails() : details;
                HistoryReadValueId nodeToRead = nodeToContinue;
                if (clearGrid)
                {
                    nodeToRead = new HistoryReadValueId();
                    nodeToRead.NodeId = m_selectedNodeId;
                }

                // false asks for data; StopRead passes true to release the point instead.
                HistoryReadResult result = m_historicalAccessClient.HistoryRead(request, TimestampsToReturn.Both, false, nodeToRead);
                resultLbl.Text = String.Format("Result = {0}", result.StatusCode);
                // The point is stored on the node, so a continued read sends it back on the next
                // click.
                nodeToRead.ContinuationPoint = result.ContinuationPoint;
                // A null or empty continuation point means this page was the last.
                bool more = result.ContinuationPoint != null && result.ContinuationPoint.Length > 0;
                // On the last page both refs become null, which makes the next click a new read.
                details = more ? request : null;
                nodeToContinue = more ? nodeToRead : null;
                stopBtn.Enabled = nodeToContinue != null;
                // Another body type, or a missing one, leaves the grid unchanged.
                HistoryData historyData = result.HistoryData != null ? result.HistoryData.Body as HistoryData : null;
                if (historyData != null)
                {
                    updateGrid(historyData, clearGrid);
                }
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }
        }

        /// <summary>
        /// Frees the server's continuation point of a pending read, so the next read starts anew.
        /// </summary>
        private void StopRead<T>(ref T details, ref HistoryReadValueId nodeToContinue, Button stopBtn) where T : HistoryReadDetails
        {
            try
            {
                // Only a pending read has a continuation point to release.
                if (nodeToContinue != null)
                {
                    // true releases the server's continuation point instead of returning more
                    // data.
                    m_historicalAccessClient.HistoryRead(details, TimestampsToReturn.Both, true, nodeToContinue);
                }
            }
            catch (Exception exception)
            {
                ClientUtils.HandleException(this.Text, exception);
            }

            // Cleared even when the release fails, so the next click always starts a new read.
            details = null;
            nodeToContinue = null;
            stopBtn.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
