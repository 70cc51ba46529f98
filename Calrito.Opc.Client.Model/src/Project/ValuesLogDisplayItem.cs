namespace Calrito.Opc.Client.Model.Project
{
    using global::Opc.Ua;
    using Calrito.Opc.Client.ControlLibrary.Validation;
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;
    using System;

    public class ValuesLogDisplayItem : BaseDisplayItem
    {
        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public MonitoredItemDisplayItem Parent { get; set; }

        #region Fields
        private string _value;
        private DataValueEx _dataValue;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        private string _toolTipValue;
        /// <summary>
        /// Gets or sets the tooltip value.
        /// </summary>
        /// <value>The value.</value>
        public string ToolTipValue
        {
            get
            {
                return _toolTipValue;
            }
            set
            {
                _toolTipValue = value;
                OnPropertyChanged("ToolTipValue");
            }
        }

        /// <summary>
        /// Gets or sets the DataValue.
        /// </summary>
        /// <value>The DataValue.</value>
        public DataValueEx DataValue
        {
            get { return _dataValue; }
            set
            {
                if (_dataValue != value)
                {
                    _dataValue = value;
                    OnPropertyChanged("DataValue");
                }
            }
        }

        /// <summary>
        /// Gets  DataValue.Code.
        /// </summary>
        /// <value>The DataValue.Code.</value>
        public string Code
        {
            // _dataValue must be set before this is read, or the call throws
            // NullReferenceException; the same applies to StatusCodeTooltip and TimeStamp.
            get { return _dataValue.StatusCode.ToString(); }
        }

        /// <summary>
        /// Gets tooltip for status code
        /// </summary>
        /// <value>The code.</value>
        public string StatusCodeTooltip
        {
            get
            {
                // A status that is not Good is shown as its code, so the overflow and
                // structure-changed bits are examined only for Good values.
                if (!StatusCode.IsGood(_dataValue.StatusCode))
                {
                    return Code;
                }

                // Bit 7 of the status code is the overflow bit; if bits 7 and 15 are both set,
                // only the overflow message is shown.
                if (((_dataValue.StatusCode.Code >> 7) & 1) == 1) // Overflow bit is set ('1'). A value was lost on the server side due to queue overflow.
                {
                    return "Overflow bit is set. A value was lost on the server side due to queue overflow.";
                }

                if (((_dataValue.StatusCode.Code >> 15) & 1) == 1) // Structure Changed bit is set('1').The structure of the data value has changed since the last notification.
                {
                    return "Structure Changed bit is set. The structure of the data value has changed since the last notification";
                }

                return Code;
            }
        }

        /// <summary>
        /// Gets DataValue.TimeStamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public DateTime TimeStamp
        {
            // The source timestamp is converted to local time for display; its Kind decides how
            // ToLocalTime converts it.
            get { return _dataValue.SourceTimestamp.ToLocalTime(); }
        }

        /// <summary>
        /// Gets or sets the sequence no.
        /// </summary>
        /// <value>The sequence no.</value>
        public uint SequenceNo { get; set; }

        /// <summary>
        /// Gets or sets the name of the session.
        /// </summary>
        /// <value>The name of the session.</value>
        public string SessionName { get; set; }

        /// <summary>
        /// Gets or sets the name of the subscription.
        /// </summary>
        /// <value>The name of the subscription.</value>
        public string SubscriptionName { get; set; }
        #endregion Properties
    }
}
