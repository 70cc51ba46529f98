/*
 * Wraps an OPC UA endpoint description with display-ready fields and a validation result. The copy
 * constructor copies the base fields and pulls in the server's application details. It then maps
 * the policy URI to a display name and the encoding support to a list, and adds an anonymous token
 * policy when none exist. Next it derives a discovery URL, and last it stores Validate's message
 * in Error. A separate event-args class carries an endpoint collection to handlers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    public class EndpointDescriptionEx : EndpointDescription
    {
        public EndpointDescriptionEx()
        {
            /* do nothing */
        }

        /// <summary>
        /// A null description returns at once and leaves every added property at its default, so
        /// Encoding and Error stay null rather than an empty list and an empty string.
        /// </summary>
        public EndpointDescriptionEx(EndpointDescription endpointDescription)
        {
            if (endpointDescription == null)
            {
                return;
            }

            base.EndpointUrl = endpointDescription.EndpointUrl;
            base.ProxyUrl = endpointDescription.ProxyUrl;
            base.SecurityLevel = endpointDescription.SecurityLevel;
            base.SecurityMode = endpointDescription.SecurityMode;
            base.SecurityPolicyUri = endpointDescription.SecurityPolicyUri;
            base.Server = endpointDescription.Server;
            base.ServerCertificate = endpointDescription.ServerCertificate;
            base.TransportProfileUri = endpointDescription.TransportProfileUri;
            base.UserIdentityTokens = endpointDescription.UserIdentityTokens;

            // Application fields are taken only when a server description is present, and
            // ApplicationName stays null when the server has no name.
            if (endpointDescription.Server != null)
            {
                if (endpointDescription.Server.ApplicationName != null)
                {
                    this.ApplicationName = endpointDescription.Server.ApplicationName.Text;
                }

                this.ApplicationType = endpointDescription.Server.ApplicationType;
                this.ApplicationUri = endpointDescription.Server.ApplicationUri;
                this.ProductUri = endpointDescription.Server.ProductUri;
            }

            // SecurityPolicy must be set before Validate runs, because Validate reports a
            // non-empty policy URI whose display-name lookup yields null as an invalid format.
            if (!string.IsNullOrEmpty(endpointDescription.SecurityPolicyUri))
            {
                this.SecurityPolicy = SecurityPolicies.GetDisplayName(endpointDescription.SecurityPolicyUri);
            }

            // None maps to XML only, Required to binary only, and Optional to binary then XML. Any
            // other value leaves the list empty.
            this.Encoding = new List<MessageEncoding>();
            switch (endpointDescription.EncodingSupport)
            {
                case BinaryEncodingSupport.None:
                    {
                        this.Encoding.Add(MessageEncoding.Xml);
                        break;
                    }

                case BinaryEncodingSupport.Required:
                    {
                        this.Encoding.Add(MessageEncoding.Binary);
                        break;
                    }

                case BinaryEncodingSupport.Optional:
                    {
                        this.Encoding.Add(MessageEncoding.Binary);
                        this.Encoding.Add(MessageEncoding.Xml);
                        break;
                    }

                default:
                    break;
            }

            // An endpoint that lists no token policies gets one anonymous policy, so the
            // collection holds at least one entry afterwards.
            if (base.UserIdentityTokens.Count == 0)
            {
                base.UserIdentityTokens.Add(new UserTokenPolicy() { TokenType = UserTokenType.Anonymous });
            }

            // The discovery URL does not depend on validation. Validate runs last so that it sees
            // every field set above.
            this.DiscoveryEndpointUrl = this.GetDiscoveryUrl(base.EndpointUrl);
            Error = Validate();
        }

        public string SecurityPolicy { get; set; }

        public string DiscoveryEndpointUrl { get; set; }

        public List<MessageEncoding> Encoding { get; set; }

        public string ApplicationName { get; set; }

        public ApplicationType? ApplicationType { get; set; }

        public string ApplicationUri { get; set; }

        public string ProductUri { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// Validates an endpoint description.
        /// </summary>
        /// <returns>The error message</returns>
        private string Validate()
        {
            // Checks run in three independent groups: the URL and a null policy; then an empty or
            // unknown policy, the security mode and the server; then the transport and the
            // certificate. A failure in a later group overwrites an earlier message, so a null
            // EndpointUrl together with an empty TransportProfileUri reports only the transport
            // message.
            string errorMessage = null;
            if (base.EndpointUrl == null)
            {
                errorMessage = "EndpointUrl is null.";
            }
            else if (base.EndpointUrl == string.Empty)
            {
                errorMessage = "EndpointUrl is empty.";
            }
            else if (base.SecurityPolicyUri == null)
            {
                errorMessage = "SecurityPolicy is null.";
            }

            if (base.SecurityPolicyUri == string.Empty)
            {
                errorMessage = "SecurityPolicy is empty.";
            }
            else if (!string.IsNullOrEmpty(base.SecurityPolicyUri) && this.SecurityPolicy == null)
            {
                errorMessage = string.Format("Invalid format for Endpoint SecurityPolicyUri='{0}'.", base.SecurityPolicyUri);
            }
            else if (base.SecurityMode == MessageSecurityMode.Invalid)
            {
                errorMessage = "Endpoint SecurityMode is Invalid.";
            }
            else if (base.Server == null)
            {
                errorMessage = "The Endpoint Server Description is null.";
            }
            else
            {
                // The server counts as empty if it equals a default ApplicationDescription, or one
                // whose name is a LocalizedText with null text, so both ways of leaving the name
                // unset are caught.
                ApplicationDescription emptyServer = new ApplicationDescription();
                if (base.Server.IsEqual(emptyServer))
                {
                    errorMessage = "The Endpoint Server Description is empty.";
                }

                emptyServer.ApplicationName = new LocalizedText((string)null);
                if (base.Server.IsEqual(emptyServer))
                {
                    errorMessage = "The Endpoint Server Description is empty.";
                }
                else if (base.Server.ApplicationType == global::Opc.Ua.ApplicationType.Client)
                {
                    errorMessage = "The Endpoint Server ApplicationType is set as Client.";
                }
                else if (base.Server.ApplicationType == global::Opc.Ua.ApplicationType.DiscoveryServer)
                {
                    errorMessage = "The Endpoint Server ApplicationType is set as DiscoveryServer.";
                }
                else if (string.IsNullOrEmpty(base.Server.ApplicationUri))
                {
                    errorMessage = "The Endpoint Server ApplicationUri is null or empty.";
                }
                else if (base.Server.DiscoveryUrls == null || base.Server.DiscoveryUrls.Count == 0)
                {
                    errorMessage = "The Endpoint Server DiscoveryUrls is empty.";
                }
            }

            // Reaching the scheme test needs EndpointUrl to be non-null; a null URL with a valid
            // transport profile skips it.
            if (string.IsNullOrEmpty(base.TransportProfileUri))
            {
                errorMessage = "The Endpoint TransportProfileUri is null or empty.";
            }
            else if (!Uri.IsWellFormedUriString(base.TransportProfileUri, UriKind.RelativeOrAbsolute))
            {
                errorMessage = string.Format("Invalid format for Endpoint TransportProfileUri='{0}'.", base.TransportProfileUri);
            }
            else if (base.EndpointUrl != null)
            {
                // The URL prefix decides support, not the profile URI. Only URLs that start with
                // the library's opc.tcp or https scheme constants pass, even though the message
                // quotes the profile URI.
                bool isTCP = base.EndpointUrl.StartsWith(Utils.UriSchemeOpcTcp);
                bool isHttps = base.EndpointUrl.StartsWith(Utils.UriSchemeHttps);

                if (!isTCP && !isHttps)
                {
                    errorMessage = string.Format("TransportProfileUri: {0} is not supported.", base.TransportProfileUri);
                }
                else if (base.Server != null && base.ServerCertificate != null && base.ServerCertificate.Length > 0)
                {
                    // When a certificate is present, the application URI embedded in it must match
                    // the server's ApplicationUri exactly, using an ordinal, case-sensitive
                    // comparison.
                    X509Certificate2 serverCertificate = CertificateFactory.Create(base.ServerCertificate, true);
                    string applicationURI = X509Utils.GetApplicationUriFromCertificate(serverCertificate);
                    if (!string.Equals(base.Server.ApplicationUri, applicationURI))
                    {
                        errorMessage = "Endpoint Server ApplicationUri is not the same with ServerCertificate ApplicationUri.";
                    }
                }
            }

            // Success yields an empty string rather than null, so an empty Error means the
            // endpoint passed. Failures are also traced at error level.
            if (errorMessage != null)
            {
                Utils.Trace(Utils.TraceMasks.Error, "EndpointDescription.ValidateEndpoint : {0}", new object[] { errorMessage });
                return errorMessage;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the description information of the discovery endpoint.
        /// </summary>
        private string GetDiscoveryUrl(string endpointUrl)
        {
            // Prefers a server discovery URL whose scheme matches the endpoint URL. Otherwise it
            // falls back to the first listed URL, or to null when none are listed.
            StringCollection discoveryUrls = null;

            if (base.Server != null)
            {
                discoveryUrls = base.Server.DiscoveryUrls;
            }

            try
            {
                if (!string.IsNullOrEmpty(endpointUrl))
                {
                    Uri uri = new Uri(endpointUrl);

                    if (discoveryUrls == null || discoveryUrls.Count == 0)
                    {
                        if (uri.Scheme != Utils.UriSchemeOpcTcp)
                        {
                            return string.Format(CultureInfo.InvariantCulture, "{0}/discovery", uri);
                        }

                        return endpointUrl;
                    }

                    string scheme = uri.Scheme.EndsWith(":") ? uri.Scheme : uri.Scheme + ":";

                    for (int ii = 0; ii < discoveryUrls.Count; ii++)
                    {
                        if (discoveryUrls[ii].StartsWith(scheme, StringComparison.Ordinal))
                        {
                            return discoveryUrls[ii];
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // A malformed endpoint URL makes the Uri constructor throw. The error is traced
                // and the fallback below applies.
                Utils.Trace(exception, "EndpointDescription.GetDiscoveryUrl");
            }

            // Reached when the endpoint URL is null or empty, when no listed URL shares its
            // scheme, or when parsing failed.
            if (discoveryUrls == null || discoveryUrls.Count == 0)
            {
                return null;
            }

            return discoveryUrls[0];
        }
    }

    /// <summary>
    /// Endpoint event handler.
    /// </summary>
    public class EndpointsDescriptionEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the collection exactly as passed in, which may be null.
        /// </summary>
        private EndpointDescriptionCollection m_endpoints;

        /// <summary>
        /// constructor of event handler for action on endpoints.
        /// </summary>
        /// <param name="endpoints">is the list of endpoints</param>
        public EndpointsDescriptionEventArgs(EndpointDescriptionCollection endpoints)
        {
            m_endpoints = endpoints;
        }

        /// <summary>
        /// Gets the end point.
        /// </summary>
        /// <value>The endpoint.</value>
        public EndpointDescriptionCollection Endpoints
        {
            get
            {
                return m_endpoints;
            }
        }
    }
}
