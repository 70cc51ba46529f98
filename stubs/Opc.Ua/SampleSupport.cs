// Stand-in for the OPC UA stack (Opc.Ua): the pieces that the older sample parts use beside the client and
// server: the Annotation history structure, the current application configuration (Opc.Ua.Configuration),
// the documentation file lookup, and the test data generator (Opc.Ua.Test).
using System;
using System.IO;
using System.Text;

namespace Opc.Ua
{
    /// <summary>A note on a historical value (Part 11): who wrote it, when, and what.</summary>
    public class Annotation
    {
        public string Message { get; set; }
        public string UserName { get; set; }
        public DateTime AnnotationTime { get; set; }
    }

    public partial class ApplicationConfiguration
    {
        /// <summary>The application's help file, relative to the current or the application's directory.</summary>
        public string DocumentationFilePath { get; set; }
    }

    public static partial class Utils
    {
        /// <summary>
        /// The full path of an existing file: as given, else (with checkCurrentDirectory) in the current or the
        /// application's directory. A missing file is created with createAlways, fails with throwOnError, else gives null.
        /// </summary>
        public static string GetAbsoluteFilePath(string filePath, bool checkCurrentDirectory, bool throwOnError, bool createAlways)
        {
            if (string.IsNullOrEmpty(filePath)) return null;
            if (File.Exists(filePath)) return Path.GetFullPath(filePath);
            if (checkCurrentDirectory && !Path.IsPathRooted(filePath))
            {
                foreach (string directory in new[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory })
                {
                    string path = Path.Combine(directory, filePath);
                    if (File.Exists(path)) return Path.GetFullPath(path);
                }
            }
            if (createAlways)
            {
                File.Create(filePath).Dispose();
                return Path.GetFullPath(filePath);
            }
            if (throwOnError) throw ServiceResultException.Create(StatusCodes.BadConfigurationError, "File does not exist: {0}", filePath);
            return null;
        }
    }
}

namespace Opc.Ua.Configuration
{
    /// <summary>The running application; setting an instance's configuration makes it the current one.</summary>
    public class ApplicationInstance
    {
        private ApplicationConfiguration m_configuration;

        public static ApplicationConfiguration CurrentApplicationConfiguration { get; private set; }

        public ApplicationConfiguration ApplicationConfiguration
        {
            get { return m_configuration; }
            set { m_configuration = value; CurrentApplicationConfiguration = value; }
        }
    }
}

namespace Opc.Ua.Test
{
    /// <summary>A source of random numbers for the generator; the sample passes none.</summary>
    public interface IRandomSource { }

    /// <summary>Random values of the scalar built-in types, from the system's random numbers.</summary>
    public class DataGenerator
    {
        private readonly Random m_random = new Random();

        public DataGenerator(IRandomSource random) { }

        /// <summary>A number from 0 to max.</summary>
        private int Next(int max) { return m_random.Next(max + 1); }

        private byte[] NextBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int ii = 0; ii < count; ii++) bytes[ii] = GetRandomByte();
            return bytes;
        }

        public byte GetRandomByte() { return (byte)Next(byte.MaxValue); }

        /// <summary>A random value of the built-in type; null for the types that are no plain values (Null, Variant, DataValue ...).</summary>
        public object GetRandom(BuiltInType builtInType)
        {
            byte[] bytes = NextBytes(8);
            switch (builtInType)
            {
                case BuiltInType.Boolean: return (bytes[0] & 1) != 0;
                case BuiltInType.SByte: return (sbyte)bytes[0];
                case BuiltInType.Byte: return bytes[0];
                case BuiltInType.Int16: return BitConverter.ToInt16(bytes, 0);
                case BuiltInType.UInt16: return BitConverter.ToUInt16(bytes, 0);
                case BuiltInType.Int32: return BitConverter.ToInt32(bytes, 0);
                case BuiltInType.UInt32: return BitConverter.ToUInt32(bytes, 0);
                case BuiltInType.Int64: return BitConverter.ToInt64(bytes, 0);
                case BuiltInType.UInt64: return BitConverter.ToUInt64(bytes, 0);
                case BuiltInType.Float: return (float)(BitConverter.ToInt32(bytes, 0) / 1000.0);
                case BuiltInType.Double: return BitConverter.ToInt32(bytes, 0) / 1000.0;
                case BuiltInType.String: return RandomText(1 + bytes[0] % 16);
                case BuiltInType.DateTime: return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(BitConverter.ToUInt32(bytes, 0));
                case BuiltInType.Guid: return new Guid(NextBytes(16));
                case BuiltInType.ByteString: return NextBytes(bytes[0] % 16);
                case BuiltInType.NodeId: return new NodeId(BitConverter.ToUInt32(bytes, 0), (ushort)(bytes[4] % 2));
                case BuiltInType.ExpandedNodeId: return new ExpandedNodeId(BitConverter.ToUInt32(bytes, 0), (ushort)(bytes[4] % 2));
                case BuiltInType.StatusCode: return new StatusCode((uint)(bytes[0] % 3) << 30);
                case BuiltInType.QualifiedName: return new QualifiedName(RandomText(1 + bytes[0] % 16), (ushort)(bytes[4] % 2));
                case BuiltInType.LocalizedText: return new LocalizedText(RandomText(1 + bytes[0] % 16));
            }
            return null;
        }

        private string RandomText(int length)
        {
            StringBuilder text = new StringBuilder();
            for (int ii = 0; ii < length; ii++) text.Append((char)('a' + Next(25)));
            return text.ToString();
        }
    }
}
