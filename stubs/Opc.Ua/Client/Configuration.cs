// Stand-in for the OPC UA stack (Opc.Ua): the application configuration the client and the in-process server
// read (endpoints, security, certificate stores as directories of DER files) and the certificate validator.
// No message is signed or encrypted here: certificates are kept, trusted and rejected, not used for crypto.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Opc.Ua
{
    public partial class ApplicationConfiguration
    {
        public ApplicationConfiguration()
        {
            ApplicationType = ApplicationType.Client;
            SecurityConfiguration = new SecurityConfiguration();
            TransportQuotas = new TransportQuotas();
            CertificateValidator = new CertificateValidator();
        }

        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public SecurityConfiguration SecurityConfiguration { get; set; }
        public TransportQuotas TransportQuotas { get; set; }
        public ServerConfiguration ServerConfiguration { get; set; }
        public ClientConfiguration ClientConfiguration { get; set; }
        public CertificateValidator CertificateValidator { get; set; }

        /// <summary>Checks that the configuration names the application and fits its type; loads the trust lists and the own certificate.</summary>
        public async Task Validate(ApplicationType applicationType)
        {
            if (string.IsNullOrEmpty(ApplicationName)) throw ServiceResultException.Create(StatusCodes.BadConfigurationError, "ApplicationName must be specified.");
            if (applicationType != ApplicationType.Client && ServerConfiguration == null) throw ServiceResultException.Create(StatusCodes.BadConfigurationError, "ServerConfiguration must be specified.");
            if (applicationType == ApplicationType.Client && ClientConfiguration == null) ClientConfiguration = new ClientConfiguration();
            await CertificateValidator.Update(SecurityConfiguration);
            CertificateIdentifier own = SecurityConfiguration == null ? null : SecurityConfiguration.ApplicationCertificate;
            if (own != null) own.Certificate = await own.Find(true);
        }

        /// <summary>
        /// Returns a new context and ignores TransportQuotas, unlike the stack, where the message
        /// context takes its encoding limits from the configuration's transport quotas.
        /// </summary>
        public ServiceMessageContext CreateMessageContext() { return new ServiceMessageContext(); }
    }

    public class TransportQuotas
    {
        public int OperationTimeout { get; set; } = 120000;
    }

    public class ServerSecurityPolicy
    {
        public MessageSecurityMode SecurityMode { get; set; } = MessageSecurityMode.None;
        public string SecurityPolicyUri { get; set; } = SecurityPolicies.None;
        public byte SecurityLevel { get; set; }
    }

    public class ServerSecurityPolicyCollection : List<ServerSecurityPolicy> { }

    public class ServerConfiguration
    {
        /// <summary>The endpoint URLs the server answers on (opc.tcp://host:port/path).</summary>
        public StringCollection BaseAddresses { get; set; } = new StringCollection();
        public ServerSecurityPolicyCollection SecurityPolicies { get; set; } = new ServerSecurityPolicyCollection();
        public UserTokenPolicyCollection UserTokenPolicies { get; set; } = new UserTokenPolicyCollection();
        public StringCollection ServerCapabilities { get; set; } = new StringCollection { "DA" };
    }

    public class ClientConfiguration
    {
        public int DefaultSessionTimeout { get; set; } = 60000;
        public StringCollection WellKnownDiscoveryUrls { get; set; } = new StringCollection { "opc.tcp://{0}:4840" };
    }

    public class SecurityConfiguration
    {
        public CertificateIdentifier ApplicationCertificate { get; set; } = new CertificateIdentifier();
        public CertificateTrustList TrustedPeerCertificates { get; set; } = new CertificateTrustList();
        public CertificateTrustList TrustedIssuerCertificates { get; set; } = new CertificateTrustList();
        public CertificateStoreIdentifier RejectedCertificateStore { get; set; }
        public bool AutoAcceptUntrustedCertificates { get; set; }
    }

    /// <summary>Where certificates are kept: a directory (the only store type here).</summary>
    public class CertificateStoreIdentifier
    {
        public string StorePath { get; set; }

        public ICertificateStore OpenStore() { return new DirectoryCertificateStore(StorePath); }
    }

    public class CertificateTrustList : CertificateStoreIdentifier { }

    /// <summary>The application's own certificate: given, or found by thumbprint or subject in its store.</summary>
    public class CertificateIdentifier : CertificateStoreIdentifier
    {
        public string SubjectName { get; set; }
        public string Thumbprint { get; set; }
        public X509Certificate2 Certificate { get; set; }

        public async Task<X509Certificate2> Find(bool needPrivateKey)
        {
            if (Certificate != null || string.IsNullOrEmpty(StorePath)) return Certificate;
            X509Certificate2Collection certificates = await OpenStore().Enumerate();
            return certificates.Cast<X509Certificate2>().FirstOrDefault(c => (Thumbprint == null || c.Thumbprint == Thumbprint)
                && (SubjectName == null || c.Subject.Contains(SubjectName)) && (!needPrivateKey || c.HasPrivateKey));
        }
    }

    public interface ICertificateStore : IDisposable
    {
        Task<X509Certificate2Collection> Enumerate();
        Task<X509Certificate2Collection> FindByThumbprint(string thumbprint);
        Task Add(X509Certificate2 certificate, string password = null);
        Task<bool> Delete(string thumbprint);
    }

    /// <summary>A certificate store in a directory: certs/THUMBPRINT.der, and private/THUMBPRINT.pfx for certificates with a key.</summary>
    public class DirectoryCertificateStore : ICertificateStore
    {
        private readonly string m_certs;
        private readonly string m_private;

        public DirectoryCertificateStore(string storePath)
        {
            if (string.IsNullOrEmpty(storePath)) throw new ArgumentException("A directory store needs a path.", "storePath");
            m_certs = Path.Combine(storePath, "certs");
            m_private = Path.Combine(storePath, "private");
        }

        public Task<X509Certificate2Collection> Enumerate()
        {
            X509Certificate2Collection certificates = new X509Certificate2Collection();
            if (System.IO.Directory.Exists(m_certs))
            {
                foreach (string file in System.IO.Directory.GetFiles(m_certs, "*.der").OrderBy(f => f))
                {
                    string key = Path.Combine(m_private, Path.GetFileNameWithoutExtension(file) + ".pfx");
                    certificates.Add(File.Exists(key) ? new X509Certificate2(key, string.Empty, X509KeyStorageFlags.Exportable) : new X509Certificate2(File.ReadAllBytes(file)));
                }
            }
            return Task.FromResult(certificates);
        }

        public async Task<X509Certificate2Collection> FindByThumbprint(string thumbprint)
        {
            X509Certificate2Collection certificates = await Enumerate();
            return new X509Certificate2Collection(certificates.Cast<X509Certificate2>().Where(c => string.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase)).ToArray());
        }

        public Task Add(X509Certificate2 certificate, string password = null)
        {
            System.IO.Directory.CreateDirectory(m_certs);
            // A certificate whose thumbprint is already in the store is overwritten without error
            // here, while the stack's directory store refuses a duplicate; the stack also names
            // its files by subject and thumbprint, not by thumbprint alone.
            File.WriteAllBytes(Path.Combine(m_certs, certificate.Thumbprint + ".der"), certificate.RawData);
            if (certificate.HasPrivateKey)
            {
                System.IO.Directory.CreateDirectory(m_private);
                File.WriteAllBytes(Path.Combine(m_private, certificate.Thumbprint + ".pfx"), certificate.Export(X509ContentType.Pfx, password ?? string.Empty));
            }
            return Task.FromResult(0);
        }

        public Task<bool> Delete(string thumbprint)
        {
            string file = Path.Combine(m_certs, thumbprint + ".der");
            bool found = File.Exists(file);
            if (found) File.Delete(file);
            string key = Path.Combine(m_private, thumbprint + ".pfx");
            if (File.Exists(key)) File.Delete(key);
            return Task.FromResult(found);
        }

        public void Dispose() { }
    }

    /// <summary>Trusts the certificates of the trusted stores; others are refused and kept in the rejected store.</summary>
    public class CertificateValidator
    {
        private SecurityConfiguration m_configuration = new SecurityConfiguration();
        private HashSet<string> m_trusted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public async Task Update(SecurityConfiguration configuration)
        {
            m_configuration = configuration ?? new SecurityConfiguration();
            HashSet<string> trusted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (CertificateStoreIdentifier store in new[] { m_configuration.TrustedPeerCertificates, m_configuration.TrustedIssuerCertificates })
            {
                if (store == null || string.IsNullOrEmpty(store.StorePath)) continue;
                foreach (X509Certificate2 certificate in await store.OpenStore().Enumerate()) trusted.Add(certificate.Thumbprint);
            }
            m_trusted = trusted;
        }

        /// <summary>
        /// Trust in this stub is only whether the thumbprint was in a trusted store at the last
        /// Update. Unlike the stack's validator, it builds no chain, checks no validity dates or
        /// revocation, and raises no validation event for the application.
        /// </summary>
        public void Validate(X509Certificate2 certificate)
        {
            if (certificate == null || m_trusted.Contains(certificate.Thumbprint) || m_configuration.AutoAcceptUntrustedCertificates) return;
            CertificateStoreIdentifier rejected = m_configuration.RejectedCertificateStore;
            if (rejected != null && !string.IsNullOrEmpty(rejected.StorePath)) rejected.OpenStore().Add(new X509Certificate2(certificate.RawData)).Wait();
            throw ServiceResultException.Create(StatusCodes.BadCertificateUntrusted, "Certificate is not trusted: {0}", certificate.Subject);
        }
    }

    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; } = 120000;

        public static EndpointConfiguration Create(ApplicationConfiguration configuration)
        {
            return new EndpointConfiguration { OperationTimeout = configuration != null && configuration.TransportQuotas != null ? configuration.TransportQuotas.OperationTimeout : 120000 };
        }
    }

    /// <summary>An endpoint the client connects to: its description and the settings for the connection.</summary>
    public class ConfiguredEndpoint
    {
        /// <summary>
        /// The collection argument is ignored in this stub. The stack's ConfiguredEndpoint keeps it
        /// as the collection the endpoint belongs to.
        /// </summary>
        public ConfiguredEndpoint(object collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            Description = description;
            Configuration = configuration ?? new EndpointConfiguration();
        }

        public EndpointDescription Description { get; private set; }
        public EndpointConfiguration Configuration { get; private set; }
    }
}
