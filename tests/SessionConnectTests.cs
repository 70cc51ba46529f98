/*
 * Tests the session connect dialog's view model and its tree items against an in-process server.
 * The server offers an unsecured endpoint and a Basic256Sha256 SignAndEncrypt endpoint, and it
 * opens a reverse connection to a fixed client URL. The dialog keeps custom servers, reverse
 * servers and recently used endpoints in files under ApplicationManagement's paths. Tests that
 * touch those files delete them afterwards, and one also deletes them beforehand, so entries from
 * one test don't appear in the next dialog. Only commands and properties that run without a WPF
 * dispatcher are driven here.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Calrito.Opc.Client.ControlLibrary.Validation;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.SessionConnect;
using Calrito.Opc.Client.SessionConnect.SessionModel;
using Opc.Ua;
using Opc.Ua.Server;
using Xunit;
using EndPoint = Calrito.Opc.Client.Model.Interfaces.EndPoint;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>
    /// An in-process server for the session connect tests: an unsecured and a Basic256Sha256 endpoint, and it
    /// connects back to a client's URL for reverse connect.
    /// </summary>
    public class SessionConnectServer : IDisposable
    {
        /// <summary>
        /// Url is where the dialog finds the server, and ClientUrl is where the server dials back
        /// for reverse connect. They use different ports.
        /// </summary>
        public const string Url = "opc.tcp://localhost:48440/connect";
        public const string ClientUrl = "opc.tcp://localhost:48441/";

        public SessionConnectServer()
        {
            Server = new StandardServer();
            var configuration = new ServerConfiguration { BaseAddresses = { Url } };
            // The default ServerSecurityPolicy gives the unsecured endpoint, and the second policy
            // adds Basic256Sha256 with SignAndEncrypt, so GetEndpoints returns one endpoint of
            // each mode.
            configuration.SecurityPolicies.Add(new ServerSecurityPolicy());
            configuration.SecurityPolicies.Add(new ServerSecurityPolicy { SecurityMode = MessageSecurityMode.SignAndEncrypt, SecurityPolicyUri = SecurityPolicies.Basic256Sha256 });
            // ApplicationName is set here because the recently used test reads the server's name
            // back from a saved endpoint.
            Server.Start(new ApplicationConfiguration { ApplicationName = "Connect test server", ApplicationUri = "urn:connect-test", ApplicationType = ApplicationType.Server, ServerConfiguration = configuration });
            // Registers ClientUrl so the server connects out to it, which is what the reverse
            // connect entries point at.
            Server.AddReverseConnection(new Uri(ClientUrl));
        }

        public StandardServer Server { get; private set; }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// The session connect dialog's view model and tree items, where they run without WPF. Browsing a
    /// server's endpoints, OK, validation, the Url setter and saving Recently Used reach WPF (MessageBox,
    /// Application.Current, the busy cursor) and are left to reading.
    /// </summary>
    public class SessionConnectTests : IClassFixture<SessionConnectServer>
    {
        /// <summary>
        /// Removes the four files the dialog reads and writes, so saved entries don't carry over
        /// from one test to another.
        /// </summary>
        private static void DeleteDialogFiles()
        {
            File.Delete(ApplicationManagement.FilePathCustomServerDiscovery);
            File.Delete(ApplicationManagement.FilePathCustomReverseServerDiscovery);
            File.Delete(ApplicationManagement.FilePathCustomDiscovery);
            File.Delete(ApplicationManagement.FilePathRecentlyUsed);
        }

        [Fact]
        public void CustomServerUrlsAreSavedOnCancelAndComeBackInTheNextDialog()
        {
            // The dialog runs under a WithoutDispatcher context, and the previous context is saved
            // here so that finally can put it back.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new WithoutDispatcher());
            try
            {
                var dialog = new SessionConnectViewModel();
                dialog.BeginEdit();
                // Each discovery root holds exactly one add item, and Single fails the test if
                // that changes.
                var server = dialog.Devices.OfType<CustomDiscoveryDisplayItem>().Single().AddUaServerDisplayItems.OfType<AddUaServerDisplayItem>().Single();
                server.Name = SessionConnectServer.Url;
                // OK on the add item creates one server entry under it, with the typed URL as its
                // discovery URL.
                server.OkCommand.Execute(null);
                var reverse = dialog.Devices.OfType<ReverseConnectDiscoveryDisplayItem>().Single().AddUaServerDisplayItems.OfType<AddUaReverseServerDisplayItem>().Single();
                reverse.ClientEndpoint = SessionConnectServer.ClientUrl;
                // For reverse connect, the entry's URL comes from ClientEndpoint and the entry is
                // flagged UseReverseConnect.
                reverse.OkCommand.Execute(null);
                Assert.Equal(SessionConnectServer.Url, server.UaServerDisplayItems.Single().DiscoveryUrl);
                Assert.True(reverse.UaServerDisplayItems.Single().UseReverseConnect);

                // Cancel still saves the added URLs, as the next dialog shows, even though the
                // dialog result is false.
                dialog.CancelCommand.Execute(null);
                Assert.False(dialog.ShowDialogResult);

                var next = new SessionConnectViewModel();
                var custom = next.Devices.OfType<CustomDiscoveryDisplayItem>().Single();
                var reverseRoot = next.Devices.OfType<ReverseConnectDiscoveryDisplayItem>().Single();
                // The saved entries appear once the roots are expanded, so the counts are waited
                // for rather than read at once.
                custom.IsExpanded = true;
                reverseRoot.IsExpanded = true;
                var nextServers = custom.AddUaServerDisplayItems.OfType<AddUaServerDisplayItem>().Single().UaServerDisplayItems;
                var nextReverse = reverseRoot.AddUaServerDisplayItems.OfType<AddUaReverseServerDisplayItem>().Single().UaServerDisplayItems;
                ModelTests.WaitUntil(() => nextServers.Count == 1 && nextReverse.Count == 1);
                Assert.Equal(SessionConnectServer.Url, nextServers[0].DiscoveryUrl);
                // The reverse URL comes back with localhost replaced by Utils.ReplaceLocalhost, so
                // the comparison applies the same replacement. The custom server URL comes back
                // exactly as typed.
                Assert.Equal(Utils.ReplaceLocalhost(SessionConnectServer.ClientUrl), nextReverse[0].DiscoveryUrl);
                Assert.True(nextReverse[0].UseReverseConnect);
            }
            finally
            {
                // The context is restored and the files are deleted whether the asserts passed or
                // not.
                SynchronizationContext.SetSynchronizationContext(context);
                DeleteDialogFiles();
            }
        }

        [Fact]
        public void RecentlyUsedKeepsEachUrlAndModeOnceNewestFirstAndReadsItsFile()
        {
            // Deleting first as well makes the recently used list start empty, so the order below
            // depends only on these adds.
            DeleteDialogFiles();
            try
            {
                // GetEndpoints asks the server directly, and Single picks out the one endpoint of
                // each security mode.
                var endpoints = ApplicationManagement.Application.GetEndpoints(SessionConnectServer.Url);
                var unsecured = endpoints.Single(e => e.SecurityMode == MessageSecurityMode.None);
                var secured = endpoints.Single(e => e.SecurityMode == MessageSecurityMode.SignAndEncrypt);
                var recent = new SessionConnectViewModel().Devices.OfType<RecentlyUsedDisplayItem>().Single();
                // Trace: after the first add the list is [None]; the secured add goes in front,
                // giving [Basic256Sha256, None]; adding unsecured again duplicates an existing URL
                // and mode and leaves the list unchanged.
                recent.AddEndPoint(unsecured, false, null);
                recent.AddEndPoint(secured, false, null);
                recent.AddEndPoint(unsecured, false, null);
                // Each item is named as the URL, then " - ", then the security policy name.
                Assert.Equal(new[] { SessionConnectServer.Url + " - Basic256Sha256", SessionConnectServer.Url + " - None" }, recent.EndPointDisplayItems.Select(i => i.Name));

                // The file in the form SaveEndPoints writes (SaveEndPoints itself reaches a MessageBox).
                Directory.CreateDirectory(Path.GetDirectoryName(ApplicationManagement.FilePathRecentlyUsed));
                // The file is written with a DataContractSerializer over
                // ObservableCollection<EndPointDisplayItem>, the same type the dialog reads back.
                using (var stream = File.Create(ApplicationManagement.FilePathRecentlyUsed))
                {
                    new DataContractSerializer(typeof(ObservableCollection<EndPointDisplayItem>)).WriteObject(stream, recent.EndPointDisplayItems);
                }

                var loaded = new SessionConnectViewModel().Devices.OfType<RecentlyUsedDisplayItem>().Single();
                // Rebrowse reads the file into the new dialog's recently used list, keeping the
                // saved order.
                loaded.RebrowseCommand.Execute(null);
                // Loaded entries get Old_Secure or Old_Unsecure according to their security mode.
                Assert.Equal(EndPoint.Old_Secure, loaded.EndPointDisplayItems[0].EndPoint);
                Assert.Equal(EndPoint.Old_Unsecure, loaded.EndPointDisplayItems[1].EndPoint);
                // Each loaded item points back to the list that loaded it.
                Assert.Same(loaded, loaded.EndPointDisplayItems[0].RecentlyUsedParent);
                // The endpoint description survives the round trip, including its policy, its
                // encoding and the server's application name.
                Assert.Equal("Basic256Sha256", loaded.EndPointDisplayItems[0].EndpointDescription.SecurityPolicy);
                Assert.Equal(secured.Encoding, loaded.EndPointDisplayItems[0].EndpointDescription.Encoding);
                Assert.Equal("Connect test server", loaded.EndPointDisplayItems[0].EndpointDescription.Server.ApplicationName.Text);
            }
            finally
            {
                DeleteDialogFiles();
            }
        }

        [Fact]
        public void SecurityModeNoneOffersOnlyTheNonePolicy()
        {
            var dialog = new SessionConnectViewModel();
            // SignAndEncrypt lists the secure policies, including Basic256Sha256 and excluding
            // None.
            dialog.SelectedSecurityMode = MessageSecurityMode.SignAndEncrypt;
            Assert.Contains("Basic256Sha256", dialog.ListSecurityPolicy);
            Assert.DoesNotContain("None", dialog.ListSecurityPolicy);

            // Switching to None narrows the list to None alone and selects it, so no secure policy
            // stays selected.
            dialog.SelectedSecurityMode = MessageSecurityMode.None;
            Assert.Equal(new[] { "None" }, dialog.ListSecurityPolicy);
            Assert.Equal("None", dialog.SelectedSecurityPolicy);
        }

        [Fact]
        public void MalformedUrlAndMissingUserNameBlockOkAndValidate()
        {
            var dialog = new SessionConnectViewModel();
            // Turning on reverse connect makes ClientUrl required, so with ClientUrl empty, Error
            // carries the mandatory prefix.
            dialog.UseReverseConnect = true;
            Assert.StartsWith(ValidationResultPrefixes.MandatoryPrefix, dialog.Error);

            // A string that isn't a URI gives the invalid prefix plus "Invalid Uri" and disables
            // both OK and Validate.
            dialog.ClientUrl = "no url";
            Assert.Equal(ValidationResultPrefixes.InvalidNonAplicablePrefix + "Invalid Uri", dialog.Error);
            Assert.False(dialog.OkCommand.CanExecute(null));
            Assert.False(dialog.ValidateConnectionCommand.CanExecute(null));

            // A valid ClientUrl clears Error to the empty string and enables OK. Only CanExecute
            // is checked here.
            dialog.ClientUrl = SessionConnectServer.ClientUrl;
            Assert.Equal(string.Empty, dialog.Error);
            Assert.True(dialog.OkCommand.CanExecute(null));

            // The user name identity type makes UserName required, which blocks Validate until a
            // name is set.
            dialog.SelectedUserIdentityType = UserTokenType.UserName;
            Assert.StartsWith(ValidationResultPrefixes.MandatoryPrefix, dialog.Error);
            Assert.False(dialog.ValidateConnectionCommand.CanExecute(null));
            dialog.UserName = "operator";
            Assert.True(dialog.OkCommand.CanExecute(null));
        }
    }
}
