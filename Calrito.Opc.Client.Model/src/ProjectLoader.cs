/*
 * Saves and reloads an OPC UA client project as XML: a Sessions root with a Version attribute, one
 * Session element per session and, nested inside, its subscriptions, their monitored items, event
 * items and method calls, and its browse options. Saving turns the display-item tree into private
 * serializer objects that copy out plain values, and each serializer writes its own child elements
 * inside a container element opened by its parent. Loading walks the same nesting with loops that
 * repeat until nothing matches, and the session, subscription and child readers create live
 * display items as soon as their own elements are read, so parents exist before children attach to
 * them. Load returns the session list at once and then, on a background task, replays the saved
 * target states by connecting items, subscriptions and sessions, pairing serializers with display
 * items by index. Method calls found directly under a session go into the shared
 * MethodsSavedOnSession dictionary instead of the tree.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml;
using Opc.Ua;
using Calrito.Opc.Client.Model.Project;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Ua.Client;
using OpcClientModelProject = Calrito.Opc.Client.Model.Project;
#endregion

namespace Calrito.Opc.Client.Model
{
    [System.Reflection.Obfuscation(
       Exclude = true,
       ApplyToMembers = true)]
    public static class ProjectLoader
    {
        #region Fields
        /// <summary>
        /// Written as the Version attribute of every saved file and used by Load as the reference
        /// for CompareVersions; only its first dot- or comma-separated part takes part in that
        /// check, so changing only the later parts does not change which files load.
        /// </summary>
        private const string ProjectVersion = "2.30.0.24763";

        /// <summary>
        /// Backing field for MethodsSavedOnSession, keyed by the session display item the methods
        /// were read for. It is static, so its contents are shared by every load in the process
        /// rather than tied to one call.
        /// </summary>
        private static Dictionary<SessionDisplayItem, List<ClientMethod>> methodsSavedOnSession;
        #endregion

        #region Properties
        /// <summary>
        /// Creates the dictionary on first read, so callers get an empty dictionary rather than
        /// null; SerializableUASession.ReadFrom adds one entry per Methods element it finishes
        /// reading.
        /// </summary>
        internal static Dictionary<SessionDisplayItem, List<ClientMethod>> MethodsSavedOnSession
        {
            get
            {
                if (methodsSavedOnSession == null)
                {
                    methodsSavedOnSession = new Dictionary<SessionDisplayItem, List<ClientMethod>>();
                }
                return methodsSavedOnSession;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds every serializer before opening the file, so an exception while reading the
        /// display items leaves any existing file at filePath untouched; only once all sessions are
        /// captured does XmlWriter.Create create or overwrite the file. The document is a Sessions
        /// element with a Version attribute and one Session child per item, in list order.
        /// </summary>
        internal static void Save(IList<SessionDisplayItem> sessionItems, string filePath)
        {
            IList<SerializableUASession> serializableSessions = CreateSerializableSessions(sessionItems);

            using (XmlWriter writer = XmlWriter.Create(filePath))
            {
                writer.WriteStartElement("Sessions");
                writer.WriteAttributeString("Version", ProjectVersion);

                // Each serializer writes only its child elements; the Session start and end tags
                // around them are written here, which is what SerializableUASession.ReadFrom
                // expects to find and consume.
                foreach (SerializableUASession session in serializableSessions)
                {
                    writer.WriteStartElement("Session");
                    session.WriteTo(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Parses the file into live session items and returns them in file order. Each item, with
        /// its subscriptions and their children, is created while its element is read; connecting
        /// is left to SetStates, started on a background task just before returning, so callers may
        /// get the list while connections are still being made. A version mismatch, malformed XML
        /// or any parse error is logged and rethrown, and then no states are applied.
        /// </summary>
        public static List<SessionDisplayItem> Load(string filePath)
        {
            List<SessionDisplayItem> sessions = new List<SessionDisplayItem>();
            // Stays null when the file holds no Session elements; SetStates treats null as nothing
            // to restore.
            List<SerializableUASession> listOfSerilizators = null;

            // The readers below test reader.Name and NodeType for closing tags directly, without
            // MoveToContent, so whitespace, comment and processing-instruction nodes have to be
            // dropped here or those tests would miss the end tags of an indented or commented
            // file.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;

            using (XmlReader reader = XmlReader.Create(filePath, settings))
            {
                try
                {
                    // Moves to the first Sessions element anywhere in the file. When there is none
                    // the reader ends at end of file, GetAttribute returns null, and
                    // CompareVersions fails inside its try on the null string, so the load stops
                    // with the version error message.
                    reader.ReadToFollowing("Sessions");

                    // Rejects the file only when its first number is larger than ProjectVersion's:
                    // with ProjectVersion starting at 2, a file saved as "3.0" is refused while
                    // "2.5" and "1.9" pass. The ApplicationException is caught by the general
                    // handler below, logged and rethrown as a plain Exception with the same
                    // message.
                    if (!CompareVersions(reader.GetAttribute("Version"), ProjectVersion))
                    {
                        throw new ApplicationException("Could not load project saved with a different version of the application.");
                    }

                    // Consumes the Sessions start tag; for an empty Sessions element the loop
                    // below runs zero times and Load returns an empty list.
                    reader.ReadStartElement("Sessions");

                    // Loading stops at the first node that is not a Session start tag, so each
                    // ReadFrom call has to leave the reader just past the closing tag of its
                    // Session element.
                    while (reader.IsStartElement("Session"))
                    {
                        SerializableUASession sessionSerializator;
                        // ReadFrom both builds the display item and hands back its serializer,
                        // which still holds the saved target states of the session, its
                        // subscriptions and their items for the later SetStates pass.
                        SessionDisplayItem session = SerializableUASession.ReadFrom(reader, out sessionSerializator);

                        if (listOfSerilizators == null)
                        {
                            listOfSerilizators = new List<SerializableUASession>();
                        }

                        // Both lists grow together, so serializer i describes session i; SetStates
                        // depends on this pairing.
                        sessions.Add(session);
                        listOfSerilizators.Add(sessionSerializator);
                    }
                }
                catch (XmlException e)
                {
                    // Malformed XML is logged as a corrupted file and rethrown as a new
                    // XmlException carrying the same message, so callers can still tell it apart
                    // by its type.
                    ApplicationManagement.Log(TraceMasks.Error, "ProjectLoader.Load", "Load error: The project file is corrupted.", e);
                    throw new XmlException(e.Message);
                }
                catch (Exception e)
                {
                    // Everything else lands here, including the version check above, Boolean, Enum
                    // and UInt32 parse errors from the readers and failures while creating
                    // sessions; it is logged with its message and rethrown as a plain Exception
                    // carrying that message.
                    ApplicationManagement.Log(TraceMasks.Error, "ProjectLoader.Load", "Load error: " + e.Message, e);
                    throw new Exception(e.Message);
                }

                // Not awaited: Load can return while states are still being applied, and failures
                // there are only logged. The line is reached only when parsing succeeded, so a
                // failed load starts no connections.
                Task.Run(() => SetStates(listOfSerilizators, sessions));
            }

            return sessions;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Compares only the first part of each version, split on dots and commas with empty parts
        /// dropped, and returns false when versionA's first part is larger. Any exception also
        /// yields false: a null versionA, one with no parts, or a first part that is not an Int32.
        /// Examples: ("2.31", "2.30") gives 2 against 2, true; ("3,0", "2.30") gives 3 &gt; 2,
        /// false; ("v2", "2.30") throws FormatException, false; ("", "2.30") has no parts, index
        /// error, false.
        /// </summary>
        private static bool CompareVersions(string versionA, string versionB)
        {
            char[] separators = new char[] { '.', ',' };
            try
            {
                string[] partsA = versionA.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                string[] partsB = versionB.Split(separators, StringSplitOptions.RemoveEmptyEntries);

                if (Convert.ToInt32(partsA[0]) > Convert.ToInt32(partsB[0]))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool task after Load has handed out its list. Serializer i restores
        /// session i; a failure for one session is logged under the Load source name and the loop
        /// moves on, so one failing session does not stop the others from connecting.
        /// </summary>
        private static void SetStates(List<SerializableUASession> listOfSerilizators, List<SessionDisplayItem> listOfSessions)
        {
            if (listOfSerilizators != null)
            {
                for (int i = 0; i < listOfSerilizators.Count; i++)
                {
                    try
                    {
                        // Inside SetState, children connect before their subscription and
                        // subscriptions before their session, following the order in which each
                        // level calls the next.
                        listOfSerilizators[i].SetState(listOfSessions[i]);
                    }
                    catch (Exception e)
                    {
                        ApplicationManagement.Log(TraceMasks.Error, "ProjectLoader.Load", "Connect error: " + e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// One serializer per session, in the same order, so the file lists sessions in the order
        /// of sessionItems and Load returns them in that order again.
        /// </summary>
        private static IList<SerializableUASession> CreateSerializableSessions(IList<SessionDisplayItem> sessions)
        {
            List<SerializableUASession> serializableSessions = new List<SerializableUASession>(sessions.Count);
            foreach (SessionDisplayItem session in sessions)
            {
                serializableSessions.Add(new SerializableUASession(session));
            }
            return serializableSessions;
        }
        #endregion

        #region Data Serializators
        /// <summary>
        /// Holds one session's settings in two roles. When saving it is built from a
        /// SessionDisplayItem and writes itself with WriteTo, with its subscriptions in
        /// Subscriptions. When loading it is filled by ReadSessionPropertiesFrom, turned into a
        /// live session by Create, and keeps the subscription serializers read for that session in
        /// SubscriptionsReaded so SetState can later apply their target states.
        /// </summary>
        private class SerializableUASession
        {
            #region Data Constants
            private bool CheckDomain;

            private MessageEncoding Encoding;

            private string[] Locales;

            private MessageSecurityMode SecurityMode;

            private Ua.Client.SecurityPolicy SecurityPolicy;

            /// <summary>
            /// Kept as a path rather than a certificate: written only for certificate identities,
            /// used on load to open the certificate file, and copied into the Certificate of the
            /// returned display item by ReadFrom.
            /// </summary>
            private string CertificatePath;
            #endregion

            #region Data Serializators Definitions
            public string ApplicationName;

            private string SessionName;

            /// <summary>
            /// State to restore after loading. SetState connects unless it is Disconnected, passing
            /// true as the second Connect argument only for ConnectedKeepSubscriptions.
            /// </summary>
            private State TargetState;

            private uint Timeout;

            private string Url;

            /// <summary>
            /// Saved as its token type plus, for user-name tokens, the user name and, for
            /// certificate tokens, CertificatePath; no other token data is written, so a loaded
            /// user-name identity carries only the user name.
            /// </summary>
            private UserIdentity UserIdentity;

            private List<SerializableUASubscription> Subscriptions;

            private SerializableUABrowseOptions BrowseOptions;

            /// <summary>
            /// Chooses the reverse-connect factory in Create. Written only when true, so a file
            /// without the element loads as a direct session, the bool default.
            /// </summary>
            private bool IsReverseConnect;

            /// <summary>
            /// ClientEndpointUrl and ServerApplicationUri are used only by the reverse-connect path
            /// of Create and written only for such sessions, each only when not null.
            /// </summary>
            private string ClientEndpointUrl;

            private string ServerApplicationUri;

            #endregion

            #region Data Serializators Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUASession"/> class.
            /// </summary>
            /// <param name="session">The session.</param>
            public SerializableUASession(SessionDisplayItem session)
            {
                // Values come from two objects: the display item supplies name, timeout, url,
                // security, encoding, certificate path and CheckDomain, while its client session
                // supplies target state, identity, locales, browse description, session type and
                // reverse-connect endpoints.
                this.ApplicationName = session.ApplicationName;
                this.TargetState = session.Session.TargetState;
                this.SessionName = session.Name;
                this.Timeout = session.Timeout;
                this.Url = session.Url;
                this.SecurityMode = session.SelectedSecurityMode;
                this.UserIdentity = session.Session.UserIdentity;
                this.CertificatePath = session.Certificate;
                this.Locales = session.Session.Locales;
                this.SecurityPolicy = session.SelectedSecurityPolicy;
                this.Encoding = session.SelectedMessageEncoding;
                this.CheckDomain = session.CheckDomain;

                // The capacity is taken from the client session's subscription count while the
                // items come from the display item's Subscriptions; capacity only presizes the
                // list, so a difference between the two does not change what is saved.
                Subscriptions = new List<SerializableUASubscription>(session.Session.Subscriptions.Count);
                // This order becomes the order in the file and, on load, the order of
                // SubscriptionsReaded, which SetState matches to session.Subscriptions by index.
                foreach (SubscriptionDisplayItem subscription in session.Subscriptions)
                {
                    Subscriptions.Add(new SerializableUASubscription(subscription));
                }
                // The client session's BrowseDescription has to be set before saving, because the
                // options serializer reads its properties directly.
                BrowseOptions = new SerializableUABrowseOptions(session.Session.BrowseDescription);
                // Only the ReverseConnect session type sets the flag; every other type is saved
                // and reloaded as a direct session to Url.
                IsReverseConnect = (session.Session.SessionType == ClientSessionType.ReverseConnect);
                ClientEndpointUrl = session.Session.ClientEndpointUrl;
                ServerApplicationUri = session.Session.ServerApplicationUri;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUASession"/> class.
            /// </summary>
            private SerializableUASession()
            {
                // Used while loading. Subscriptions starts empty, since loaded subscriptions are
                // collected in SubscriptionsReaded instead.
                Subscriptions = new List<SerializableUASubscription>();
            }
            #endregion

            #region Methods

            /// <summary>
            /// Called by ReadFrom right after the session properties are read and before any
            /// Subscriptions element, because the subscription readers attach their items to the
            /// display item returned here. The reverse-connect branch ignores Url and the direct
            /// branch ignores the reverse-connect endpoints. Browse options are not applied here;
            /// ReadFrom sets them on the session when it reaches BrowseOptions.
            /// </summary>
            internal OpcClientModelProject.SessionDisplayItem Create()
            {
                ClientSession session;
                if (IsReverseConnect)
                {
                    session = 
                        ApplicationManagement.Application
                                             .CreateReverseConnectSession(
                                                    ClientEndpointUrl,
                                                    ServerApplicationUri,
                                                    this.SecurityMode,
                                                    this.SecurityPolicy,
                                                    this.Encoding,
                                                    this.UserIdentity,
                                                    this.Locales);
                }
                else
                {
                    session = ApplicationManagement.Application.CreateSession(
                        this.Url,
                        this.SecurityMode,
                        this.SecurityPolicy,
                        this.Encoding,
                        this.UserIdentity,
                        this.Locales);
                }

                // Name, timeout and domain check are copied onto the client session before
                // ProjectStructure.CreateSession wraps it into a display item.
                session.SessionName = SessionName;
                session.Timeout = this.Timeout;
                session.CheckDomain = this.CheckDomain;

                return ProjectStructure.CreateSession(session);
            }

            /// <summary>
            /// Meant for a serializer produced by ReadFrom, since SubscriptionsReaded is null
            /// otherwise. Serializer i is applied to session.Subscriptions[i], which assumes the
            /// display item holds exactly the subscriptions created during reading, in read order.
            /// Then the session itself connects: Disconnected makes no call,
            /// ConnectedKeepSubscriptions calls Connect(false, true), and any other state calls
            /// Connect(false, false).
            /// </summary>
            internal void SetState(SessionDisplayItem session)
            {
                for (int i = 0; i < SubscriptionsReaded.Count; i++)
                {
                    SubscriptionsReaded[i].SetState(session.Subscriptions[i]);
                }

                if (this.TargetState != State.Disconnected)
                {
                    session.Session.Connect(false, TargetState == State.ConnectedKeepSubscriptions);
                }
            }

            /// <summary>
            /// Writes the property elements first and Subscriptions and BrowseOptions last. Order
            /// matters on load: ReadSessionPropertiesFrom stops at the first element it does not
            /// know, and ReadFrom then discards any property element that still follows, so every
            /// property has to come before Subscriptions.
            /// </summary>
            internal void WriteTo(XmlWriter writer)
            {
                // bool.ToString writes "True" or "False", which Boolean.Parse reads back.
                writer.WriteElementString("CheckDomain", this.CheckDomain.ToString());

                // Enums are written by member name and read with Enum.Parse, so renaming a member
                // of MessageEncoding, MessageSecurityMode, SecurityPolicy or State makes files
                // holding the old name fail to load.
                writer.WriteElementString("Encoding", this.Encoding.ToString());

                // A null Locales writes nothing; an empty array writes an empty Locales element,
                // and both load back as null because the reader keeps the list only when it has
                // entries.
                if (this.Locales != null)
                {
                    writer.WriteStartElement("Locales");

                    foreach (var l in this.Locales)
                    {
                        writer.WriteElementString("Locale", l);
                    }

                    writer.WriteEndElement();
                }

                // WriteElementString writes an empty element for a null string, and
                // ReadElementContentAsString returns an empty string for it, so null names and
                // urls come back as empty strings after a round trip.
                writer.WriteElementString("ApplicationName", this.ApplicationName);

                writer.WriteElementString("SecurityMode", this.SecurityMode.ToString());

                writer.WriteElementString("SecurityPolicy", this.SecurityPolicy.ToString());

                writer.WriteElementString("SessionName", this.SessionName);

                writer.WriteElementString("TargetState", this.TargetState.ToString());

                writer.WriteElementString("Timeout", this.Timeout.ToString());

                writer.WriteElementString("Url", this.Url);

                if (IsReverseConnect)
                {
                    // Written as "True"; the reader compares against exactly that text.
                    writer.WriteElementString("IsReverseConnect", this.IsReverseConnect.ToString());
                    if (ClientEndpointUrl != null)
                    {
                        writer.WriteElementString("ClientEndpointUrl", ClientEndpointUrl);
                    }
                    if (ServerApplicationUri != null)
                    {
                        writer.WriteElementString("ServerApplicationUri", ServerApplicationUri);
                    }
                }

                # region Write UserIdentity
                if (this.UserIdentity != null)
                {
                    // The element is left out when there is no identity or no token, and the
                    // loaded UserIdentity then stays null.
                    UserIdentityToken token = this.UserIdentity.GetIdentityToken();
                    if (token != null)
                    {
                        writer.WriteStartElement("UserIdentity");

                        // TokenType has to be the first child, because the reader only looks for
                        // UserName or CertificatePath directly after it and then expects the
                        // closing UserIdentity tag.
                        writer.WriteElementString("TokenType", this.UserIdentity.TokenType.ToString());

                        switch (this.UserIdentity.TokenType)
                        {
                            case UserTokenType.UserName:
                                writer.WriteElementString("UserName", (token as UserNameIdentityToken).UserName);
                                break;
                            case UserTokenType.Certificate:
                                // The certificate is stored as the file path kept by the display
                                // item; loading opens that path again.
                                writer.WriteElementString("CertificatePath", CertificatePath);
                                break;
                            // Other token types, such as anonymous or issued tokens, are saved as
                            // their TokenType alone; loading then creates an empty token of that
                            // type.
                            default:
                                break;
                        }

                        writer.WriteEndElement();
                    }
                }
                #endregion
                // Always written, even with no subscriptions, so the reader sees an empty
                // container rather than none.
                writer.WriteStartElement("Subscriptions");

                foreach (SerializableUASubscription subscription in this.Subscriptions)
                {
                    writer.WriteStartElement("Subscription");
                    subscription.WriteTo(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                // On load ReadFrom replaces the session's browse description with what is read
                // from this element.
                writer.WriteStartElement("BrowseOptions");
                BrowseOptions.WriteTo(writer);
                writer.WriteEndElement();
            }

            /// <summary>
            /// Consumes the Session start tag and reads the property elements in any order: each
            /// pass tests every known name once, and passes repeat while one of them matched. For a
            /// file with Url before CheckDomain, the first pass reads Url, the second reads
            /// CheckDomain, and a third finds Subscriptions, matches nothing and stops there
            /// without consuming it. A repeated element overwrites the earlier value, and a
            /// malformed value throws and aborts the whole load.
            /// </summary>
            private static SerializableUASession ReadSessionPropertiesFrom(XmlReader reader)
            {
                SerializableUASession session = new SerializableUASession();

                reader.ReadStartElement("Session");

                bool readAny;
                do
                {
                    readAny = false;

                    if (reader.IsStartElement("CheckDomain"))
                    {
                        session.CheckDomain = Boolean.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("Encoding"))
                    {
                        session.Encoding = (MessageEncoding)Enum.Parse(typeof(MessageEncoding), reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    // An empty Locales element has no end tag to read: ReadStartElement already
                    // moves past it, the Locale loop runs zero times and Locales stays null.
                    if (reader.IsStartElement("Locales"))
                    {
                        reader.ReadStartElement();//read node text

                        List<string> locales = new List<string>();

                        while (reader.IsStartElement("Locale"))
                        {
                            locales.Add(reader.ReadElementContentAsString());
                        }

                        // Reached on a Locales element with children; consumes its closing tag.
                        if (reader.Name == "Locales" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                        }

                        if (locales.Count > 0)
                        {
                            session.Locales = locales.ToArray();
                        }
                        readAny = true;
                    }

                    if (reader.IsStartElement("ApplicationName"))
                    {
                        session.ApplicationName = reader.ReadElementContentAsString();
                        readAny = true;
                    }

                    if (reader.IsStartElement("SecurityMode"))
                    {
                        session.SecurityMode = (MessageSecurityMode)Enum.Parse(typeof(MessageSecurityMode), reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("SecurityPolicy"))
                    {
                        session.SecurityPolicy = (Ua.Client.SecurityPolicy)Enum.Parse(typeof(Ua.Client.SecurityPolicy), reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("SessionName"))
                    {
                        session.SessionName = reader.ReadElementContentAsString();
                        readAny = true;
                    }

                    if (reader.IsStartElement("TargetState"))
                    {
                        session.TargetState = (State)Enum.Parse(typeof(State), reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("Timeout"))
                    {
                        // A negative or too-large value throws from UInt32.Parse and aborts the
                        // load.
                        session.Timeout = UInt32.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("Url"))
                    {
                        session.Url = reader.ReadElementContentAsString();
                        readAny = true;
                    }

                    if (reader.IsStartElement("IsReverseConnect"))
                    {
                        // Compared with exactly "True", the text bool.ToString writes; any other
                        // spelling such as "true" reads as false, unlike the Boolean.Parse used
                        // for the other flags.
                        session.IsReverseConnect = reader.ReadElementContentAsString() == "True";
                        readAny = true;
                    }

                    if (reader.IsStartElement("ClientEndpointUrl"))
                    {
                        session.ClientEndpointUrl = reader.ReadElementContentAsString();
                        readAny = true;
                    }
                    if (reader.IsStartElement("ServerApplicationUri"))
                    {
                        session.ServerApplicationUri = reader.ReadElementContentAsString();
                        readAny = true;
                    }
                    // TokenType has to come first inside UserIdentity, followed at most by
                    // UserName or CertificatePath; ReadEndElement then requires the closing tag,
                    // so any further child makes the load fail with an XmlException.
                    if (reader.IsStartElement("UserIdentity"))
                    {
                        reader.ReadStartElement("UserIdentity");

                        if (reader.IsStartElement("TokenType"))
                        {
                            UserTokenType type = (UserTokenType)Enum.Parse(typeof(UserTokenType), reader.ReadElementContentAsString());
                            UserIdentityToken token = null;

                            switch (type)
                            {
                                case UserTokenType.Anonymous:
                                    token = new AnonymousIdentityToken();
                                    break;
                                case UserTokenType.UserName:
                                    token = new UserNameIdentityToken();
                                    if (reader.IsStartElement("UserName"))
                                    {
                                        (token as UserNameIdentityToken).UserName = reader.ReadElementContentAsString();
                                    }
                                    break;
                                case UserTokenType.Certificate:
                                    token = new X509IdentityToken();
                                    // When no CertificatePath element follows, the token has no
                                    // certificate and CertificatePath stays null.
                                    if (reader.IsStartElement("CertificatePath"))
                                    {
                                        session.CertificatePath = reader.ReadElementContentAsString();
                                        // The certificate file is opened with an empty password
                                        // into the machine key set as exportable; if that throws,
                                        // the error is logged, the token keeps no certificate and
                                        // the load goes on.
                                        try
                                        {
                                            (token as X509IdentityToken).Certificate =
                                                new X509Certificate2(
                                                    session.CertificatePath,
                                                    string.Empty,
                                                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);
                                        }
                                        catch (Exception e)
                                        {
                                            ApplicationManagement.Log(TraceMasks.Error, "Read Session properties", "CertificatePath " + e.Message, e);
                                        }
                                    }
                                    break;
                                case UserTokenType.IssuedToken:
                                    token = new IssuedIdentityToken();
                                    break;
                                // A token type not listed above leaves token null, and it is still
                                // passed to UserIdentity below.
                                default:
                                    break;
                            }

                            try
                            {
                                // If the UserIdentity constructor throws, the error is logged and
                                // the session is created with a null identity.
                                session.UserIdentity = new UserIdentity(token);
                            }
                            catch (Exception e)
                            {
                                ApplicationManagement.Log(TraceMasks.Error, "Create sesson UserIdentity", e.Message, e);
                            }

                            readAny = true;
                        }

                        reader.ReadEndElement();
                    }
                } while (readAny);
                return session;
            }

            /// <summary>
            /// Filled by ReadFrom with the serializers of this session's subscriptions in file
            /// order; null on a serializer built from a display item.
            /// </summary>
            public List<SerializableUASubscription> SubscriptionsReaded { get; set; }

            /// <summary>
            /// Expects the reader on a Session start tag, as Load's loop ensures. Reads the
            /// properties, creates the session at once, then reads Subscriptions, Methods and
            /// BrowseOptions in any order, discarding elements it does not know, until it consumes
            /// the closing Session tag. Returns the display item with Certificate set and outputs
            /// the serializer for SetStates.
            /// </summary>
            internal static SessionDisplayItem ReadFrom(XmlReader reader, out SerializableUASession createdSessionSerilizator)
            {
                SessionDisplayItem returnValue = null;
                createdSessionSerilizator = null;

                if (reader.Name == "Session" && reader.NodeType == XmlNodeType.Element)
                {
                    createdSessionSerilizator = ReadSessionPropertiesFrom(reader);
                    // Create has to run before the Subscriptions element is read, because
                    // SerializableUASubscription.ReadFrom adds each subscription to returnValue.
                    returnValue = createdSessionSerilizator.Create();

                    createdSessionSerilizator.SubscriptionsReaded = new List<SerializableUASubscription>();

                    bool readAny;
                    do
                    {
                        readAny = false;

                        if (reader.IsStartElement("Subscriptions"))
                        {
                            reader.ReadStartElement();

                            while (reader.IsStartElement("Subscription"))
                            {
                                // Each call creates the subscription and its children under
                                // returnValue and returns their serializer, appended in the order
                                // the subscriptions are added to the session.
                                createdSessionSerilizator.SubscriptionsReaded.Add(SerializableUASubscription.ReadFrom(reader, returnValue));
                            }

                            if (reader.Name == "Subscriptions" && reader.NodeType == XmlNodeType.EndElement)
                            {
                                reader.ReadEndElement();
                            }

                            readAny = true;
                        }


                        // Method calls stored directly under a session are not placed in the tree;
                        // they become ClientMethod objects filed in MethodsSavedOnSession under
                        // this session item.
                        if (reader.IsStartElement("Methods"))
                        {
                            reader.ReadStartElement();

                            List<ClientMethod> clientMethods = new List<ClientMethod>();

                            while (reader.IsStartElement("Method"))
                            {
                                clientMethods.Add(SerializableUAMethod.ReadFrom(reader, returnValue));
                            }

                            // The entry is added only when a closing Methods tag is reached, so a
                            // self-closing Methods element adds nothing. Dictionary.Add throws
                            // ArgumentException when the session item is already a key, for
                            // example with two Methods elements in one Session, and that aborts
                            // the load.
                            if (reader.Name == "Methods" && reader.NodeType == XmlNodeType.EndElement)
                            {
                                reader.ReadEndElement();
                                MethodsSavedOnSession.Add(returnValue, clientMethods);
                            }

                            readAny = true;
                        }

                        if (reader.IsStartElement("BrowseOptions"))
                        {
                            // The IsStartElement test above means ReadFrom finds its BrowseOptions
                            // start tag, so options is not null here.
                            SerializableUABrowseOptions options = SerializableUABrowseOptions.ReadFrom(reader);

                            // Replaces whatever browse description Create gave the session.
                            returnValue.Session.BrowseDescription = options.Create();

                            readAny = true;
                        }

                        // ReadOuterXml consumes the unknown element with all its children, so a
                        // file carrying extra sections still loads; it runs only in a pass where
                        // none of the known elements matched.
                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml();// Discard unused XML with no side effect.
                            readAny = true;
                        }

                        // The break leaves the reader just past the Session end tag, where Load's
                        // loop looks for the next Session.
                        if (reader.Name == "Session" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                }
                // Null unless the session used a certificate identity with a CertificatePath
                // element.
                returnValue.Certificate = createdSessionSerilizator.CertificatePath;
                return returnValue;
            }
            #endregion
        }

        /// <summary>
        /// Subscription counterpart of SerializableUASession. For saving it copies the subscription
        /// settings and turns each child display item into a monitored-item, method or event-item
        /// serializer held in ChildrenItems. For loading, ReadFrom fills the settings, creates the
        /// subscription, reads the children into ChildrenItemsReaded, and SetState later applies
        /// the target states by index.
        /// </summary>
        private class SerializableUASubscription
        {
            #region Data Serializators Definitions
            private string DisplayName;

            private uint LifeTimeCount;

            private uint MaxKeepAliveCount;

            private uint MaxNotificationsPerPublish;

            private byte Priority;

            private TimestampsToReturn TimestampsToReturn;

            private int PublishingInterval;

            private State TargetState;

            /// <summary>
            /// Mixes three serializer types; WriteTo picks the element name by runtime type.
            /// </summary>
            private List<object> ChildrenItems;
            #endregion

            #region Data Serializators Constructors
            public SerializableUASubscription(SubscriptionDisplayItem subscription)
            {
                TargetState = subscription.Subscription.TargetState;
                PublishingInterval = subscription.PublishingInterval;
                LifeTimeCount = subscription.LifetimeCount;
                MaxKeepAliveCount = subscription.MaxKeepAliveCount;
                MaxNotificationsPerPublish = subscription.MaxNotificationsPerPublish;
                Priority = subscription.Priority;
                TimestampsToReturn = subscription.TimestampsToReturn;
                DisplayName = subscription.Name;

                // Children of any other display item type are left out of the file. The first
                // matching type test wins, so an item matching more than one is saved by the
                // first.
                ChildrenItems = new List<object>(subscription.ChildrenItems.Count);
                foreach (BaseDisplayItem item in subscription.ChildrenItems)
                {
                    if (item is MonitoredItemDisplayItem)
                    {
                        ChildrenItems.Add(new SerializableUAMonitoredItem((MonitoredItemDisplayItem)item));
                    }
                    else if (item is MethodDisplayItem)
                    {
                        ChildrenItems.Add(new SerializableUAMethod((MethodDisplayItem)item));
                    }
                    else if (item is EventItemDisplayItem)
                    {
                        ChildrenItems.Add(new SerializableUAEventMonitoredItem((EventItemDisplayItem)item));
                    }
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUASubscription"/> class.
            /// </summary>
            private SerializableUASubscription()
            {
                ChildrenItems = new List<object>();
            }
            #endregion

            #region Methods
            /// <summary>
            /// Holds every child serializer read, method serializers included, in file order, so
            /// that index i refers to the i-th child created for the subscription.
            /// </summary>
            public List<object> ChildrenItemsReaded { get; set; }

            /// <summary>
            /// Builds the client subscription with the saved settings and registers it under the
            /// session through ProjectStructure.AddSubscription. TargetState is not applied here;
            /// SetState does that once the whole project is loaded.
            /// </summary>
            internal OpcClientModelProject.SubscriptionDisplayItem Create(SessionDisplayItem session)
            {
                return ProjectStructure.AddSubscription(
                    new ClientSubscription(session.Session, DisplayName)
                        {
                            PublishingInterval = this.PublishingInterval,
                            LifeTimeCount = this.LifeTimeCount,
                            MaxKeepAliveCount = this.MaxKeepAliveCount,
                            MaxNotificationsPerPublish = this.MaxNotificationsPerPublish,
                            Priority = this.Priority,
                            TimestampsToReturn = this.TimestampsToReturn
                        },
                    session);
            }

            /// <summary>
            /// Entry i is applied to subscription.ChildrenItems[i]: monitored and event items
            /// connect according to their own TargetState, method entries are skipped, and the
            /// casts assume both lists have the same order, which ReadFrom sets up by appending
            /// children in read order. The subscription connects after its items, with the same
            /// Disconnected and ConnectedKeepSubscriptions rule as sessions.
            /// </summary>
            internal void SetState(SubscriptionDisplayItem subscription)
            {
                for (int i = 0; i < ChildrenItemsReaded.Count; i++)
                {
                    if (ChildrenItemsReaded[i] is SerializableUAMonitoredItem)
                    {
                        ((SerializableUAMonitoredItem)ChildrenItemsReaded[i]).SetState((MonitoredItemDisplayItem)subscription.ChildrenItems[i]);
                    }
                    else if (ChildrenItemsReaded[i] is SerializableUAEventMonitoredItem)
                    {
                        ((SerializableUAEventMonitoredItem)ChildrenItemsReaded[i]).SetState((EventItemDisplayItem)subscription.ChildrenItems[i]);
                    }
                }

                if (this.TargetState != State.Disconnected)
                {
                    subscription.Subscription.Connect(false, TargetState == State.ConnectedKeepSubscriptions);
                }
            }

            /// <summary>
            /// Settings are written before Children, because ReadSubscriptionPropertiesFrom stops
            /// at the first element it does not know and anything after Children would not be read
            /// as a setting.
            /// </summary>
            internal void WriteTo(XmlWriter writer)
            {
                writer.WriteElementString("DisplayName", this.DisplayName);

                writer.WriteElementString("LifeTimeCount", this.LifeTimeCount.ToString());

                writer.WriteElementString("MaxKeepAliveCount", this.MaxKeepAliveCount.ToString());

                writer.WriteElementString("MaxNotificationsPerPublish", this.MaxNotificationsPerPublish.ToString());

                writer.WriteElementString("Priority", this.Priority.ToString());

                // Written as its integer value, unlike the other enums, and read back with
                // Int32.Parse and a cast, so renaming TimestampsToReturn members does not affect
                // files.
                writer.WriteElementString("TimestampsToReturn", ((int)this.TimestampsToReturn).ToString());

                writer.WriteElementString("PublishingInterval", this.PublishingInterval.ToString());

                writer.WriteElementString("TargetState", this.TargetState.ToString());

                // Always written, even with no children. The reader also accepts the container
                // names Childrens and MonitoredItems.
                writer.WriteStartElement("Children");

                foreach (object item in this.ChildrenItems)
                {
                    if (item is SerializableUAMonitoredItem)
                    {
                        writer.WriteStartElement("MonitoredItem");
                        ((SerializableUAMonitoredItem)item).WriteTo(writer);
                        writer.WriteEndElement();
                    }
                    else if (item is SerializableUAMethod)
                    {
                        writer.WriteStartElement("Method");
                        ((SerializableUAMethod)item).WriteTo(writer);
                        writer.WriteEndElement();
                    }
                    else if (item is SerializableUAEventMonitoredItem)
                    {
                        writer.WriteStartElement("EventMonitoredItem");
                        ((SerializableUAEventMonitoredItem)item).WriteTo(writer);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Consumes the Subscription start tag and reads the settings in any order, repeating
            /// passes while any matched; it stops at the first other element, normally Children,
            /// without consuming it. A repeated element overwrites the earlier value.
            /// </summary>
            private static SerializableUASubscription ReadSubscriptionPropertiesFrom(XmlReader reader)
            {
                SerializableUASubscription subscription = new SerializableUASubscription();

                reader.ReadStartElement("Subscription");

                bool readAny;
                do
                {
                    readAny = false;

                    if (reader.IsStartElement("DisplayName"))
                    {
                        subscription.DisplayName = reader.ReadElementContentAsString();
                        readAny = true;
                    }

                    if (reader.IsStartElement("LifeTimeCount"))
                    {
                        subscription.LifeTimeCount = UInt32.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("MaxKeepAliveCount"))
                    {
                        subscription.MaxKeepAliveCount = UInt32.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("MaxNotificationsPerPublish"))
                    {
                        subscription.MaxNotificationsPerPublish = UInt32.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("Priority"))
                    {
                        // Byte.Parse accepts 0 to 255; a larger value such as 300 throws
                        // OverflowException and aborts the load.
                        subscription.Priority = Byte.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("TimestampsToReturn"))
                    {
                        // The cast accepts any integer, whether or not it names a defined
                        // TimestampsToReturn member.
                        subscription.TimestampsToReturn = (global::Opc.Ua.TimestampsToReturn)Int32.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("PublishingInterval"))
                    {
                        subscription.PublishingInterval = Int32.Parse(reader.ReadElementContentAsString());
                        readAny = true;
                    }

                    if (reader.IsStartElement("TargetState"))
                    {
                        subscription.TargetState = (State)Enum.Parse(typeof(State), reader.ReadElementContentAsString());
                        readAny = true;
                    }
                } while (readAny);

                return subscription;
            }

            /// <summary>
            /// Returns null without reading unless the reader is on a Subscription start tag. The
            /// subscription is created as soon as its settings are read so that the child readers
            /// can attach to it. Children go to newSubscription.TempChildrenItems while being read
            /// and are moved to ChildrenItems in one AddRange when the closing Subscription tag is
            /// reached.
            /// </summary>
            internal static SerializableUASubscription ReadFrom(XmlReader reader, SessionDisplayItem sessionDisplayItem)
            {
                if (reader.Name == "Subscription" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUASubscription subscription = ReadSubscriptionPropertiesFrom(reader);
                    OpcClientModelProject.SubscriptionDisplayItem newSubscription = subscription.Create(sessionDisplayItem);

                    subscription.ChildrenItemsReaded = new List<object>();

                    bool readAny;
                    do
                    {
                        readAny = false;

                        // Three container names are accepted for the children list; any of them is
                        // read the same way.
                        if (reader.IsStartElement("Children") || reader.IsStartElement("Childrens") ||reader.IsStartElement("MonitoredItems"))
                        {
                            reader.ReadStartElement();

                            // Dispatches on each child's element name and adds its serializer,
                            // method serializers included, so ChildrenItemsReaded keeps one entry
                            // per created child; the first node of any other kind ends the loop.
                            while (true)
                            {
                                if (reader.IsStartElement("MonitoredItem"))
                                    subscription.ChildrenItemsReaded.Add(SerializableUAMonitoredItem.ReadFrom(reader, newSubscription));
                                else if (reader.IsStartElement("Method"))
                                    subscription.ChildrenItemsReaded.Add(SerializableUAMethod.ReadFrom(reader, newSubscription));
                                else if (reader.IsStartElement("EventMonitoredItem"))
                                    subscription.ChildrenItemsReaded.Add(SerializableUAEventMonitoredItem.ReadFrom(reader, newSubscription));
                                else
                                    break;
                            }

                            // Consumes the container's closing tag; a self-closing container has
                            // none, since ReadStartElement already moved past it.
                            if (reader.Name == "Children" || reader.Name == "Childrens" || reader.Name == "MonitoredItems")
                            {
                                if (reader.NodeType == XmlNodeType.EndElement)
                                {
                                    reader.ReadEndElement();
                                }
                            }

                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "Subscription" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            // Children become visible in ChildrenItems only here, in the order
                            // they were read, and the temporary list is cleared for the next use.
                            newSubscription.ChildrenItems.AddRange(newSubscription.TempChildrenItems);
                            newSubscription.TempChildrenItems.Clear();
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                    return subscription;
                }
                return null;
            }
            #endregion
        }

        /// <summary>
        /// A method call: the object and method node ids, display name and input and output
        /// argument lists. Loaded under a session it becomes a ClientMethod kept in
        /// MethodsSavedOnSession; under a subscription it becomes a MethodDisplayItem among the
        /// subscription's children.
        /// </summary>
        private class SerializableUAMethod
        {
            #region Data Serializators Definitions

            private string MethodId;

            private string ObjectId;

            private string DisplayName;

            private List<SerializableUAArgument> InputArguments;

            private List<SerializableUAArgument> OutputArguments;


            #endregion

            #region Data Serializators Constructors


            /// <summary>
            /// Null argument collections become empty lists, so WriteTo writes both argument
            /// containers in every case.
            /// </summary>
            public SerializableUAMethod(MethodDisplayItem method)
            {

                MethodId = method.MethodId;
                ObjectId = method.ObjectId;
                DisplayName = method.Name;
                if (method.InputArguments != null)
                {
                    InputArguments = new List<SerializableUAArgument>(method.InputArguments.Count);
                    foreach (Argument a in method.InputArguments)
                    {
                        InputArguments.Add(new SerializableUAArgument(a));
                    }
                }
                else
                    InputArguments = new List<SerializableUAArgument>();

                if (method.OutputArguments != null)
                {
                    OutputArguments = new List<SerializableUAArgument>(method.OutputArguments.Count);
                    foreach (Argument a in method.OutputArguments)
                    {
                        OutputArguments.Add(new SerializableUAArgument(a));
                    }
                }
                else
                    OutputArguments = new List<SerializableUAArgument>();

            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUAMethod"/> class.
            /// </summary>
            private SerializableUAMethod()
            {
                InputArguments = new List<SerializableUAArgument>();
                OutputArguments = new List<SerializableUAArgument>();
            }
            #endregion

            #region Methods

            internal void WriteTo(XmlWriter writer)
            {
                // Node ids are optional elements; when absent on load they stay null and are
                // passed as they are to NodeId.Parse in Create.
                if (MethodId != null)
                {
                    writer.WriteElementString("MethodId", this.MethodId);
                }

                if (ObjectId != null)
                {
                    writer.WriteElementString("ObjectId", this.ObjectId);
                }

                writer.WriteElementString("DisplayName", this.DisplayName);

                // Written even when empty; the reader handles the resulting self-closing element
                // because it only reads an end tag when one is there.
                writer.WriteStartElement("InputArguments");

                foreach (SerializableUAArgument argument in this.InputArguments)
                {
                    writer.WriteStartElement("Argument");
                    argument.WriteTo(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteStartElement("OutputArguments");

                foreach (SerializableUAArgument argument in this.OutputArguments)
                {
                    writer.WriteStartElement("Argument");
                    argument.WriteTo(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Shared by both load contexts. Returns null unless on a Method start tag, reads
            /// MethodId, ObjectId, DisplayName and the two argument lists in any order, discards
            /// unknown elements, and stops after consuming the closing Method tag. Arguments are
            /// appended to the lists created by the private constructor.
            /// </summary>
            private static SerializableUAMethod ReadFrom(XmlReader reader)
            {
                if (reader.Name == "Method" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUAMethod method = new SerializableUAMethod();

                    reader.ReadStartElement("Method");

                    bool readAny;
                    do
                    {
                        readAny = false;

                        if (reader.IsStartElement("MethodId"))
                        {
                            method.MethodId = reader.ReadElementContentAsString();
                            readAny = true;
                        }

                        if (reader.IsStartElement("ObjectId"))
                        {
                            method.ObjectId = reader.ReadElementContentAsString();
                            readAny = true;
                        }

                        if (reader.IsStartElement("DisplayName"))
                        {
                            method.DisplayName = reader.ReadElementContentAsString();
                            readAny = true;
                        }


                        if (reader.IsStartElement("InputArguments"))
                        {
                            reader.ReadStartElement();

                            while (reader.IsStartElement("Argument"))
                            {
                                SerializableUAArgument argumen = SerializableUAArgument.ReadFrom(reader);
                                method.InputArguments.Add(argumen);
                            }

                            if (reader.Name == "InputArguments" && reader.NodeType == XmlNodeType.EndElement)
                            {
                                reader.ReadEndElement();
                            }

                            readAny = true;
                        }

                        if (reader.IsStartElement("OutputArguments"))
                        {
                            reader.ReadStartElement();

                            while (reader.IsStartElement("Argument"))
                            {
                                SerializableUAArgument argumen = SerializableUAArgument.ReadFrom(reader);
                                method.OutputArguments.Add(argumen);
                            }

                            if (reader.Name == "OutputArguments" && reader.NodeType == XmlNodeType.EndElement)
                            {
                                reader.ReadEndElement();
                            }

                            readAny = true;
                        }


                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "Method" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                    return method;
                }
                return null;
            }

            /// <summary>
            /// Session context: only a ClientMethod is built from the parsed ids; nothing is added
            /// to the display tree.
            /// </summary>
            internal static ClientMethod ReadFrom(XmlReader reader, SessionDisplayItem session)
            {
                SerializableUAMethod loadedMethod = ReadFrom(reader);
                if (loadedMethod != null)
                {
                    return loadedMethod.Create(session.Session);
                }
                return null;
            }

            /// <summary>
            /// Subscription context: Create adds the display item to the subscription, and the
            /// serializer is returned so that the method takes a slot in ChildrenItemsReaded and
            /// later indexes stay aligned with ChildrenItems.
            /// </summary>
            internal static SerializableUAMethod ReadFrom(XmlReader reader, SubscriptionDisplayItem subscr)
            {
                SerializableUAMethod loadedMethod = ReadFrom(reader);
                if (loadedMethod != null)
                {
                    loadedMethod.Create(subscr);
                    return loadedMethod;
                }
                return null;
            }

            /// <summary>
            /// The client method from ProjectStructure.CreateMethod is wrapped in a
            /// MethodDisplayItem and added to TempChildrenItems, not ChildrenItems;
            /// SerializableUASubscription.ReadFrom moves it over at the end of the subscription.
            /// Arguments are converted and attached in file order.
            /// </summary>
            internal MethodDisplayItem Create(SubscriptionDisplayItem subscription)
            {
                MethodDisplayItem method = new MethodDisplayItem(ProjectStructure.CreateMethod(subscription.Session.Session, DisplayName, NodeId.Parse(ObjectId), NodeId.Parse(MethodId)), subscription);
                subscription.TempChildrenItems.Add(method);
                subscription.IsExpanded = true;// always

                foreach (SerializableUAArgument argument in InputArguments)
                {
                    method.AddInputArgument(argument.Create());
                }

                foreach (SerializableUAArgument argument in OutputArguments)
                {
                    method.AddOutputArgument(argument.Create());
                }
                return method;
            }

            /// <summary>
            /// Builds the client method without a display item; used for methods stored directly
            /// under a session.
            /// </summary>
            internal ClientMethod Create(ClientSession ses)
            {
                return ProjectStructure.CreateMethod(ses, DisplayName, NodeId.Parse(ObjectId), NodeId.Parse(MethodId));

            }
            #endregion
        }

        /// <summary>
        /// Fields shared by data and event monitored items, with the common part of writing and
        /// reading. The static ReadFrom reads whichever common elements the reader is on and
        /// reports whether it read any, so each derived reader calls it once per pass and its own
        /// elements can be mixed in among the common ones.
        /// </summary>
        private abstract class SerializableUABaseMonitoredItem
        {
            #region Data Serializators Definitions
            protected uint AttributeId;
            protected bool DiscardOldest;
            protected string DisplayName;
            protected string NodeID;
            protected uint QueueSize;
            protected int SamplingInterval;
            /// <summary>
            /// Not set by this class's constructor; each derived constructor copies it from the
            /// item's OwnMonitoredItem.
            /// </summary>
            protected State TargetState;
            protected bool ConnectedIsSampling;
            #endregion

            #region Data Serializators Constructors
            public SerializableUABaseMonitoredItem(BaseMonitoredItemDisplayItem item)
            {
                // Cast to uint for storage and passed back as the attribute id when a data item is
                // rebuilt.
                AttributeId = (uint)item.SelectedAttributeId;
                DiscardOldest = item.DiscardOldest;
                NodeID = item.NodeId;
                QueueSize = item.QueueSize;
                DisplayName = item.Name;
                SamplingInterval = item.SamplingInterval;
                ConnectedIsSampling = item.ConnectedIsSampling;
            }
            /// <summary>
            /// Used when loading; fields keep their defaults until elements are read.
            /// </summary>
            public SerializableUABaseMonitoredItem()
            {
            }
            #endregion

            #region Methods
            /// <summary>
            /// Writes TargetState before ConnectedIsSampling while the reader tests them in the
            /// opposite order; this only costs the reading loop one more pass and gives the same
            /// result.
            /// </summary>
            internal virtual void WriteTo(XmlWriter writer)
            {
                writer.WriteElementString("AttributeId", AttributeId.ToString());

                writer.WriteElementString("DiscardOldest", DiscardOldest.ToString());

                writer.WriteElementString("DisplayName", DisplayName);

                if (NodeID != null)
                {
                    writer.WriteElementString("NodeId", NodeID);
                }

                writer.WriteElementString("QueueSize", QueueSize.ToString());

                writer.WriteElementString("SamplingInterval", SamplingInterval.ToString());

                writer.WriteElementString("TargetState", TargetState.ToString());
                writer.WriteElementString("ConnectedIsSampling", ConnectedIsSampling.ToString());
            }
            /// <summary>
            /// One pass over the common elements in the listed order; elements out of this order
            /// are picked up in the caller's next pass. A malformed number or bool throws and
            /// aborts the load.
            /// </summary>
            internal static bool ReadFrom(XmlReader reader, SerializableUABaseMonitoredItem serializableItem)
            {
                bool returnValue = false;
                if (reader.IsStartElement("AttributeId"))
                {
                    serializableItem.AttributeId = UInt32.Parse(reader.ReadElementContentAsString());
                    returnValue = true;
                }

                if (reader.IsStartElement("DiscardOldest"))
                {
                    serializableItem.DiscardOldest = Boolean.Parse(reader.ReadElementContentAsString());
                    returnValue = true;
                }

                if (reader.IsStartElement("DisplayName"))
                {
                    serializableItem.DisplayName = reader.ReadElementContentAsString();
                    returnValue = true;
                }

                if (reader.IsStartElement("NodeId"))
                {
                    serializableItem.NodeID = reader.ReadElementContentAsString();
                    returnValue = true;
                }
                if (reader.IsStartElement("QueueSize"))
                {
                    serializableItem.QueueSize = UInt32.Parse(reader.ReadElementContentAsString());
                    returnValue = true;
                }

                if (reader.IsStartElement("SamplingInterval"))
                {
                    serializableItem.SamplingInterval = Int32.Parse(reader.ReadElementContentAsString());
                    returnValue = true;
                }

                if (reader.IsStartElement("ConnectedIsSampling"))
                {
                    serializableItem.ConnectedIsSampling = Boolean.Parse(reader.ReadElementContentAsString());
                    returnValue = true;
                }

                if (reader.IsStartElement("TargetState"))
                {
                    serializableItem.TargetState = (State)Enum.Parse(typeof(State), reader.ReadElementContentAsString());
                    returnValue = true;
                }
                return returnValue;
            }
            #endregion
        }

        private class SerializableUAMonitoredItem : SerializableUABaseMonitoredItem
        {
            #region Data Serializators Definitions

            /// <summary>
            /// Written only when not null or empty, and an empty element read back is stored as
            /// null, so an empty range and no range are treated alike.
            /// </summary>
            string IndexRange;

            private SerializableUADataChangeFilter DataChangeFilter;
            /// <summary>
            /// Saved as the LogValues element.
            /// </summary>
            private bool _isCollectingValues;
            #endregion

            #region Data Serializators Constructors
            public SerializableUAMonitoredItem(MonitoredItemDisplayItem item)
                : base(item)
            {
                IndexRange = item.IndexRange;

                // Only a DataChangeFilter is kept; an item with another filter type, or none, is
                // saved and reloaded without a filter.
                DataChangeFilter filter = item.OwnMonitoredItem.Filter as DataChangeFilter;
                if (filter != null)
                {
                    DataChangeFilter = new SerializableUADataChangeFilter(filter);
                }
                // TargetState comes from the client monitored item, not the display item.
                TargetState = item.OwnMonitoredItem.TargetState;

                _isCollectingValues = item.IsCollectingValues;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUAMonitoredItem"/> class.
            /// </summary>
            private SerializableUAMonitoredItem() : base() { }
            #endregion

            #region Methods
            /// <summary>
            /// Rebuilds the client monitored item under the subscription's client subscription from
            /// the parsed node id, name, attribute id and index range, then copies the remaining
            /// settings and the filter. The display item is added to TempChildrenItems, where it
            /// waits until the subscription's closing tag, and IsCollectingValues is set after the
            /// item is constructed.
            /// </summary>
            internal MonitoredItemDisplayItem Create(SubscriptionDisplayItem subscription)
            {
                ClientMonitoredItem clientMonitoredItem = new ClientMonitoredItem(
                    subscription.Subscription,
                    NodeId.Parse(NodeID),
                    DisplayName,
                    AttributeId,
                    IndexRange);

                clientMonitoredItem.DiscardOldest = this.DiscardOldest;

                if (DataChangeFilter != null)
                {
                    clientMonitoredItem.Filter = DataChangeFilter.Create();
                }

                clientMonitoredItem.QueueSize = this.QueueSize;
                clientMonitoredItem.SamplingInterval = this.SamplingInterval;
                clientMonitoredItem.ConnectedIsSampling = this.ConnectedIsSampling;

                MonitoredItemDisplayItem createdMonitoredItem = new MonitoredItemDisplayItem(clientMonitoredItem, subscription);

                subscription.TempChildrenItems.Add(createdMonitoredItem);
                subscription.IsExpanded = true;// always

                createdMonitoredItem.IsCollectingValues = _isCollectingValues;
                return createdMonitoredItem;
            }

            /// <summary>
            /// Common elements first, then IndexRange and DataChangeFilter when present, and
            /// LogValues in every case.
            /// </summary>
            internal override void WriteTo(XmlWriter writer)
            {
                base.WriteTo(writer);

                if (!string.IsNullOrEmpty(IndexRange))
                {
                    writer.WriteElementString("IndexRange", IndexRange);
                }

                if (DataChangeFilter != null)
                {
                    writer.WriteStartElement("DataChangeFilter");
                    DataChangeFilter.WriteTo(writer);
                    writer.WriteEndElement();
                }

                writer.WriteStartElement("LogValues");
                // WriteValue writes a bool as "true" or "false" in lower case; the reader uses
                // Boolean.TryParse, which accepts either case and yields false for anything it
                // cannot parse.
                writer.WriteValue(_isCollectingValues);
                writer.WriteEndElement();
            }

            /// <summary>
            /// Returns null unless the reader is on a MonitoredItem start tag. Reads the whole
            /// element, then creates the display item once all settings are known, and returns the
            /// serializer so SetState can later apply TargetState.
            /// </summary>
            internal static SerializableUAMonitoredItem ReadFrom(XmlReader reader, SubscriptionDisplayItem subscriptionDisplayItem)
            {
                if (reader.Name == "MonitoredItem" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUAMonitoredItem item = new SerializableUAMonitoredItem();

                    reader.ReadStartElement("MonitoredItem");

                    bool readAny;
                    do
                    {
                        readAny = false;
                        readAny = SerializableUABaseMonitoredItem.ReadFrom(reader, item);

                        if (reader.IsStartElement("IndexRange"))
                        {
                            item.IndexRange = reader.ReadElementContentAsString();
                            if (item.IndexRange == string.Empty) item.IndexRange = null;
                            readAny = true;
                        }

                        if (reader.IsStartElement("DataChangeFilter"))
                        {
                            // The IsStartElement test above means the filter reader finds its
                            // start tag and returns a filter.
                            item.DataChangeFilter = SerializableUADataChangeFilter.ReadFrom(reader);
                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "MonitoredItem" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                        if (reader.IsStartElement("LogValues"))
                        {
                            bool parse;
                            Boolean.TryParse(reader.ReadElementContentAsString(), out parse);
                            item._isCollectingValues = parse;
                            readAny = true;
                        }
                    } while (readAny);
                    // Create runs only after the element has been read, so every setting is in
                    // place when the client monitored item is built.
                    item.Create(subscriptionDisplayItem);
                    return item;
                }
                return null;
            }

            /// <summary>
            /// Connects the item unless its saved state is Disconnected; ConnectedKeepSubscriptions
            /// passes true as the second argument, any other state false.
            /// </summary>
            internal void SetState(MonitoredItemDisplayItem monitoredItem)
            {
                if (this.TargetState != State.Disconnected)
                {
                    monitoredItem.OwnMonitoredItem.Connect(false, TargetState == State.ConnectedKeepSubscriptions);
                }
            }
            #endregion
        }

        /// <summary>
        /// Event monitored item: the common fields plus the event select filter and the path of the
        /// selected event type, a list of node ids from that type up through its parents.
        /// </summary>
        private class SerializableUAEventMonitoredItem : SerializableUABaseMonitoredItem
        {
            #region Data Serializators Definitions

            private SerializableUAEventSelectFilter Filter;

            private List<NodeId> PathOfSelectedEventType;

            #endregion

            #region Data Serializators Constructors
            public SerializableUAEventMonitoredItem(EventItemDisplayItem item)
                : base(item)
            {
                TargetState = item.OwnMonitoredItem.TargetState;
                if (item.EventFilter != null)
                {
                    Filter = new SerializableUAEventSelectFilter(item.EventFilter);
                }
                // A path kept from an earlier load, when it has entries, is saved unchanged;
                // otherwise it is rebuilt from the selected filter type. With neither, the path
                // stays null and no EventTypeFilterPath element is written.
                if (item.LoadedFilterTypePath != null && item.LoadedFilterTypePath.Count > 0)
                {
                    PathOfSelectedEventType = item.LoadedFilterTypePath;
                }
                else if (item.SelectedFilterType != null)
                {
                    PathOfSelectedEventType = new List<NodeId>();
                    BuildPath(item.SelectedFilterType);
                }
            }

            /// <summary>
            /// Adds the node's id, then recurses into its parent, so the list runs from the
            /// selected type up to the root: for C under B under A it becomes [C, B, A]. Each
            /// parent has to be an EventFilterDisplayItem or the cast throws.
            /// </summary>
            private void BuildPath(EventFilterDisplayItem item)
            {
                PathOfSelectedEventType.Add(new NodeId(
                                            item.ReferenceDescription.NodeId.Identifier, item.ReferenceDescription.NodeId.NamespaceIndex));

                if (item.Parent != null)
                {
                    BuildPath((EventFilterDisplayItem)item.Parent);
                }
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUAEventMonitoredItem"/> class.
            /// </summary>
            private SerializableUAEventMonitoredItem() : base() { }
            #endregion

            #region Methods
            /// <summary>
            /// Rebuilds the client monitored item from the node id and display name, copies the
            /// common settings and the filter, and adds the display item to TempChildrenItems like
            /// the other children.
            /// </summary>
            internal EventItemDisplayItem Create(SubscriptionDisplayItem subscription)
            {
                ClientMonitoredItem clientMonitoredItem = new ClientMonitoredItem(
                    subscription.Subscription,
                    NodeId.Parse(NodeID),
                    DisplayName,
                    null);
                clientMonitoredItem.DiscardOldest = this.DiscardOldest;
                clientMonitoredItem.QueueSize = this.QueueSize;
                clientMonitoredItem.SamplingInterval = this.SamplingInterval;
                clientMonitoredItem.ConnectedIsSampling = this.ConnectedIsSampling;

                if (Filter != null)
                {
                    clientMonitoredItem.Filter = Filter.Create();
                }

                EventItemDisplayItem createdEventItem = new EventItemDisplayItem(clientMonitoredItem, subscription);

                subscription.TempChildrenItems.Add(createdEventItem);
                subscription.IsExpanded = true;// always

                // Keeping the read path on the item lets a later save write it back unchanged
                // through the LoadedFilterTypePath branch of the constructor.
                createdEventItem.LoadedFilterTypePath = PathOfSelectedEventType;
                return createdEventItem;
            }

            internal override void WriteTo(XmlWriter writer)
            {
                base.WriteTo(writer);
                if (Filter != null)
                {
                    writer.WriteStartElement("EventFilter");
                    Filter.WriteTo(writer);

                    writer.WriteEndElement();
                }

                if (PathOfSelectedEventType != null)
                {
                    writer.WriteStartElement("EventTypeFilterPath");

                    foreach (NodeId nodeId in PathOfSelectedEventType)
                    {
                        // Each node id is written as text and read back with new NodeId(string).
                        writer.WriteElementString("NodeId", nodeId.ToString());
                    }

                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Same loop shape as the data item reader: common elements through the base reader,
            /// then EventFilter and EventTypeFilterPath, unknown elements discarded, ending after
            /// the closing EventMonitoredItem tag. The display item is created only after the whole
            /// element has been read.
            /// </summary>
            internal static SerializableUAEventMonitoredItem ReadFrom(XmlReader reader, OpcClientModelProject.SubscriptionDisplayItem subscriptionDisplayItem)
            {
                if (reader.Name == "EventMonitoredItem" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUAEventMonitoredItem item = new SerializableUAEventMonitoredItem();

                    reader.ReadStartElement("EventMonitoredItem");

                    bool readAny;
                    do
                    {
                        readAny = false;
                        readAny = SerializableUABaseMonitoredItem.ReadFrom(reader, item);


                        if (reader.IsStartElement("EventFilter"))
                        {
                            item.Filter = SerializableUAEventSelectFilter.ReadFrom(reader);

                            readAny = true;
                        }

                        if (reader.IsStartElement("EventTypeFilterPath"))
                        {
                            reader.ReadStartElement();
                            item.PathOfSelectedEventType = new List<NodeId>();
                            while (reader.IsStartElement("NodeId"))
                            {
                                // Path entries are appended in file order, so the saved order from
                                // selected type to root is kept.
                                item.PathOfSelectedEventType.Add(new NodeId(reader.ReadElementContentAsString()));
                            }
                            reader.ReadEndElement();

                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "EventMonitoredItem" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);

                    item.Create(subscriptionDisplayItem);
                    return item;
                }
                return null;
            }

            internal void SetState(EventItemDisplayItem eventItem)
            {
                if (this.TargetState != State.Disconnected)
                {
                    eventItem.OwnMonitoredItem.Connect(false, TargetState == State.ConnectedKeepSubscriptions);
                }
            }
            #endregion
        }

        /// <summary>
        /// The browse settings of a session: direction, subtype and continuation flags, reference
        /// limit, node class mask and an optional reference type id.
        /// </summary>
        private class SerializableUABrowseOptions
        {
            #region Data Serializators Definitions
            private BrowseDirection BrowseDirection;

            private bool ContinueUntilDone;

            private bool IncludeSubtypes;

            private uint MaxReferencesReturned;

            private uint NodeClassMask;

            private NodeId ReferenceTypeId;
            #endregion

            #region Data Serializators Constructors
            public SerializableUABrowseOptions(BrowseDescriptionEx browseOptions)
            {
                MaxReferencesReturned = browseOptions.MaxReferencesReturned;
                BrowseDirection = browseOptions.BrowseDirection;
                ReferenceTypeId = browseOptions.ReferenceTypeId;
                IncludeSubtypes = browseOptions.IncludeSubtypes;
                NodeClassMask = browseOptions.NodeClassMask;
                ContinueUntilDone = browseOptions.ContinueUntilDone;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUABrowseOptions"/> class.
            /// </summary>
            private SerializableUABrowseOptions()
            {
            }
            #endregion

            #region Methods
            internal void WriteTo(XmlWriter writer)
            {
                writer.WriteElementString("BrowseDirection", BrowseDirection.ToString());

                writer.WriteElementString("ContinueUntilDone", ContinueUntilDone.ToString());

                writer.WriteElementString("IncludeSubtypes", IncludeSubtypes.ToString());

                writer.WriteElementString("MaxReferencesReturned", MaxReferencesReturned.ToString());

                // NodeClassMask is written as a decimal number and read back with UInt32.Parse.
                writer.WriteElementString("NodeClassMask", NodeClassMask.ToString());

                // Omitted when null; on load Create then leaves the reference type that a new
                // BrowseDescriptionEx starts with.
                if (ReferenceTypeId != null)
                {
                    writer.WriteElementString("ReferenceTypeId", ReferenceTypeId.ToString());
                }
            }

            /// <summary>
            /// Returns null unless on a BrowseOptions start tag; otherwise reads the settings in
            /// any order, discards unknown elements and stops after the closing tag.
            /// </summary>
            internal static SerializableUABrowseOptions ReadFrom(XmlReader reader)
            {
                if (reader.Name == "BrowseOptions" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUABrowseOptions settings = new SerializableUABrowseOptions();

                    reader.ReadStartElement("BrowseOptions");

                    bool readAny;
                    do
                    {
                        readAny = false;

                        if (reader.IsStartElement("BrowseDirection"))
                        {
                            settings.BrowseDirection = (BrowseDirection)Enum.Parse(typeof(BrowseDirection), reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (reader.IsStartElement("ContinueUntilDone"))
                        {
                            settings.ContinueUntilDone = Boolean.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }
                        if (reader.IsStartElement("IncludeSubtypes"))
                        {
                            settings.IncludeSubtypes = Boolean.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (reader.IsStartElement("MaxReferencesReturned"))
                        {
                            settings.MaxReferencesReturned = UInt32.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (reader.IsStartElement("MaxReferencesReturned"))
                        {
                            settings.MaxReferencesReturned = UInt32.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (reader.IsStartElement("NodeClassMask"))
                        {
                            settings.NodeClassMask = UInt32.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (reader.IsStartElement("ReferenceTypeId"))
                        {
                            // NodeId.Parse throws on text it cannot parse, which aborts the load.
                            settings.ReferenceTypeId = NodeId.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "BrowseOptions" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                    return settings;
                }
                return null;
            }

            /// <summary>
            /// Builds a new BrowseDescriptionEx from the read values.
            /// </summary>
            internal BrowseDescriptionEx Create()
            {
                BrowseDescriptionEx description = new BrowseDescriptionEx();
                description.BrowseDirection = this.BrowseDirection;
                description.ContinueUntilDone = this.ContinueUntilDone;
                description.IncludeSubtypes = this.IncludeSubtypes;
                description.MaxReferencesReturned = this.MaxReferencesReturned;
                description.NodeClassMask = this.NodeClassMask;
                if (this.ReferenceTypeId != null)
                {
                    description.ReferenceTypeId = this.ReferenceTypeId;
                }
                return description;
            }
            #endregion
        }

        /// <summary>
        /// Data change filter: deadband type and value and the trigger.
        /// </summary>
        private class SerializableUADataChangeFilter
        {
            #region Data Serializators Definitions
            private uint DeadbandType;

            private double DeadbandValue;

            private DataChangeTrigger Trigger;
            #endregion

            #region Data Serializators Constructors
            public SerializableUADataChangeFilter(DataChangeFilter filter)
            {
                DeadbandType = filter.DeadbandType;
                DeadbandValue = filter.DeadbandValue;
                Trigger = filter.Trigger;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUADataChangeFilter"/> class.
            /// </summary>
            private SerializableUADataChangeFilter()
            {
            }
            #endregion

            #region Methods

            internal void WriteTo(XmlWriter writer)
            {
                // The deadband type is stored as its number.
                writer.WriteElementString("DeadbandType", DeadbandType.ToString());

                // "r" formats the double so it parses back to the same value, with a decimal
                // point whatever the culture, so the file opens on any machine.
                writer.WriteElementString("DeadbandValue", DeadbandValue.ToString("r", CultureInfo.InvariantCulture));

                writer.WriteElementString("Trigger", Trigger.ToString());
            }

            /// <summary>
            /// Returns null unless on a DataChangeFilter start tag; otherwise reads the three
            /// values in any order and stops after the closing tag. Absent elements leave the field
            /// defaults.
            /// </summary>
            internal static SerializableUADataChangeFilter ReadFrom(XmlReader reader)
            {
                if (reader.Name == "DataChangeFilter" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUADataChangeFilter filter = new SerializableUADataChangeFilter();

                    reader.ReadStartElement("DataChangeFilter");

                    bool readAny;
                    do
                    {
                        readAny = false;

                        if (reader.IsStartElement("DeadbandType"))
                        {
                            filter.DeadbandType = UInt32.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }
                        if (reader.IsStartElement("DeadbandValue"))
                        {
                            // Files saved before hold the saving machine's separator: a comma
                            // is read as the decimal point ("r" writes no group separators).
                            filter.DeadbandValue = Double.Parse(reader.ReadElementContentAsString().Replace(',', '.'), CultureInfo.InvariantCulture);
                            readAny = true;
                        }
                        if (reader.IsStartElement("Trigger"))
                        {
                            // Trigger is written by member name and has to match a
                            // DataChangeTrigger member, or Enum.Parse throws.
                            filter.Trigger = (DataChangeTrigger)Enum.Parse(typeof(DataChangeTrigger), reader.ReadElementContentAsString());
                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "DataChangeFilter" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                    return filter;
                }
                return null;
            }

            /// <summary>
            /// A new DataChangeFilter on each call, so each rebuilt monitored item gets its own
            /// instance.
            /// </summary>
            internal DataChangeFilter Create()
            {
                return new DataChangeFilter()
                {
                    DeadbandType = this.DeadbandType,
                    DeadbandValue = this.DeadbandValue,
                    Trigger = this.Trigger
                };
            }
            #endregion
        }

        /// <summary>
        /// Select clauses of an event filter as (event type id text, property name) pairs; a list
        /// rather than a dictionary, so order is kept and the same type id may appear more than
        /// once.
        /// </summary>
        private class SerializableUAEventSelectFilter
        {
            #region Data Serializators Definitions
            private List<KeyValuePair<string, QualifiedName>> SelectOperandDict;
            #endregion

            #region Data Serializators Constructors
            /// <summary>
            /// Each select operand becomes one pair, with the event type id turned to text and the
            /// property name kept as a QualifiedName.
            /// </summary>
            public SerializableUAEventSelectFilter(EventFilterEx filter)
            {
                SelectOperandDict = new List<KeyValuePair<string, QualifiedName>>();
                foreach (SelectOperandEx selectOperand in filter.SelectOperandList)
                {
                    SelectOperandDict.Add(new KeyValuePair<string, QualifiedName>(
                        selectOperand.EventTypeId.ToString(),
                        selectOperand.PropertyName));
                }
            }

            private SerializableUAEventSelectFilter()
            {
            }
            #endregion

            #region Methods
            internal void WriteTo(XmlWriter writer)
            {
                // Nothing is written for an empty list; such a filter reloads with
                // SelectOperandDict null, which Create turns into a filter without select clauses.
                if (SelectOperandDict.Count > 0)
                {
                    writer.WriteStartElement("SelectOperandList");
                    foreach (var def in SelectOperandDict)
                    {
                        writer.WriteStartElement("SelectOperand");
                        writer.WriteElementString("NodeId", def.Key);
                        writer.WriteElementString("Name", def.Value.Name);
                        // The qualified name is split into its Name and NamespaceIndex, which
                        // ReadSelectList joins again.
                        writer.WriteElementString("NamespaceIndex", def.Value.NamespaceIndex.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }

            /// <summary>
            /// Returns null unless on an EventFilter start tag; otherwise reads SelectOperandList,
            /// discards other elements and stops after the closing EventFilter tag.
            /// </summary>
            internal static SerializableUAEventSelectFilter ReadFrom(XmlReader reader)
            {
                if (reader.Name == "EventFilter" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUAEventSelectFilter filter = new SerializableUAEventSelectFilter();

                    reader.ReadStartElement("EventFilter");

                    bool readAny;
                    do
                    {
                        readAny = false;

                        if (reader.IsStartElement("SelectOperandList"))
                        {
                            reader.ReadStartElement();
                            filter.SelectOperandDict = new List<KeyValuePair<string, QualifiedName>>();

                            // Each SelectOperand's start and end tags are consumed here, and
                            // ReadSelectList reads what lies between.
                            while (reader.IsStartElement("SelectOperand"))
                            {
                                reader.ReadStartElement();

                                ReadSelectList(filter, reader);

                                reader.ReadEndElement();
                            }
                            reader.ReadEndElement();
                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "EventFilter" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                    return filter;
                }
                return null;
            }

            /// <summary>
            /// Reads NodeId, Name and NamespaceIndex in any order within one SelectOperand;
            /// NamespaceIndex defaults to 0 when absent. The pair is added only when both NodeId
            /// and Name were found, so an operand with only a name is dropped.
            /// </summary>
            private static void ReadSelectList(SerializableUAEventSelectFilter filter, XmlReader reader)
            {
                string nodeId = null;
                string name = null;
                UInt16 namespaceIndex = 0;

                bool readAny;
                do
                {
                    readAny = false;
                    if (reader.IsStartElement("NodeId"))
                    {
                        nodeId = reader.ReadElementContentAsString();
                        readAny = true;
                    }
                    if (reader.IsStartElement("Name"))
                    {
                        name = reader.ReadElementContentAsString();
                        readAny = true;
                    }
                    if (reader.IsStartElement("NamespaceIndex"))
                    {
                        // ReadElementContentAsInt throws on text that is not an integer, and the
                        // result is cast to ushort.
                        namespaceIndex = (ushort)reader.ReadElementContentAsInt();
                        readAny = true;
                    }
                } while (readAny);
                if (nodeId != null && name != null)
                {
                    filter.SelectOperandDict.Add(new KeyValuePair<string, QualifiedName>(nodeId, new QualifiedName(name, namespaceIndex)));
                }
            }

            /// <summary>
            /// Adds one select clause per stored pair, in stored order, parsing the key back with
            /// new NodeId(string).
            /// </summary>
            internal EventFilterEx Create()
            {
                EventFilterEx filter = new EventFilterEx();
                if (SelectOperandDict != null)
                {
                    foreach (var operand in SelectOperandDict)
                    {
                        filter.AddSelectClause(new NodeId(operand.Key), operand.Value);
                    }
                }
                return filter;
            }
            #endregion
        }

        /// <summary>
        /// Method argument: name, data type, value rank, description text, optional value and array
        /// dimensions.
        /// </summary>
        private class SerializableUAArgument
        {
            #region Data Serializators Definitions
            private string Name;

            private NodeId DataType;

            private int ValueRank;

            private String Description;

            private object Value;

            private List<uint> ArrayDimensions;
            #endregion

            #region Data Serializators Constructors

            public SerializableUAArgument(global::Opc.Ua.Argument argument)
            {

                this.Name = argument.Name;
                this.DataType = argument.DataType;
                this.ValueRank = argument.ValueRank;
                // The description is stored as the string from ToString; Create wraps it back in a
                // new LocalizedText.
                this.Description = argument.Description.ToString();
                this.Value = argument.Value;
                this.ArrayDimensions = argument.ArrayDimensions;

            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SerializableUAArgument"/> class.
            /// </summary>
            private SerializableUAArgument()
            {
            }
            #endregion

            #region Methods
            internal void WriteTo(XmlWriter writer)
            {
                writer.WriteElementString("Name", this.Name);

                if (this.DataType != null)
                {
                    writer.WriteElementString("DataType", this.DataType.ToString());
                }


                writer.WriteElementString("ValueRank", this.ValueRank.ToString());

                writer.WriteElementString("Description", this.Description);

                // The value is serialized into a separate XML text and embedded as CDATA, so its
                // markup does not mix with the project elements. The CDATA is written only after
                // serialization finished, so a failure leaves no partial output; the text "error"
                // is written instead, which on load cannot be deserialized, is swallowed, and
                // leaves Value null.
                if (this.Value != null)
                {
                    writer.WriteStartElement("Value");
                    try
                    {
                        using (StringWriter tempWriter = new StringWriter())
                        {
                            using (XmlWriter xmlwriter = XmlWriter.Create(tempWriter))
                            {
                                // _valueSerializer is declared for object with no known types, so
                                // the runtime type of every value is named through
                                // OpcUaDataContractResolver.
                                _valueSerializer.WriteObject(xmlwriter, this.Value);
                            }
                            writer.WriteCData(tempWriter.ToString());
                        }

                    }
                    catch (Exception) { writer.WriteString("error"); }
                    writer.WriteEndElement();
                }

                if (this.ArrayDimensions != null)
                {
                    // Dimensions are joined with commas, [2, 3] becoming "2,3"; an empty list
                    // writes an empty element, which the reader turns back into null.
                    writer.WriteElementString("ArrayDimensions", string.Join(",", this.ArrayDimensions));
                }
            }

            /// <summary>
            /// Serializer for values
            /// </summary>
            static DataContractSerializer _valueSerializer = new DataContractSerializer(
                typeof(object),//type of the object to serialize
                                              (IEnumerable<Type>)null,//known types all types must be known
                                              Int32.MaxValue,//MaxItemsInObjectGraph
                                              false,//IgnoreExtendedObjects
                                              true,//SerializeReadOnlyTypes
                                              (IDataContractSurrogate)null, //DataContractSurrogate
                                               new OpcUaDataContractResolver());

            /// <summary>
            /// Returns null unless on an Argument start tag; reads the fields in any order,
            /// discards unknown elements and stops after the closing Argument tag.
            /// </summary>
            internal static SerializableUAArgument ReadFrom(XmlReader reader)
            {
                if (reader.Name == "Argument" && reader.NodeType == XmlNodeType.Element)
                {
                    SerializableUAArgument read = new SerializableUAArgument();
                    reader.ReadStartElement("Argument");
                    string arrayDimensions = null;
                    bool readAny;
                    do
                    {
                        readAny = false;
                        if (reader.IsStartElement("Name"))
                        {
                            read.Name = reader.ReadElementContentAsString();
                            readAny = true;
                        }
                        if (reader.IsStartElement("DataType"))
                        {
                            read.DataType = NodeId.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }
                        if (reader.IsStartElement("ValueRank"))
                        {
                            read.ValueRank = int.Parse(reader.ReadElementContentAsString());
                            readAny = true;
                        }
                        if (reader.IsStartElement("Description"))
                        {
                            read.Description = reader.ReadElementContentAsString();
                            readAny = true;
                        }
                        // The Value element holds one CDATA block written by WriteTo; it is read
                        // as text and parsed with _valueSerializer through a separate reader.
                        if (reader.IsStartElement("Value"))
                        {
                            reader.ReadStartElement();
                            try
                            {
                                // Any failure in parsing the value is swallowed and leaves Value
                                // null; ReadEndElement below still requires the closing Value tag.
                                string tempString = reader.ReadContentAsString();
                                if (tempString != null)
                                {
                                    using (StringReader tempReader = new StringReader(tempString))
                                    using (XmlReader xReader = XmlReader.Create(tempReader))
                                    {
                                        read.Value = _valueSerializer.ReadObject(xReader);
                                    }
                                }
                            }
                            catch (Exception) { }
                            reader.ReadEndElement();
                            readAny = true;
                        }
                        if (reader.IsStartElement("ArrayDimensions"))
                        {
                            arrayDimensions = reader.ReadElementContentAsString();
                            if (!string.IsNullOrEmpty(arrayDimensions))
                            {
                                // Each comma-separated part is parsed with uint.Parse: "2,3" gives
                                // [2, 3]; a part that is not a number throws, which is not caught
                                // here, so the whole load fails.
                                read.ArrayDimensions = new List<uint>(
                                    Array.ConvertAll(arrayDimensions.Split(','), uint.Parse));
                            }
                            readAny = true;
                        }

                        if (!readAny && reader.NodeType == XmlNodeType.Element)
                        {
                            reader.ReadOuterXml(); // Discard unused XML with no side effect.
                            readAny = true;
                        }

                        if (reader.Name == "Argument" && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.ReadEndElement();
                            break;
                        }
                    } while (readAny);
                    return read;
                }
                return null;
            }

            /// <summary>
            /// Builds the Argument through its constructor and sets the value, wrapping the
            /// description text in a new LocalizedText.
            /// </summary>
            internal Argument Create()
            {

                Argument returnValue = new Argument(Name, DataType, ValueRank, Description);
                returnValue.Value = Value;
                returnValue.DataType = DataType;
                returnValue.ValueRank = ValueRank;
                returnValue.Description = new LocalizedText(Description);
                returnValue.Value = Value;
                return returnValue;
            }
            #endregion
        }

        /// <summary>
        /// Lets _valueSerializer write and read values typed only as object. When writing,
        /// TryResolveType names each type by its CLR name, with "[]" replaced by "Array" and "`1"
        /// by "ArrayOf1", in its CLR namespace, and caches the name. When reading, ResolveName
        /// checks that cache first, then looks the name up in the OPC UA core assembly, the Calrito
        /// client assembly or, for the System namespace, the core library.
        /// </summary>
        private class OpcUaDataContractResolver : DataContractResolver
        {
            private static System.Reflection.Assembly _assemblyOpcUaCore;

            private static System.Reflection.Assembly _assemblyCalritoOpcUaClient;

            /// <summary>
            /// Finds both assemblies among those already loaded by a name substring. First throws
            /// when none matches, which fails the type initializer; this runs when
            /// SerializableUAArgument's static _valueSerializer creates its resolver.
            /// </summary>
            static OpcUaDataContractResolver()
            {
                _assemblyOpcUaCore = AppDomain.CurrentDomain
                                             .GetAssemblies()
                                             .First(a => a.FullName.Contains("Opc.Ua.Core"));

                _assemblyCalritoOpcUaClient = AppDomain.CurrentDomain
                                    .GetAssemblies()
                                    .First(a => a.FullName.Contains("Calrito.Opc.Ua.Client"));

            }

            /// <summary>
            /// Short type name to type, filled during writing. The one resolver lives in the static
            /// serializer, so names written earlier in the process stay resolvable in later loads.
            /// Only the name is the key: two types with the same short name in different namespaces
            /// share one entry.
            /// </summary>
            private Dictionary<string, Type> _dictionary = new Dictionary<string, Type>();

            public OpcUaDataContractResolver(): base()
                { }

            public override Type ResolveName(
                string typeName,
                string typeNamespace, 
                Type declaredType, 
                DataContractResolver knownTypeResolver)

            {
                // A cached name is returned without looking at typeNamespace.
                if (_dictionary.ContainsKey(typeName))
                {
                    return _dictionary[typeName];
                }
                // Undoes TryResolveType's renaming. "ArrayOf1" has to be replaced first:
                // "NullableArrayOf1" becomes "Nullable`1", whereas replacing "Array" first would
                // give "Nullable[]Of1". "Int32ArrayArray" becomes "Int32[][]".
                typeName = typeName.Replace("ArrayOf1", "`1");
                typeName = typeName.Replace("Array", "[]");

                // GetType returns null when the core assembly has no such type.
                if (typeNamespace == "Opc.Ua")
                {
                        return _assemblyOpcUaCore.GetType(typeNamespace + "." + typeName);
                }
                else if (typeNamespace.StartsWith("Calrito.Opc.Ua.Client"))
                {
                    // Covers this namespace and any namespace starting with it, all looked up in
                    // the one client assembly.
                    return _assemblyCalritoOpcUaClient.GetType(typeNamespace + "." + typeName);
                }
                else if (declaredType != null && declaredType.IsGenericType)
                {
                    Type genericType = ResolveSystemType(typeNamespace, typeName);
                    return genericType != null ? genericType.MakeGenericType(declaredType.GetGenericArguments()) : null;
                }
                return ResolveSystemType(typeNamespace, typeName);
            }

            /// <summary>
            /// Looks only in the exact System namespace of the core library. Array names are
            /// unwrapped to their innermost element type, which has to be public: "Int32[][]"
            /// returns Int32[][] because Int32 is public, while a non-public System type gives
            /// null. Returns null also when the name is not found.
            /// </summary>
            private static Type ResolveSystemType(string typeNamespace, string typeName)
            {
                if (typeNamespace != "System")
                {
                    return null;
                }
                Type type = typeof(object).Assembly.GetType(typeNamespace + "." + typeName);
                Type elementType = type;
                while (elementType != null && elementType.HasElementType)
                {
                    elementType = elementType.GetElementType();
                }
                return elementType != null && elementType.IsPublic ? type : null;
            }

            /// <summary>
            /// Returns true for every type, so values are named by CLR name and namespace instead
            /// of data contract names. int[] is written as "Int32Array" in "System";
            /// List&lt;int&gt; as "ListArrayOf1" in "System.Collections.Generic", without its
            /// generic arguments. Each name is cached for ResolveName.
            /// </summary>
            public override bool TryResolveType(
                System.Type type,
                System.Type declaredType,
                DataContractResolver knownTypeResolver,
                out XmlDictionaryString typeName,
                out XmlDictionaryString typeNamespace)
            {
                string name = type.Name;
                name = name.Replace("[]", "Array");
                name = name.Replace("`1", "ArrayOf1");

                string space = type.Namespace;
                typeName = new XmlDictionaryString(XmlDictionary.Empty, name, 0);
                typeNamespace = new XmlDictionaryString(XmlDictionary.Empty, space, 0);
                // The first type registered under a short name keeps the entry; later types with
                // the same name are not cached.
                if (!_dictionary.ContainsKey(name))
                {
                    _dictionary.Add(name, type);
                }
                return true;
            }
        }

        #endregion
    }
}
