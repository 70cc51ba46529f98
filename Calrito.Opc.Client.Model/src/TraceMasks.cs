/*
 * Flags that classify log messages. Every member other than None and All is a distinct power of
 * two, so masks combine with bitwise OR.
 */
namespace Calrito.Opc.Client.Model
{
    using System;

    /// <summary>
    /// Trace masks used to classify log messages
    /// </summary>
    [Flags]
    public enum TraceMasks
    {
        None = 0,
        Error = 1,
        Information = 2,
        StackTrace = 4,
        Service = 8,
        ServiceDetail = 16,
        Operation = 32,
        OperationDetail = 64,
        StartStop = 128,
        ExternalSystem = 256,
        Security = 512,
        Exception = 1024,
        Warning = 2048,
        CalritoOpcUaClient = 4096,
        Critical = 8192,
        Uncertain = 16384,
        Browsing = 32768,
        ConfigFileLoad = 65536,
        /// <summary>
        /// All is int.MaxValue, which sets every bit below the sign bit and so includes every other
        /// member.
        /// </summary>
        All = 2147483647
    }
}
