using System;
using System.ComponentModel;


namespace Calrito.Opc.Client.UIModel.MVVM
{
    #region NotifyPropertyChanged
    /// <summary>
    ///  base class for implementing the INotifyPropertyChanged
    /// </summary>
    [Serializable]
    public abstract class NotifyPropertyChangedObject :
        INotifyPropertyChanged
    {
        /// <summary>
        /// Invoked when a property value changes
        /// </summary>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy guards against a handler being removed between the null check and the
            // call, which would otherwise cause a NullReferenceException.
            var ev = PropertyChanged;

            if (ev != null)
            {
                var args = new PropertyChangedEventArgs(propertyName);
                ev(this, args);
            }
        }

    }
    #endregion
}
