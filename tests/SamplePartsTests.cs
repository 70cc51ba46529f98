/*
 * Tests the older sample parts against a real OPC UA server, which each test instance starts
 * in-process. They cover the generated refrigerator object, a method with three array arguments,
 * the archive item answering HistoryRead, and the Windows Forms dialog that reads and updates that
 * history. The constructor starts the server on its own port and prepares a Samples folder. Each
 * test attaches its nodes to the folder, then Connect adds the folder to the server and opens one
 * client session, which Dispose closes before stopping the server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Calrito.Opc.Ua.Sdk.Sample.Controls;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Opc.Ua.Server;
using RefrigeratorState = Refrigerator.RefrigeratorState;
using Sample.Archive;
using ArrayValue3MethodState = TestData.ArrayValue3MethodState;
using Xunit;
using Session = Opc.Ua.Client.Session;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>The older sample parts: the generated sample nodes, the archive's history and the history dialog, on the in-process server.</summary>
    public class SamplePartsTests : IDisposable
    {
        /// <summary>
        /// Shared by all instances and advanced with Interlocked.Increment, so each instance
        /// listens on its own port, the first on 48301.
        /// </summary>
        private static int s_port = 48300;
        private readonly StandardServer m_server = new StandardServer();
        private readonly ApplicationConfiguration m_configuration;
        private readonly FolderState m_folder;
        private readonly ushort m_ns;
        private Session m_session;

        public SamplePartsTests()
        {
            string url = "opc.tcp://localhost:" + Interlocked.Increment(ref s_port) + "/SamplePartsTests";
            m_configuration = new ApplicationConfiguration { ApplicationName = "SamplePartsTests", ApplicationUri = "urn:localhost:SamplePartsTests", ApplicationType = ApplicationType.ClientAndServer };
            m_configuration.ServerConfiguration = new ServerConfiguration();
            m_configuration.ServerConfiguration.BaseAddresses.Add(url);
            new ApplicationInstance { ApplicationConfiguration = m_configuration };
            m_server.Start(m_configuration);
            // The test's nodes live in this namespace; GetIndexOrAppend returns the existing index
            // if the server already holds the URI.
            m_ns = m_server.NamespaceUris.GetIndexOrAppend("urn:localhost:SamplePartsTests");
            m_folder = new FolderState(null) { NodeId = new NodeId("Samples", m_ns), BrowseName = new QualifiedName("Samples", m_ns) };
            // An inverse Organizes reference, so the Objects folder organizes Samples and browsing
            // from Objects reaches the test's nodes.
            m_folder.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
        }

        public void Dispose()
        {
            // Null when no test connected, or when a test closed and cleared the session itself.
            if (m_session != null) m_session.Close();
            m_server.Stop();
        }

        /// <summary>Adds the folder with the test's nodes to the server and opens a client session on it.</summary>
        private Session Connect()
        {
            // The folder goes on the server together with the children each test added before
            // calling Connect.
            m_server.AddNode(m_folder);
            // false asks for an endpoint without security.
            EndpointDescription endpoint = CoreClientUtils.SelectEndpoint(m_configuration.ServerConfiguration.BaseAddresses[0], false);
            // .Result blocks on the asynchronous Create; 60000 is the session timeout in
            // milliseconds.
            m_session = Session.Create(m_configuration, new ConfiguredEndpoint(null, endpoint, EndpointConfiguration.Create(m_configuration)), false, "SamplePartsTests", 60000, null, null).Result;
            return m_session;
        }

        private ArchiveItemState AddHistorian1()
        {
            // Callers load history for this node id through the server's GetHistory after
            // connecting.
            ArchiveItemState archive = new ArchiveItemState(m_folder, new NodeId("StaticHistoricalDataItem_Historian1", m_ns), BuiltInType.Double);
            m_folder.AddChild(archive);
            return archive;
        }

        private static readonly DateTime Baseline = new DateTime(2011, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void RefrigeratorChildrenLoadAndOpenCloseDoorChangesTheDoorThroughACall()
        {
            RefrigeratorState refrigerator = new RefrigeratorState(m_folder);
            refrigerator.Create(m_server.SystemContext, new NodeId("Refrigerator", m_ns), new QualifiedName("Refrigerator", m_ns), null, true);
            // The handler keeps the two door flags opposite: open sets DoorOpened and clears
            // DoorClosed.
            refrigerator.OpenCloseDoor.OnCall = (context, method, objectId, open) =>
            {
                refrigerator.DoorOpened.Value = open;
                refrigerator.DoorClosed.Value = !open;
                return ServiceResult.Good;
            };
            m_folder.AddChild(refrigerator);
            Session session = Connect();

            // These checks cover the generated type's structure: the motor temperature is an
            // AnalogItem, the setpoint has an EURange child, and OpenCloseDoor takes one Boolean.
            Assert.Equal(VariableTypeIds.AnalogItemType, refrigerator.MotorTemperature.TypeDefinitionId);
            Assert.Equal("EURange", refrigerator.SetpointOfTheTemperature.FindChild(null, new QualifiedName("EURange")).BrowseName.Name);
            Assert.Equal(DataTypeIds.Boolean, refrigerator.OpenCloseDoor.InputArguments.Value.Single().DataType);
            Assert.NotNull(refrigerator.State);
            session.Call(refrigerator.NodeId, refrigerator.OpenCloseDoor.NodeId, true);
            // The client's call runs the handler on the server, and the new values are read back
            // through the session.
            Assert.Equal(true, session.ReadValue(refrigerator.DoorOpened.NodeId).Value);
            Assert.Equal(false, session.ReadValue(refrigerator.DoorClosed.NodeId).Value);
        }

        [Fact]
        public void ArrayValue3ReturnsItsArguments()
        {
            ArrayValue3MethodState arrayValue3 = new ArrayValue3MethodState(m_folder);
            arrayValue3.Create(m_server.SystemContext, new NodeId("ArrayValue3", m_ns), new QualifiedName("ArrayValue3", m_ns), null, true);
            arrayValue3.OnCall = (ISystemContext context, MethodState method, NodeId objectId, Variant[] variantIn, int[] enumerationIn, ExtensionObject[] structureIn, ref Variant[] variantOut, ref int[] enumerationOut, ref ExtensionObject[] structureOut) =>
            {
                // Each input array is echoed to the matching output, so the outputs can be
                // compared with what was sent.
                variantOut = variantIn;
                enumerationOut = enumerationIn;
                structureOut = structureIn;
                return ServiceResult.Good;
            };
            m_folder.AddChild(arrayValue3);
            Session session = Connect();
            Variant[] variants = { new Variant(1), new Variant("two") };
            int[] enumerations = { 3, 4 };
            ExtensionObject[] structures = { new ExtensionObject(new Argument { Name = "five" }) };

            // Outputs come back in declaration order: variants, enumerations, structures.
            IList<object> outputs = session.Call(m_folder.NodeId, arrayValue3.NodeId, variants, enumerations, structures);

            Assert.Equal(new[] { "VariantIn", "EnumerationIn", "StructureIn" }, arrayValue3.InputArguments.Value.Select(a => a.Name));
            Assert.Equal(variants, (Variant[])outputs[0]);
            Assert.Equal(enumerations, (int[])outputs[1]);
            // The structure survives the round trip as an ExtensionObject whose body decodes to
            // Argument.
            Assert.Equal("five", ((Argument)((ExtensionObject[])outputs[2])[0].Body).Name);
        }

        [Fact]
        public void DataProviderDataSetAnswersARawHistoryRead()
        {
            ArchiveItemState archive = AddHistorian1();
            Session session = Connect();
            archive.LoadHistory(m_server.GetHistory(archive.NodeId));
            HistoryReadResultCollection results;
            DiagnosticInfoCollection diagnosticInfos;

            // The window covers the first minute after Baseline.
            ReadRawModifiedDetails details = new ReadRawModifiedDetails { StartTime = Baseline, EndTime = Baseline.AddSeconds(60) };
            session.HistoryRead(null, new ExtensionObject(details), TimestampsToReturn.Both, false, new HistoryReadValueIdCollection { new HistoryReadValueId { NodeId = archive.NodeId } }, out results, out diagnosticInfos);

            DataValueCollection values = ((HistoryData)results[0].HistoryData.Body).DataValues;
            // Five values come back, the first at Baseline plus ten seconds; the fourth carries
            // Bad status and is still returned by the raw read.
            Assert.Equal(new object[] { 10.0, 20.0, 30.0, 40.0, 50.0 }, values.Select(v => v.Value));
            Assert.Equal(StatusCodes.Bad, values[3].StatusCode.Code);
            Assert.Equal(Baseline.AddSeconds(10), values[0].SourceTimestamp);
        }

        /// <summary>The history dialog on the archive item, shown; its controls are found by their designer names.</summary>
        private EditDataHistoryDlg ShowDialog()
        {
            ArchiveItemState archive = AddHistorian1();
            Session session = Connect();
            archive.LoadHistory(m_server.GetHistory(archive.NodeId));
            EditDataHistoryDlg dialog = new EditDataHistoryDlg(session, archive.NodeId, false);
            dialog.Show();
            // The pickers take local times, so the UTC Baseline is converted; the window spans two
            // minutes.
            Control<DateTimePicker>(dialog, "ReadRawStartDtp").Value = Baseline.ToLocalTime();
            Control<DateTimePicker>(dialog, "ReadRawEndDtp").Value = Baseline.AddSeconds(120).ToLocalTime();
            return dialog;
        }

        private static T Control<T>(Form form, string name) where T : Control
        {
            // Find searches nested containers too, and Single throws unless exactly one control
            // carries the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static DataTable ReadRaw(EditDataHistoryDlg dialog)
        {
            // Tab 0 holds the raw read; the grid's DataSource is the table that the click filled.
            Control<TabControl>(dialog, "HistoryTbc").SelectedIndex = 0;
            Control<Button>(dialog, "ReadRawBtn").PerformClick();
            return (DataTable)Control<DataGridView>(dialog, "ReadRawDgv").DataSource;
        }

        [Fact]
        public void HistoryDialogReadsRawValuesAndShowsAnInsertedOne()
        {
            EditDataHistoryDlg dialog = ShowDialog();
            try
            {
                Control<CheckBox>(dialog, "ReadRawMaxValChb").Checked = true;
                Control<NumericUpDown>(dialog, "ReadRawMaxValNud").Value = 5;
                // With a limit of five the first click returns five rows, and a second click with
                // the same settings returns nine.
                Assert.Equal(5, ReadRaw(dialog).Rows.Count);
                Assert.Equal(9, ReadRaw(dialog).Rows.Count);
                Control<CheckBox>(dialog, "ReadRawMaxValChb").Checked = false;

                // Tab 4 is the history update: one value of 95.5 with Good status at Baseline plus
                // 95 seconds is queued and then sent.
                Control<TabControl>(dialog, "HistoryTbc").SelectedIndex = 4;
                Control<DateTimePicker>(dialog, "HistoryUpdateSrcTimestampDtp").Value = Baseline.AddSeconds(95).ToLocalTime();
                Control<TextBox>(dialog, "HistoryUpdateValueTxb").Text = "95.5";
                Control<ComboBox>(dialog, "HistoryUpdateStatusCmb").SelectedItem = "Good";
                Control<Button>(dialog, "HistoryUpdateAddValBtn").PerformClick();
                Control<Button>(dialog, "HistoryUpdateBtn").PerformClick();
                DataTable table = ReadRaw(dialog);

                // Column 4 of the request grid shows the result for each queued value.
                Assert.Equal("GoodEntryInserted", ((DataTable)Control<DataGridView>(dialog, "HistoryUpdateReqDgv").DataSource).Rows[0][4]);
                Assert.Equal(10, table.Rows.Count);
                // The two-minute raw read now has ten rows, with the inserted value last and its
                // Variant in column 2.
                Assert.Equal(95.5, ((Variant)table.Rows[9][2]).Value);
            }
            finally
            {
                dialog.Close();
            }
        }

        [Fact]
        public void AFailingRequestReachesTheDialogsErrorReport()
        {
            EditDataHistoryDlg dialog = ShowDialog();
            try
            {
                // Closing the session under the dialog makes its next read fail.
                m_session.Close();
                ReadRaw(dialog);

                // The error report is a separate open form carrying the dialog's title.
                Form report = Application.OpenForms.Cast<Form>().Single(f => f != dialog && f.Text == dialog.Text);
                Assert.Contains("BadSessionClosed", Control<TextBox>(report, "MessageTxb").Text);
                report.Close();
            }
            finally
            {
                // The session is already closed, so clearing it keeps Dispose from closing it
                // again.
                m_session = null;
                dialog.Close();
            }
        }
    }
}
