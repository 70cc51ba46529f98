// Stand-in for the OPC UA stack (Opc.Ua): formatting, deep comparison and tracing helpers, service results
// and the exception that carries a status code.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Opc.Ua
{
    public static partial class Utils
    {
        public const string UriSchemeOpcTcp = "opc.tcp";
        public const string UriSchemeHttps = "https";

        /// <summary>The default discovery URLs of a host (format with the host name): OPC UA TCP first.</summary>
        public static readonly string[] DiscoveryUrls = { "opc.tcp://{0}:4840", "https://{0}:4843" };

        /// <summary>The trace categories the code names; their bits match those of the client's own mask.</summary>
        public static class TraceMasks
        {
            public const int Error = 1;
            public const int Information = 2;
            public const int ExternalSystem = 256;
        }

        public static string Format(string text, params object[] args) { return string.Format(CultureInfo.InvariantCulture, text, args); }

        public static void Trace(string format, params object[] args) { Trace(TraceMasks.Information, format, args); }
        public static void Trace(int traceMask, string format, params object[] args) { Tracing.Instance.Raise(traceMask, format, args, null); }
        public static void Trace(Exception e, string format, params object[] args) { Tracing.Instance.Raise(TraceMasks.Error, format, args, e); }

        /// <summary>Replaces "localhost" in a URL with this computer's name.</summary>
        public static string ReplaceLocalhost(string uri)
        {
            int index = uri == null ? -1 : uri.IndexOf("localhost", StringComparison.OrdinalIgnoreCase);
            return index < 0 ? uri : uri.Substring(0, index) + System.Net.Dns.GetHostName() + uri.Substring(index + "localhost".Length);
        }

        /// <summary>A copy of a value: arrays element by element, ICloneable values by Clone; other values are immutable and shared.</summary>
        public static object Clone(object value)
        {
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType) for (int ii = 0; ii < array.Length; ii++) copy.SetValue(Clone(array.GetValue(ii)), ii);
                return copy;
            }
            ICloneable cloneable = value as ICloneable;
            return cloneable != null && !(value is string) ? cloneable.Clone() : value;
        }

        /// <summary>Compares two values deeply: arrays and lists element by element, encodeables by IsEqual, XML by its text.</summary>
        public static bool IsEqual(object value1, object value2)
        {
            if (ReferenceEquals(value1, value2)) return true;
            if (value1 == null || value2 == null) return false;
            if (value1 is IEncodeable encodeable) return value2 is IEncodeable other && encodeable.IsEqual(other);
            if (value1 is XmlElement xml) return value2 is XmlElement otherXml && xml.OuterXml == otherXml.OuterXml;
            if (value1 is IList list1 && value2 is IList list2 && !(value1 is string))
            {
                return list1.Count == list2.Count && list1.Cast<object>().Zip(list2.Cast<object>(), IsEqual).All(b => b);
            }
            return value1.Equals(value2);
        }
    }

    /// <summary>The base of the client's service callers: checks that a response matches its request.</summary>
    public class ClientBase
    {
        /// <summary>Fails with BadUnexpectedError unless the response has one result per request.</summary>
        public static void ValidateResponse(IList response, IList request)
        {
            if (response == null || request == null || response.Count != request.Count)
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The response does not have one result per request.");
            }
        }

        /// <summary>Fails with BadUnexpectedError when diagnostics are returned but not one per request.</summary>
        public static void ValidateDiagnosticInfos(DiagnosticInfoCollection response, IList request)
        {
            if (response != null && response.Count > 0 && (request == null || response.Count != request.Count))
            {
                throw new ServiceResultException(StatusCodes.BadUnexpectedError, "The response does not have one diagnostic per request.");
            }
        }
    }

    /// <summary>The trace events that Utils.Trace raises.</summary>
    public class Tracing
    {
        public static readonly Tracing Instance = new Tracing();

        public event EventHandler<TraceEventArgs> TraceEventHandler;

        internal void Raise(int traceMask, string format, object[] args, Exception exception)
        {
            EventHandler<TraceEventArgs> handler = TraceEventHandler;
            if (handler != null) handler(this, new TraceEventArgs(traceMask, format, args, exception));
        }
    }

    public class TraceEventArgs : EventArgs
    {
        public TraceEventArgs(int traceMask, string format, object[] arguments, Exception exception)
        {
            TraceMask = traceMask; Format = format; Arguments = arguments; Exception = exception;
        }

        public int TraceMask { get; private set; }
        public string Format { get; private set; }
        public object[] Arguments { get; private set; }
        public Exception Exception { get; private set; }
    }

    /// <summary>The result of an operation: a status code and a text.</summary>
    public class ServiceResult
    {
        public static readonly ServiceResult Good = new ServiceResult(StatusCodes.Good);

        public ServiceResult(StatusCode code) : this(code, null) { }
        public ServiceResult(StatusCode code, string localizedText) { StatusCode = code; LocalizedText = localizedText; }

        public StatusCode StatusCode { get; private set; }
        public string LocalizedText { get; private set; }

        public static bool IsGood(ServiceResult result) { return result == null || StatusCode.IsGood(result.StatusCode); }
        public static bool IsBad(ServiceResult result) { return result != null && StatusCode.IsBad(result.StatusCode); }

        public override string ToString() { return LocalizedText ?? StatusCode.ToString(); }
    }

    /// <summary>An exception that carries an OPC UA status code.</summary>
    public class ServiceResultException : Exception
    {
        public ServiceResultException(uint statusCode) : this(statusCode, null) { }
        public ServiceResultException(uint statusCode, string message) : this(statusCode, message, null) { }
        public ServiceResultException(uint statusCode, string message, Exception innerException)
            : base(message ?? StatusCodes.GetBrowseName(statusCode), innerException)
        {
            StatusCode = statusCode;
        }

        public uint StatusCode { get; private set; }
        public ServiceResult Result { get { return new ServiceResult(StatusCode, Message); } }

        public static ServiceResultException Create(uint code, string format, params object[] args)
        {
            return new ServiceResultException(code, Utils.Format(format, args));
        }
    }
}
