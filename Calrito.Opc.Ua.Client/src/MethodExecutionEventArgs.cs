using System.Collections.Generic;

namespace Calrito.Opc.Ua.Client
{
    using global::Opc.Ua;

    /// <summary>
    /// Describes the result of a method execution.
    /// </summary>
    public class MethodExecutionEventArgs : System.EventArgs
    {
        #region Constructors & Destructors
        /// <summary>
		/// Initializes the method execution event arguments.
		/// </summary>
        /// <param name="outputParameters">The output parameters for the method call.</param>
        /// <param name="result">The result.</param>
        /// <param name="cookie">The cookie.</param>
        internal MethodExecutionEventArgs(List<object> outputParameters, StatusCode result, object cookie)
        {
            // The list is stored as given, not copied, so changes made by the caller or by any
            // listener are seen by every other holder of the same list.
            OutputParameters = outputParameters;
            Result = result;
            // The cookie is handed back unchanged so a listener can match this result to the call
            // that produced it.
            Cookie = cookie;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The output parameters for the method call.
        /// </summary>
        public List<object> OutputParameters { get; }

        /// <summary>
        /// The result of the method call.
        /// </summary>
        public StatusCode Result { get; }

        /// <summary>
        /// The opaque value that was passed to the Call() method.
        /// </summary>
        public object Cookie { get; }
        #endregion
    }
}
