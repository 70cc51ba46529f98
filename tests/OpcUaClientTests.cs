/*
 * Tests the client toolkit's DecoderHelper over the stack's binary, XML and JSON decoders, and the
 * checks and defaults of EndpointDescriptionEx. Context registers two test structures, and helper
 * methods write extension objects by hand as XML text, binary bytes or JSON text, which each test
 * decodes through DecoderHelper. TestNested decodes its field through DecoderHelper again, so
 * nesting several of them builds the deep inputs used against MaxEncodingNestingLevels. The
 * endpoint tests start from one valid EndpointDescription and break one field per case.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Calrito.Opc.Ua.Client;
using Opc.Ua;
using Xunit;

namespace Calrito.Opc.Client.Tests
{
    /// <summary>The client toolkit's DecoderHelper over the stack's decoders, and EndpointDescriptionEx.</summary>
    public class OpcUaClientTests
    {
        private const string TestNs = "urn:test";
        private const string Uax = Namespaces.OpcUaXsd;

        /// <summary>A custom structure (type i=5001, binary encoding i=5002, XML encoding i=5003 in urn:test).</summary>
        [DataContract(Namespace = TestNs)]
        public class TestPoint : IEncodeable
        {
            public int X;
            public string Name;
            public ExpandedNodeId TypeId { get { return new ExpandedNodeId(5001u, TestNs); } }
            public ExpandedNodeId BinaryEncodingId { get { return new ExpandedNodeId(5002u, TestNs); } }
            public ExpandedNodeId XmlEncodingId { get { return new ExpandedNodeId(5003u, TestNs); } }
            public void Decode(IDecoder decoder)
            {
                // Fields are read under urn:test, and the namespace is popped afterwards so the
                // caller finds the decoder's namespace stack as it left it.
                decoder.PushNamespace(TestNs);
                X = decoder.ReadInt32("X");
                Name = decoder.ReadString("Name");
                decoder.PopNamespace();
            }
            public bool IsEqual(IEncodeable other) { return other is TestPoint p && p.X == X && p.Name == Name; }
        }

        /// <summary>A structure whose field is an extension object, decoded through DecoderHelper (type i=5011, encodings 5012/5013).</summary>
        [DataContract(Namespace = TestNs)]
        public class TestNested : IEncodeable
        {
            public ExtensionObject Inner;
            public ExpandedNodeId TypeId { get { return new ExpandedNodeId(5011u, TestNs); } }
            public ExpandedNodeId BinaryEncodingId { get { return new ExpandedNodeId(5012u, TestNs); } }
            public ExpandedNodeId XmlEncodingId { get { return new ExpandedNodeId(5013u, TestNs); } }
            public void Decode(IDecoder decoder)
            {
                decoder.PushNamespace(TestNs);
                // Decoding the field through DecoderHelper lets a TestNested hold another
                // extension object, so chains of them form the deep inputs of the nesting-limit
                // tests.
                Inner = DecoderHelper.DecodeExtensionObject(decoder, "Inner");
                decoder.PopNamespace();
            }
            public bool IsEqual(IEncodeable other) { return other is TestNested n && Utils.IsEqual(n.Inner, Inner); }
        }

        private static ServiceMessageContext Context(uint maxNesting = 200)
        {
            var context = new ServiceMessageContext { MaxEncodingNestingLevels = maxNesting };
            // urn:test is appended after the standard OPC UA namespace at index 0, so it gets
            // index 1, which the hand-written ids name as ns=1 or Namespace 1.
            context.NamespaceUris.Append(TestNs);
            context.Factory.AddEncodeableType(typeof(TestPoint));
            context.Factory.AddEncodeableType(typeof(TestNested));
            return context;
        }

        private static XmlDecoder Xml(string fields, ServiceMessageContext context)
        {
            var document = new XmlDocument();
            // The default namespace and the ua prefix are both declared on the root, so the
            // snippets can use unprefixed structure elements and ua: extension-object elements.
            document.LoadXml("<Root xmlns=\"" + TestNs + "\" xmlns:ua=\"" + Uax + "\">" + fields + "</Root>");
            return new XmlDecoder(document.DocumentElement, context);
        }

        private static string XmlExtensionObject(string field, uint encodingId, string body)
        {
            // The identifier is the encoding id, not the type id: XmlExtensionObject("Value",
            // 5003, body) gives ns=1;i=5003, and the decoding tests expect the TypeId 5001 back.
            return "<" + field + "><ua:TypeId><ua:Identifier>ns=1;i=" + encodingId + "</ua:Identifier></ua:TypeId><ua:Body>" + body + "</ua:Body></" + field + ">";
        }

        /// <summary>An extension object in the binary encoding: a four-byte NodeId in namespace 1, then the body with its length.</summary>
        private static byte[] BinaryExtensionObject(ushort encodingId, Action<BinaryWriter> writeBody)
        {
            var body = new MemoryStream();
            writeBody(new BinaryWriter(body));
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // Writes the four-byte NodeId form marker, namespace byte 1 and the 16-bit id. Then
            // 0x01 marks a binary body, followed by its Int32 length and its bytes.
            writer.Write((byte)0x01); writer.Write((byte)1); writer.Write(encodingId);
            writer.Write((byte)0x01); writer.Write((int)body.Length); writer.Write(body.ToArray());
            return stream.ToArray();
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            // OPC UA binary strings carry an Int32 byte count before the UTF-8 bytes.
            writer.Write(Encoding.UTF8.GetByteCount(value)); writer.Write(Encoding.UTF8.GetBytes(value));
        }

        private static IDecoder Decoder(string encoding, ServiceMessageContext context)
        {
            switch (encoding)
            {
                case "binary":
                    // The TestPoint body is Int32 7 and then the string "seven", the same X and
                    // Name as the XML and JSON cases.
                    return new BinaryDecoder(BinaryExtensionObject(5002, w => { w.Write(7); WriteString(w, "seven"); }), context);
                case "xml":
                    return Xml(XmlExtensionObject("Value", 5003, "<TestPoint><X>7</X><Name>seven</Name></TestPoint>"), context);
                default:
                    // The JSON case names the type id 5001 rather than an encoding id, yet all
                    // three cases are expected to yield the same result.
                    return new JsonDecoder("{\"Value\":{\"TypeId\":{\"Id\":5001,\"Namespace\":1},\"Body\":{\"X\":7,\"Name\":\"seven\"}}}", context);
            }
        }

        [Theory]
        [InlineData("binary")]
        [InlineData("xml")]
        [InlineData("json")]
        public void DecodesARegisteredStructureFromEachEncoding(string encoding)
        {
            ExtensionObject value = DecoderHelper.DecodeExtensionObject(Decoder(encoding, Context()), "Value");

            TestPoint point = Assert.IsType<TestPoint>(value.Body);
            Assert.Equal(7, point.X);
            Assert.Equal("seven", point.Name);
            // Whichever id the input carried, 5002, 5003 or 5001, the TypeId comes out as the data
            // type id 5001.
            Assert.Equal(new ExpandedNodeId(5001u, TestNs), value.TypeId);
        }

        [Fact]
        public void DecodesAnArrayOfNestedExtensionObjectsFromXml()
        {
            // Two array elements, each a TestNested (5013) around a TestPoint (5003) with X and
            // Name set to 1 and p1, then 2 and p2.
            string items = string.Concat(new[] { 1, 2 }.Select(i => XmlExtensionObject("ua:ExtensionObject", 5013,
                "<TestNested>" + XmlExtensionObject("Inner", 5003, "<TestPoint><X>" + i + "</X><Name>p" + i + "</Name></TestPoint>") + "</TestNested>")));

            ExtensionObjectCollection values = DecoderHelper.DecodeExtensionObjectArray(Xml("<Items>" + items + "</Items>", Context()), "Items");

            // Element order is kept, and both nested levels are decoded to their registered types.
            Assert.Equal(new[] { "p1", "p2" }, values.Select(v => ((TestPoint)((TestNested)v.Body).Inner.Body).Name));
        }

        [Fact]
        public void BinaryStopsAtTheNestingLimit()
        {
            Func<int, byte[]> nested = null;
            // Each level wraps the one below as the body of a TestNested binary extension object,
            // so nested(6) is six of them around an innermost fixed sequence.
            nested = depth => depth == 0
                ? new byte[] { 0x00, 0x00, 0x00 }
                : BinaryExtensionObject(5012, w => w.Write(nested(depth - 1)));
            // A limit of three against six levels stops the decode partway.
            var decoder = new BinaryDecoder(nested(6), Context(maxNesting: 3));

            var error = Assert.Throws<ServiceResultException>(() => DecoderHelper.DecodeExtensionObject(decoder, "Value"));

            Assert.Equal(StatusCodes.BadEncodingLimitsExceeded, error.StatusCode);
        }

        [Fact]
        public void JsonStopsAtTheNestingLimit()
        {
            string json = "{\"TypeId\":{\"Id\":5001,\"Namespace\":1},\"Body\":{\"X\":1}}";
            // Five TestNested layers around one TestPoint make six extension objects, against a
            // limit of three.
            for (int ii = 0; ii < 5; ii++) json = "{\"TypeId\":{\"Id\":5011,\"Namespace\":1},\"Body\":{\"Inner\":" + json + "}}";
            var decoder = new JsonDecoder("{\"Value\":" + json + "}", Context(maxNesting: 3));

            var error = Assert.Throws<ServiceResultException>(() => DecoderHelper.DecodeExtensionObject(decoder, "Value"));

            Assert.Equal(StatusCodes.BadEncodingLimitsExceeded, error.StatusCode);
        }

        [Fact]
        public void XmlKeepsTheBodyOfAnUnknownTypeAsXml()
        {
            var decoder = Xml(XmlExtensionObject("Value", 9999, "<Unknown><A>1</A></Unknown>"), Context());

            ExtensionObject value = DecoderHelper.DecodeExtensionObject(decoder, "Value");

            // 9999 is not registered, so the body stays the raw XmlElement and the TypeId is kept
            // as given.
            Assert.Equal("Unknown", Assert.IsAssignableFrom<XmlElement>(value.Body).LocalName);
            Assert.Equal(new ExpandedNodeId(9999u, TestNs), value.TypeId);
        }

        [Fact]
        public void XmlExtensionObjectWithoutBodyKeepsItsTypeId()
        {
            var decoder = Xml("<Value><ua:TypeId><ua:Identifier>ns=1;i=5003</ua:Identifier></ua:TypeId></Value>", Context());

            ExtensionObject value = DecoderHelper.DecodeExtensionObject(decoder, "Value");

            // A TypeId without a Body decodes to an extension object with a null body rather than
            // failing.
            Assert.Null(value.Body);
            Assert.Equal(new ExpandedNodeId(5003u, TestNs), value.TypeId);
        }

        private static EndpointDescription Endpoint(string policyUri)
        {
            // Each validation case below breaks one field of this otherwise valid endpoint.
            return new EndpointDescription
            {
                EndpointUrl = "opc.tcp://localhost:4840/test",
                SecurityMode = MessageSecurityMode.SignAndEncrypt,
                SecurityPolicyUri = policyUri,
                TransportProfileUri = Profiles.UaTcpTransport,
                Server = new ApplicationDescription
                {
                    ApplicationName = new LocalizedText("Test Server"),
                    ApplicationUri = "urn:test:server",
                    ApplicationType = ApplicationType.Server,
                    DiscoveryUrls = new StringCollection { "https://localhost:4843/", "opc.tcp://localhost:4840/" }
                }
            };
        }

        [Fact]
        public void EndpointWithAKnownPolicyIsValidAndFilledIn()
        {
            var endpoint = new EndpointDescriptionEx(Endpoint(SecurityPolicies.Basic256Sha256));

            // Error is an empty string, not null, when every check passes.
            Assert.Equal(string.Empty, endpoint.Error);
            // The policy URI is reduced to its short name after the '#'.
            Assert.Equal("Basic256Sha256", endpoint.SecurityPolicy);
            Assert.Equal(MessageEncoding.Binary, endpoint.Encoding.Single());
            Assert.Equal("Test Server", endpoint.ApplicationName);
            // The opc.tcp discovery URL is picked although the https one is listed first.
            Assert.Equal("opc.tcp://localhost:4840/", endpoint.DiscoveryEndpointUrl);
            // No tokens were set on the source, yet a single anonymous token is expected.
            Assert.Equal(UserTokenType.Anonymous, endpoint.UserIdentityTokens.Single().TokenType);
        }

        [Theory]
        [InlineData("policy", "Invalid format for Endpoint SecurityPolicyUri='http://example.org/UA/SecurityPolicy#Unknown'.")]
        [InlineData("client", "The Endpoint Server ApplicationType is set as Client.")]
        [InlineData("nourls", "The Endpoint Server DiscoveryUrls is empty.")]
        [InlineData("http", "TransportProfileUri: http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary is not supported.")]
        public void EndpointValidationNamesTheBrokenRule(string fault, string error)
        {
            // The other cases use the None policy, so only their own fault is reported.
            EndpointDescription source = Endpoint(fault == "policy" ? "http://example.org/UA/SecurityPolicy#Unknown" : SecurityPolicies.None);
            if (fault == "client") source.Server.ApplicationType = ApplicationType.Client;
            if (fault == "nourls") source.Server.DiscoveryUrls.Clear();
            // The URL becomes http while the transport profile stays UA TCP, and the error names
            // that profile.
            if (fault == "http") source.EndpointUrl = "http://localhost:4840/test";

            var endpoint = new EndpointDescriptionEx(source);

            Assert.Equal(error, endpoint.Error);
        }
    }
}
