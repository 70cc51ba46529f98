using System.Collections.Generic;
using Opc.Ua;

namespace Calrito.Opc.Ua.Client
{
    /// <summary>
    /// A method of an object that the session can call; its arguments are read from the method's
    /// InputArguments and OutputArguments properties.
    /// </summary>
    public class ClientMethod
    {
        public ClientMethod(ClientSession session, NodeId objectId, NodeId methodId, string displayName)
        {
            Session = session;
            ObjectId = objectId;
            MethodId = methodId;
            DisplayName = displayName;
        }

        public ClientSession Session { get; private set; }

        public NodeId ObjectId { get; set; }

        public NodeId MethodId { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Reads the method's input and output arguments (empty lists when it has none).
        /// </summary>
        public void ReadArguments(out List<Argument> inputArguments, out List<Argument> outputArguments)
        {
            Session.ReadArguments(MethodId, out inputArguments, out outputArguments);
        }
    }
}
