namespace Calrito.Opc.Client.Model.Project
{
    using Calrito.Opc.Client.UIModel.MVVM;
    using Calrito.Opc.Ua.Client;
    using System;
    using System.Collections.Generic;
    using global::Opc.Ua;

    /// <summary>
    /// This class is used that items in a list in the UI to recieve Event Data.
    /// </summary>
    public class EventsLogDisplayItem : BaseDisplayItem
    {
        #region Private Fields

        /// <summary>
        /// Parent of selected property
        /// </summary>
        private EventItemDisplayItem _parent;

        /// <summary>
        /// List with filter clauses
        /// </summary>
        private List<Variant> _variants;

        /// <summary>
        /// ClauseList from EventFilter
        /// </summary>
        private IList<SelectOperandEx> _operands;

        /// <summary>
        /// Property EventId
        /// </summary>
        private String _eventId;

        /// <summary>
        /// Property a EventType
        /// </summary>
        private String _eventType;
        /// <summary>
        /// EventType browsename
        /// </summary>
        private String _eventTypeName;

        /// <summary>
        /// Property Source
        /// </summary>
        private String _sourceName;

        /// <summary>
        /// Property Time
        /// </summary>
        private DateTime _time;

        /// <summary>
        /// Property Message
        /// </summary>
        private String _message;

        /// <summary>
        /// Property Severity
        /// </summary>
        private String _severity;

        /// <summary>
        /// Is set date true
        /// </summary>
        private Boolean _isTimeSet = false;
        #endregion


        /// <summary>
        /// Each variant at index i belongs to select operand i, so the fields must arrive in the
        /// same order as SelectOperandList.
        /// </summary>
        public EventsLogDisplayItem(EventItemDisplayItem parent, List<Variant> variants)
        {
            this._parent = parent;
            this._variants = variants;
            // The operands are read when the event arrives, so a filter changed afterwards is not
            // applied to events already logged.
            this._operands = this._parent.EventFilter.SelectOperandList;
            for(int i = 0; i < this.SelectedOperands.Count; i++)
            {
                // Fields are matched by browse name only, so operands with other names are kept in
                // Variants but get no property of their own.
                switch (this.SelectedOperands[i].PropertyName.Name)
                {
                    case "EventId":
                        this._eventId = this._variants[i].ToString();
                        break;
                    case "EventType":
                        this._eventType = this._variants[i].ToString();
                        // The raw type id is turned into a readable name through the session's
                        // browse handler, which needs a live session.
                        this._eventTypeName = this.Parent.OwnMonitoredItem.Subscription.Session.BrowseHandler.GetNodeName(this._eventType);
                        break;
                    case "SourceName":
                        this._sourceName = this._variants[i].ToString();
                        break;
                    case "Time":    // Represents DateTime
                        // Server times are converted to local time for display; an empty value is
                        // not DateTime, so the cast throws.
                        this._time = ((DateTime)this._variants[i].Value).ToLocalTime(); 
                        // IsTimeSet tells an event with no Time field apart from the default
                        // DateTime value.
                        this._isTimeSet = true;
                        break;
                    case "Message":
                        // LocalizedText shows only its text, without the locale.
                        if (this._variants[i].Value is LocalizedText)
                        {
                            this._message = ((LocalizedText)this._variants[i].Value).Text;
                        }
                        else
                        {
                            this._message = this._variants[i].ToString();
                        }
                        break;
                    case "Severity":
                        this._severity = this._variants[i].ToString();
                        break;
                }
            }
        }

        #region Public Properties
        public EventItemDisplayItem Parent
        {
            get
            {
                return this._parent;
            }
        }
        /// <summary>
        /// Property a List with the variants
        /// </summary>
        public List<Variant> Variants
        {
            get
            {
                return this._variants;
            }
        }

        /// <summary>
        /// Property a List with the Filters
        /// </summary>
        public IList<SelectOperandEx> SelectedOperands
        {
            get
            {
                return this._operands;
            }
        }

        /// <summary>
        /// EventId as identifier
        /// </summary>
        public String EventId
        {
            get
            {
                return this._eventId;
            }
        }

        /// <summary>
        /// Type Event
        /// </summary>
        public String EventType
        {
            get
            {
                return this._eventType;
            }
        }

        public string EventTypeName
        {
            get
            {
                return this._eventTypeName;
            }
        }

        /// <summary>
        /// Source name
        /// </summary>
        public String SourceName
        {
            get
            {
                return this._sourceName;
            }
        }

        /// <summary>
        /// Static Date message
        /// </summary>
        public DateTime Time
        {
            get
            {
                return this._time;
            }
        }

        /// <summary>
        /// Message to display
        /// </summary>
        public String Message
        {
            get
            {
                return this._message;
            }
        }

        /// <summary>
        /// Severity of Event
        /// </summary>
        public String Severity
        {
            get
            {
                return this._severity;
            }
        }

        /// <summary>
        /// Is Time an set datetime
        /// </summary>
        public bool IsTimeSet
        {
            get
            {
                return this._isTimeSet;
            }
        }
        #endregion
    }
}
