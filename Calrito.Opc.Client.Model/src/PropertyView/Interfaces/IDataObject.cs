namespace Calrito.Opc.Client.Model.PropertyView.Interfaces
{
    using System;

    /// <summary>
    /// An object whose properties are shown on the property grid; the sender of its property events.
    /// </summary>
    public interface IDataObject : IDisposable
    {
    }
}
