namespace Calrito.Opc.Client.Services
{
    #region Using Directives

    using System.Collections.Generic;
    using Ua.Client;
    using global::Opc.Ua;

    #endregion

    /// <summary>
    /// Calls server methods over a client session; the returned status code reports whether the
    /// call succeeded.
    /// </summary>
    public interface IMethodService
    {
        /// <summary>
        /// Calls the method.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentNodeId">The parent node identifier.</param>
        /// <param name="methodNodeId">The method node identifier.</param>
        /// <param name="args">The arguments.</param>
        /// <param name="outputArgs">The output args.</param>
        StatusCode CallMethod(ClientSession session, NodeId parentNodeId, NodeId methodNodeId, IList<object> args,
                              out IList<object> outputArgs);

        /// <summary>
        /// Callback function that handles the output parameters of a method call.
        /// </summary>
        OutArgumentsContext HandleOutputArguments(StatusCode statusCode, IList<object> outputArguments);
    }
}
