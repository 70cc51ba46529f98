namespace Calrito.Opc.Client.Model.Interfaces
{
    using System;

    /// <summary>
    /// Display item for the message log 
    /// </summary>
    public interface IMessageLogEntryDisplay
    {
        /// <summary>
        /// Gets the date of entry.
        /// </summary>
        /// <value>The date of entry.</value>
        DateTime DateOfEntry { get; }

        /// <summary>
        /// Gets or sets the thread id
        /// </summary>
        /// <value>The thread id.</value>
        int ThreadId { get; set; }

        /// <summary>
        /// Gets or sets if it is selected
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the message text.
        /// </summary>
        /// <value>The message text.</value>
        string MessageText { get; set; }

        /// <summary>
        /// Gets or sets the tracemasks.
        /// </summary>
        /// <value>The tracemasks.</value>
        TraceMasks TraceMasks { get; set; }

        /// <summary>
        /// Gets or sets the display name for the tracemask.
        /// </summary>
        /// <value>The tracemasks display name.</value>
        string TraceMaskDisplayName { get; set; }
    }
}
