// Example host of the older sample parts: it starts the in-process server with a Refrigerator, an ArrayValue3
// method and an archive item whose history comes from DataProvider, shows ServerView for that server, and opens
// the history dialog (EditDataHistoryDlg) on the archive item through a client session.
using System;
using System.Windows.Forms;
using Calrito.Opc.Ua.Sdk.Sample.Controls;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using Opc.Ua.Sample;
using StandardServer = Opc.Ua.Server.StandardServer;
using RefrigeratorState = Refrigerator.RefrigeratorState;
using Sample.Archive;
using ArrayValue3MethodState = TestData.ArrayValue3MethodState;

internal static class Program
{
    /// <summary>
    /// The one address both sides use: the server takes it as its base address, and the client
    /// session finds its endpoint through it.
    /// </summary>
    private const string Url = "opc.tcp://localhost:48010/SampleHost";

    [STAThread]
    private static void Main()
    {
        // ClientAndServer, since this one configuration both starts the server and creates the
        // client session to it.
        ApplicationConfiguration configuration = new ApplicationConfiguration { ApplicationName = "SampleHost", ApplicationUri = "urn:localhost:SampleHost", ApplicationType = ApplicationType.ClientAndServer };
        configuration.ServerConfiguration = new ServerConfiguration();
        configuration.ServerConfiguration.BaseAddresses.Add(Url);
        new ApplicationInstance { ApplicationConfiguration = configuration };

        SampleServer server = new SampleServer();
        // Order matters here: the server is started first, then AddNodes uses its namespace table
        // and system context, and only then is the session created, which connects to the server
        // through Url.
        server.Start(configuration);
        ArchiveItemState archive = AddNodes(server);
        // The false passed to SelectEndpoint asks for an endpoint without security, and 60000 is
        // the session timeout in milliseconds. Result blocks until the session is open; a failure
        // surfaces as an AggregateException.
        Session session = Session.Create(configuration, new ConfiguredEndpoint(null, CoreClientUtils.SelectEndpoint(Url, false), EndpointConfiguration.Create(configuration)), false, "SampleHost", 60000, null, null).Result;

        Application.EnableVisualStyles();
        Form form = new Form { Text = "SampleHost - ServerView", Width = 560, Height = 400 };
        Control view;
        // If ServerView cannot be built or initialized, a read-only text box showing the exception
        // takes its place, so the window still opens and the history dialog is still shown.
        try
        {
            ServerView serverView = new ServerView();
            serverView.Initialize(server, configuration);
            view = serverView;
        }
        catch (Exception e)
        {
            // ServerView's captions come from a resource that is not in the sources (README, "Example").
            view = new TextBox { Multiline = true, ReadOnly = true, Text = "ServerView could not be created:\r\n" + e };
        }
        view.Dock = DockStyle.Fill;
        form.Controls.Add(view);
        // The history dialog opens only once the main form is visible and is owned by it; it reads
        // the archive item's node through the client session.
        form.Shown += (sender, e) => new EditDataHistoryDlg(session, archive.NodeId, false).Show(form);
        Application.Run(form);
        // Application.Run returns when the main form closes; the session is closed before the
        // server it talks to is stopped.
        session.Close();
        server.Stop();
    }

    /// <summary>The sample nodes, in a folder under Objects; the archive item's history is put into the server's.</summary>
    private static ArchiveItemState AddNodes(StandardServer server)
    {
        // Gives the index of this namespace, appending it to the server's namespace table on first
        // use, so every node below shares one index.
        ushort ns = server.NamespaceUris.GetIndexOrAppend("urn:localhost:SampleHost");
        FolderState folder = new FolderState(null) { NodeId = new NodeId("Samples", ns), BrowseName = new QualifiedName("Samples", ns) };
        // An inverse Organizes reference to the Objects folder, so the folder is reached by
        // browsing from Objects.
        folder.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);

        RefrigeratorState refrigerator = new RefrigeratorState(folder);
        refrigerator.Create(server.SystemContext, new NodeId("Refrigerator", ns), new QualifiedName("Refrigerator", ns), null, true);
        // The two door variables always mirror the argument: true gives DoorOpened true and
        // DoorClosed false, false gives the reverse. The call always returns Good.
        refrigerator.OpenCloseDoor.OnCall = (context, method, objectId, open) =>
        {
            refrigerator.DoorOpened.Value = open;
            refrigerator.DoorClosed.Value = !open;
            return ServiceResult.Good;
        };
        folder.AddChild(refrigerator);

        ArrayValue3MethodState arrayValue3 = new ArrayValue3MethodState(folder);
        arrayValue3.Create(server.SystemContext, new NodeId("ArrayValue3", ns), new QualifiedName("ArrayValue3", ns), null, true);
        // Echoes the inputs: each output is set to the same array as its input, not a copy of it.
        arrayValue3.OnCall = (ISystemContext context, MethodState method, NodeId objectId, Variant[] variantIn, int[] enumerationIn, ExtensionObject[] structureIn, ref Variant[] variantOut, ref int[] enumerationOut, ref ExtensionObject[] structureOut) =>
        {
            variantOut = variantIn;
            enumerationOut = enumerationIn;
            structureOut = structureIn;
            return ServiceResult.Good;
        };
        folder.AddChild(arrayValue3);

        // This identifier names a preset series in DataProvider, so the item gets that series
        // rather than random samples of Double.
        ArchiveItemState archive = new ArchiveItemState(folder, new NodeId("StaticHistoricalDataItem_Historian1", ns), BuiltInType.Double);
        folder.AddChild(archive);
        server.AddNode(folder);
        // Copies the item's current-data rows, in time order, into the history that the server
        // keeps for this node id.
        archive.LoadHistory(server.GetHistory(archive.NodeId));
        return archive;
    }
}
