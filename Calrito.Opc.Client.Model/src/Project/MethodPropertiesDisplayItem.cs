/*
 * A MethodDisplayItem for a method given by session and NodeIds without a subscription: it never
 * marks a session modified and reads arguments without connection checks.
 */
namespace Calrito.Opc.Client.Model.Project
{
    using Calrito.Opc.Ua.Client;
    using global::Opc.Ua;

    public class MethodPropertiesDisplayItem : MethodDisplayItem
    {
        public MethodPropertiesDisplayItem(ClientSession session, NodeId objectId, NodeId methodId) : base( new ClientMethod(session, objectId, methodId, string.Empty), null)
        { }

        protected override void SetSessionIsModified()
        { }

        public override void ArgumentsRefresh()
        {
            this.InternalArgumentsRefresh();
        }
    }
}
