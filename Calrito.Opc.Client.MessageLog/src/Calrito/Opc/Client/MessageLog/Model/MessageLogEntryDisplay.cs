/*
 * Holds one message log entry for display: its timestamp, thread id, message text, trace masks, a
 * display name for the mask, and a selection flag. The class is serializable and derives from a
 * property-change notifier, but only IsSelected raises a change notification. The other setters
 * store their values silently, so bound views see changes to them only when they read the values
 * again.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using Calrito.Opc.Client.UIModel.MVVM;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Interfaces;

namespace Calrito.Opc.Client.MessageLog.Model
{
    [Serializable]
    public class MessageLogEntryDisplay : NotifyPropertyChangedObject, IMessageLogEntryDisplay
    {
        #region Fields

        private DateTime _dateOfEntry;
        private int _threadId;
        private string _messageText;
        private bool _isSelected;
        private TraceMasks _traceMasks;
        private string _traceMaskDisplayName;

        #endregion

        #region Construction

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances during
        /// deserialization.
        /// </summary>
        public MessageLogEntryDisplay() { }

        #endregion

        #region IMessageLogEntryDisplay members

        public DateTime DateOfEntry
        {
            get
            {
                return _dateOfEntry;
            }
            set
            {
                _dateOfEntry = value;
            }
        }

        public int ThreadId
        {
            get
            {
                return _threadId;
            }
            set
            {
                _threadId = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the UI-only selection flag out of XML output, so a deserialized entry
        /// starts unselected.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The equality check suppresses redundant notifications, so setting the same value
                // twice raises at most one event.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public string MessageText
        {
            get
            {
                return _messageText;
            }
            set
            {
                _messageText = value;
            }
        }

        public TraceMasks TraceMasks
        {
            get
            {
                return _traceMasks;
            }
            set
            {
                _traceMasks = value;
            }
        }

        /// <summary>
        /// This name is set independently of TraceMasks, and nothing here keeps the two consistent.
        /// </summary>
        public string TraceMaskDisplayName
        {
            get
            {
                return _traceMaskDisplayName;
            }
            set
            {
                _traceMaskDisplayName = value;
            }
        }

        #endregion
    }
}
