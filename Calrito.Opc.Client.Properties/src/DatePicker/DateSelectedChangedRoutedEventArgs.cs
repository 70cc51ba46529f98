namespace Calrito.Opc.Client.Properties.DatePicker {
    using System;
    using System.Windows;

    /// <summary>
    /// DateSelectedChangedRoutedEventArgs class.
    /// </summary>
    public class DateSelectedChangedRoutedEventArgs : RoutedEventArgs {
        /// <summary>
        /// Initializes a new instance of the .DateSelectedChangedRoutedEventArgs class.
        /// </summary>
        /// <param name = "routedEvent">The routed event.</param>
        public DateSelectedChangedRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }

        /// <summary>
        /// Gets or sets the new date.
        /// </summary>
        /// <value>The new date.</value>
        public DateTime NewDate { get; set; }

        /// <summary>
        /// Gets or sets the old date.
        /// </summary>
        /// <value>The old date.</value>
        public DateTime OldDate { get; set; }
    }
}
