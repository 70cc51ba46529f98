// Stand-in for the OPC UA stack (Opc.Ua): loading a DER certificate and reading the application URI that
// OPC UA Part 6 puts into its subject alternative name.
using System.Security.Cryptography.X509Certificates;

namespace Opc.Ua
{
    public static class CertificateFactory
    {
        /// <summary>Loads a DER-encoded certificate.</summary>
        public static X509Certificate2 Create(byte[] encodedData, bool useCache) { return new X509Certificate2(encodedData); }
    }

    public static class X509Utils
    {
        private const string SubjectAltNameOid = "2.5.29.17";

        /// <summary>The first URI in the certificate's subject alternative name (the application URI), or null.</summary>
        public static string GetApplicationUriFromCertificate(X509Certificate2 certificate)
        {
            foreach (X509Extension extension in certificate.Extensions)
            {
                if (extension.Oid.Value != SubjectAltNameOid) continue;
                byte[] data = extension.RawData;
                int position = 0;
                if (data.Length < 2 || data[position++] != 0x30) return null;
                int end = ReadLength(data, ref position) + position;
                while (position < end && position < data.Length)
                {
                    byte tag = data[position++];
                    int length = ReadLength(data, ref position);
                    if (tag == 0x86) return System.Text.Encoding.ASCII.GetString(data, position, length);
                    position += length;
                }
            }
            return null;
        }

        /// <summary>Reads a DER length (short or long form).</summary>
        private static int ReadLength(byte[] data, ref int position)
        {
            int first = data[position++];
            if (first < 0x80) return first;
            int length = 0;
            for (int ii = 0; ii < (first & 0x7F); ii++) length = (length << 8) | data[position++];
            return length;
        }
    }
}
