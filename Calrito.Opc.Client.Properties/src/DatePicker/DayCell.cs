namespace Calrito.Opc.Client.Properties.DatePicker {
    using Calrito.Opc.Client.UIModel.MVVM;

    /// <summary>
    /// DayCell class.
    /// </summary>
    public class DayCell : NotifyPropertyChangedObject {
        private readonly int dayNumber;
        private readonly int monthNumber;
        private readonly int yearNumber;
        /// <summary>
        /// Cells start enabled and outside the current month until the owner sets either flag.
        /// </summary>
        private bool isEnabled = true;
        private bool isInCurrentMonth;

        /// <summary>
        /// Initializes a new instance of the .DayCell class.
        /// </summary>
        /// <param name = "day">The day.</param>
        /// <param name = "month">The month.</param>
        /// <param name = "year">The year.</param>
        public DayCell(int day, int month, int year) {
            // Day, month and year are stored as given, with no check that they form a real date.
            this.dayNumber = day;
            this.monthNumber = month;
            this.yearNumber = year;
        }

        /// <summary>
        /// Gets the day number.
        /// </summary>
        /// <value>The day number.</value>
        public int DayNumber {
            get { return this.dayNumber; }
        }

        /// <summary>
        /// Gets the month number.
        /// </summary>
        /// <value>The month number.</value>
        public int MonthNumber {
            get { return this.monthNumber; }
        }

        /// <summary>
        /// Gets the year number.
        /// </summary>
        /// <value>The year number.</value>
        public int YearNumber {
            get { return this.yearNumber; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled {
            get { return this.isEnabled; }
            set {
                // The change is raised even when the value is unchanged, so bound cells always
                // refresh.
                this.isEnabled = value;
                base.OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in current month.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in current month; otherwise, <c>false</c>.
        /// </value>
        public bool IsInCurrentMonth {
            get { return this.isInCurrentMonth; }
            set {
                // The change is raised on every set, like IsEnabled, so styling for days outside
                // the month updates.
                this.isInCurrentMonth = value;
                base.OnPropertyChanged("IsInCurrentMonth");
            }
        }
    }
}
