/*
 * A checkable option for a flags enumeration: a display name, an integer value and an IsChecked
 * flag that raises a change notification only when the flag actually changes.
 */
namespace Calrito.Opc.Client.Model.Project
{
    using Calrito.Opc.Client.UIModel.MVVM;

    public class FlagsEnumValueOption : NotifyPropertyChangedObject
    {
        public string DisplayName { get; set; }
        public int Value { get; set; }
        
        private bool _isChecked = false;
        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                if (this._isChecked != value)
                {
                    this._isChecked = value;
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
