namespace Calrito.Opc.Client.Model.Interfaces
{
    /// <summary>
    /// Set the controll used for edit type of control
    /// </summary>
    public enum ControlTypes
    {
        /// <summary>
        /// These values select which editor a property uses when it is edited.
        /// </summary>
        Text,
        Combo,
        ComboWithCheck,
        TextBox,
        CheckBox,
        DropDownMenu
    }
}
