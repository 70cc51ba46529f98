using Opc.Ua;
using System.Runtime.Serialization;
using System.Security;
using System.Xml.Serialization;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// Specifies the settings used by the UA client to connect to a GDS.
    /// </summary> 
    [DataContract(Namespace = Namespaces.OpcUaConfig)]
    public class GdsConnectionConfiguration
    {        
        #region DataMembers
        /// <summary>
        /// The URL of the GDS.
        /// </summary>
        [DataMember(Order = 1, IsRequired = false)]
        public string GdsUrl { get; set; }

        /// <summary>
        /// The security mode for the communication channel.
        /// </summary>
        [DataMember(Order = 2, IsRequired = false)]
        public global::Opc.Ua.MessageSecurityMode MessageSecurityMode { get; set; }

        /// <summary>
        /// The security policy to use for the communication channel.
        /// </summary>
        [DataMember(Order = 3, IsRequired = false)]
        public SecurityPolicy SecurityPolicy { get; set; }

        /// <summary>
        /// The encoding to use for GDS messages.
        /// </summary>
        [DataMember(Order = 4, IsRequired = false)]
        public MessageEncoding MessageEncoding { get; set; }

        /// <summary>
        /// The languages that the client prefers for user facing information.
        /// </summary>
        [DataMember(Name="PreferredLocales", Order = 5, IsRequired = false)]
        public StringCollection PreferredLocales { get; set; }
        #endregion
        #region Public Members

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsConnectionConfiguration"/> class.
        /// </summary>
        public GdsConnectionConfiguration()
        {
            // The constructor and the deserializing hook share one setup routine, so defaults are
            // the same whether the object is built in code or read from configuration.
            Initialize();
        }
        /// <summary>
        /// Initializes the object during deserialization.
        /// </summary>
        [OnDeserializing]
        private void Initialize(StreamingContext context) => Initialize();

        /// <summary>
        /// Left empty, every property keeps its type default: null for the URL and the locale list,
        /// and the zero value of each enum. Code reading the settings must handle a null
        /// PreferredLocales.
        /// </summary>
        private void Initialize()
        {
        }

        #endregion
    }
}
