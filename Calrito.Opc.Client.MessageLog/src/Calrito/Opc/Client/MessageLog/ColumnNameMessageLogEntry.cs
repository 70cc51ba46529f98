namespace Calrito.Opc.Client.MessageLog
{
    /// <summary>
    /// Column names for MessageLogEntries.
    /// </summary>
    public enum ColumnNameMessageLogEntry
    {
        /// <summary>
        /// Default.
        /// </summary>
        None,
        
        /// <summary>
        /// DateOfEntry column.
        /// </summary>
        DateOfEntry,

        /// <summary>
        /// TraceLevel column.
        /// </summary>
        TraceLevels,

        /// <summary>
        /// Trace masks column.
        /// </summary>
        TraceMasks,

        /// <summary>
        /// MessageText column.
        /// </summary>
        MessageText,

        /// <summary>
        /// Thread Id column.
        /// </summary>
        ThreadId,

        /// <summary>
        /// Exception column.
        /// </summary>
        ExceptionMessage
    }
}
