#region Using Directives
using System.Collections.Generic;


using Opc.Ua;
#endregion

namespace Refrigerator
{
    #region OpenCloseDoorMethodState Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public class OpenCloseDoorMethodState : MethodState
    {
        #region State Text
        private const string InitializationString = "AQAAAC0AAABodHR" +
           "wOi8vaW5kdXN0cmlhbC5zb2Z0aW5nLmNvbS9VQS9SZWZyaWdlcmF0b3L/" +
           "////BGGCCgQAAAABABEAAABPcGVuQ2xvc2VEb29yVHlwZQEBnQEALwEBn" +
           "QGdAQAAAQH/////AQAAABVgqQoCAAAAAAAOAAAASW5wdXRBcmd1bWVudH" +
           "MBAZ4BAC4ARJ4BAACWAQAAAAEAKgEBHAAAAA0AAABPcGVuQ2xvc2VEb29" +
           "yAAH/////AAAAAAABACgBAQAAAAEB/////wAAAAA=";
        #endregion

        #region Constructors
        public OpenCloseDoorMethodState(NodeState parent) : base(parent)
        {
        }
        #endregion

        #region Public Members
        public static NodeState Construct(NodeState parent)
        {
            return new OpenCloseDoorMethodState(parent);
        }

        protected override void Initialize(ISystemContext context)
        {
            Initialize(context, InitializationString);
            InitializeOptionalChildren(context);
        }

        protected override void InitializeOptionalChildren(ISystemContext context)
        {
            base.InitializeOptionalChildren(context);
        }
        #endregion

        #region Method Invocation
        protected override ServiceResult Call(ISystemContext context, NodeId objectId, IList<object> inputArguments, IList<object> outputArguments)
        {
            if (OnCall == null)
            {
                return base.Call(context, objectId, inputArguments, outputArguments);
            }

            ServiceResult result = null;

            bool actOpenClose = (bool)inputArguments[0];                

            if (OnCall != null)
            {
                result = OnCall(context, this, objectId, actOpenClose);
            }

            return result;
        }
        #endregion

        #region Event Callbacks
        public OpenCloseDoorMethodStateMethodCallHandler OnCall;
        #endregion
    }
    #endregion
}
