#region Using Directives

using Opc.Ua;

#endregion

namespace Calrito.Opc.Ua.Sdk.Sample.Controls
{
    /// <summary>
    /// An aggregate the server offers for processed reads, as an entry of the aggregate list.
    /// </summary>
    public class AvailableAggregate
    {
        public NodeId NodeId { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The list shows the display name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
