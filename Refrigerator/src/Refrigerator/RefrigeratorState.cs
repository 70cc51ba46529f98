#region Using Directives
using System;
using System.Collections.Generic;


using Opc.Ua;
#endregion

namespace Refrigerator
{
    #region RefrigeratorState Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public class RefrigeratorState : BaseObjectState
    {
        #region State Text
        private const string InitializationString = "AQAAAC0AAABodHR" +
           "wOi8vaW5kdXN0cmlhbC5zb2Z0aW5nLmNvbS9VQS9SZWZyaWdlcmF0b3L/" +
           "////BGCAAAEAAAABABgAAABSZWZyaWdlcmF0b3JUeXBlSW5zdGFuY2UBAXg" +
           "BAQF4Af////8LAAAAFWCJCgIAAAABABgAAABTZXRwb2ludE9mVGhlVGVt" +
           "cGVyYXR1cmUBAYsBAC8BAEAJiwEAAAAL/////wMD/////wEAAAAVYIkKA" +
           "gAAAAAABwAAAEVVUmFuZ2UBAY8BAC4ARI8BAAABAHQD/////wEB/////w" +
           "AAAAAVYIkKAgAAAAEAEQAAAEFjdHVhbFRlbXBlcmF0dXJlAQGRAQAvAQB" +
           "ACZEBAAAAC/////8DA/////8BAAAAFWCJCgIAAAAAAAcAAABFVVJhbm" +
           "dlAQGVAQAuAESVAQAAAQB0A/////8BAf////8AAAAAFWCJCgIAAAABABA" +
           "AAABNb3RvclRlbXBlcmF0dXJlAQGXAQAvAQBACZcBAAAAC/////8DA///" +
           "//8BAAAAFWCJCgIAAAAAAAcAAABFVVJhbmdlAQGbAQAuAESbAQAAAQB0A" +
           "/////8BAf////8AAAAAFWCJCgIAAAABABMAAABDb29saW5nTW90b3JS" +
           "dW5uaW5nAQGfAQAvAQA9CZ8BAAAAAf////8DA/////8AAAAAFWCJCgIAAA" +
           "ABAAoAAABEb29yQ2xvc2VkAQGgAQAvAQA9CaABAAAAAf////8DA/////" +
           "8AAAAAFWCJCgIAAAABAAoAAABEb29yT3BlbmVkAQGhAQAvAQA9CaEBAAA" +
           "AAf////8DA/////8AAAAAFWCJCgIAAAABAAsAAABMaWdodFN0YXR1cwEB" +
           "sAEALwEAPQmwAQAAAAH/////AwP/////AAAAABVgiQoCAAAAAQAJAAAA" +
           "RG9vck1vdG9yAQGjAQAvAQA9CaMBAAAAC/////8DA/////8AAAAAFWCJCg" +
           "IAAAABABIAAABSZWZyaWdlcmF0b3JTdGF0dXMBAbQBAC8AP7QBAAABAbMB" +
           "/////wMD/////wAAAAAEYYIKBAAAAAEADQAAAE9wZW5DbG9zZURvb3IB" +
           "AaQBAC8BAaQBpAEAAAEB/////wEAAAAVYKkKAgAAAAAADgAAAElucHV0" +
           "QXJndW1lbnRzAQGlAQAuAESlAQAAlgEAAAABACoBARwAAAANAAAAT3Blbk" +
           "Nsb3NlRG9vcgAB/////wAAAAAAAQAoAQEAAAABAf////8AAAAAFWCJCgI" +
           "AAAABAAUAAABTdGF0ZQEBxQEALwA/xQEAAAEBwwH/////AwP/////AAAA" +
           "AA==";
        #endregion

        #region Constructors
        public RefrigeratorState(NodeState parent) : base(parent)
        {
        }

        protected override NodeId GetDefaultTypeDefinitionId(NamespaceTable namespaceUris)
        {
            return NodeId.Create(Refrigerator.ObjectTypeIds.RefrigeratorType.Identifier, Refrigerator.ObjectTypeIds.RefrigeratorType.NamespaceUri, namespaceUris);
        }
        #endregion

        #region Initialization String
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

        #region Public Properties
        public AnalogItemState<double> SetpointOfTheTemperature
        {
            get
            {
                return m_setpointOfTheTemperature;
            }

            set
            {
                if (!Object.ReferenceEquals(m_setpointOfTheTemperature, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_setpointOfTheTemperature = value;
            }
        }

        public AnalogItemState<double> ActualTemperature
        {
            get
            {
                return m_actualTemperature;
            }

            set
            {
                if (!Object.ReferenceEquals(m_actualTemperature, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_actualTemperature = value;
            }
        }

        public AnalogItemState<double> MotorTemperature
        {
            get
            {
                return m_motorTemperature;
            }

            set
            {
                if (!Object.ReferenceEquals(m_motorTemperature, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_motorTemperature = value;
            }
        }

        public DataItemState<bool> CoolingMotorRunning
        {
            get
            {
                return m_coolingMotorRunning;
            }

            set
            {
                if (!Object.ReferenceEquals(m_coolingMotorRunning, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_coolingMotorRunning = value;
            }
        }

        public DataItemState<bool> DoorClosed
        {
            get
            {
                return m_doorClosed;
            }

            set
            {
                if (!Object.ReferenceEquals(m_doorClosed, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_doorClosed = value;
            }
        }

        public DataItemState<bool> DoorOpened
        {
            get
            {
                return m_doorOpened;
            }

            set
            {
                if (!Object.ReferenceEquals(m_doorOpened, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_doorOpened = value;
            }
        }

        public DataItemState<bool> LightStatus
        {
            get
            {
                return m_lightStatus;
            }

            set
            {
                if (!Object.ReferenceEquals(m_lightStatus, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_lightStatus = value;
            }
        }

        public DataItemState<double> DoorMotor
        {
            get
            {
                return m_doorMotor;
            }

            set
            {
                if (!Object.ReferenceEquals(m_doorMotor, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_doorMotor = value;
            }
        }

        public BaseDataVariableState<RefrigeratorStatusType> RefrigeratorStatus
        {
            get
            {
                return m_refrigeratorStatus;
            }

            set
            {
                if (!Object.ReferenceEquals(m_refrigeratorStatus, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_refrigeratorStatus = value;
            }
        }

        public OpenCloseDoorMethodState OpenCloseDoor
        {
            get
            {
                return m_openCloseDoorMethod;
            }

            set
            {
                if (!Object.ReferenceEquals(m_openCloseDoorMethod, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_openCloseDoorMethod = value;
            }
        }

        public BaseDataVariableState<EnumRefrigeratorState> State
        {
            get
            {
                return m_state;
            }

            set
            {
                if (!Object.ReferenceEquals(m_state, value))
                {
                    ChangeMasks |= NodeStateChangeMasks.Children;
                }

                m_state = value;
            }
        }
        #endregion

        #region Overridden Methods
	    public override void GetChildren(
	        ISystemContext context,
	        IList<BaseInstanceState> children)
	    {
            if (m_setpointOfTheTemperature != null)
            {
                children.Add(m_setpointOfTheTemperature);
            }

            if (m_actualTemperature != null)
            {
                children.Add(m_actualTemperature);
            }

            if (m_motorTemperature != null)
            {
                children.Add(m_motorTemperature);
            }

            if (m_coolingMotorRunning != null)
            {
                children.Add(m_coolingMotorRunning);
            }

            if (m_doorClosed != null)
            {
                children.Add(m_doorClosed);
            }

            if (m_doorOpened != null)
            {
                children.Add(m_doorOpened);
            }

            if (m_lightStatus != null)
            {
                children.Add(m_lightStatus);
            }

            if (m_doorMotor != null)
            {
                children.Add(m_doorMotor);
            }

            if (m_refrigeratorStatus != null)
            {
                children.Add(m_refrigeratorStatus);
            }

            if (m_openCloseDoorMethod != null)
            {
                children.Add(m_openCloseDoorMethod);
            }

            if (m_state != null)
            {
                children.Add(m_state);
            }

            base.GetChildren(context, children);
	    }

        protected override BaseInstanceState FindChild(
            ISystemContext context,
            QualifiedName browseName,
            bool createOrReplace,
            BaseInstanceState replacement)
        {
            if (QualifiedName.IsNull(browseName))
            {
                return null;
            }

            BaseInstanceState instance = null;

            switch (browseName.Name)
            {
                case "SetpointOfTheTemperature":
                {
                    if (createOrReplace)
                    {
                        if (SetpointOfTheTemperature == null)
                        {
                            if (replacement == null)
                            {
                                SetpointOfTheTemperature = new AnalogItemState<double>(this);
                            }
                            else
                            {
                                SetpointOfTheTemperature = (AnalogItemState<double>)replacement;
                            }
                        }
                    }

                    instance = SetpointOfTheTemperature;
                    break;
                }

                case "ActualTemperature":
                {
                    if (createOrReplace)
                    {
                        if (ActualTemperature == null)
                        {
                            if (replacement == null)
                            {
                                ActualTemperature = new AnalogItemState<double>(this);
                            }
                            else
                            {
                                ActualTemperature = (AnalogItemState<double>)replacement;
                            }
                        }
                    }

                    instance = ActualTemperature;
                    break;
                }

                case "MotorTemperature":
                {
                    if (createOrReplace)
                    {
                        if (MotorTemperature == null)
                        {
                            if (replacement == null)
                            {
                                MotorTemperature = new AnalogItemState<double>(this);
                            }
                            else
                            {
                                MotorTemperature = (AnalogItemState<double>)replacement;
                            }
                        }
                    }

                    instance = MotorTemperature;
                    break;
                }

                case "CoolingMotorRunning":
                {
                    if (createOrReplace)
                    {
                        if (CoolingMotorRunning == null)
                        {
                            if (replacement == null)
                            {
                                CoolingMotorRunning = new DataItemState<bool>(this);
                            }
                            else
                            {
                                CoolingMotorRunning = (DataItemState<bool>)replacement;
                            }
                        }
                    }

                    instance = CoolingMotorRunning;
                    break;
                }

                case "DoorClosed":
                {
                    if (createOrReplace)
                    {
                        if (DoorClosed == null)
                        {
                            if (replacement == null)
                            {
                                DoorClosed = new DataItemState<bool>(this);
                            }
                            else
                            {
                                DoorClosed = (DataItemState<bool>)replacement;
                            }
                        }
                    }

                    instance = DoorClosed;
                    break;
                }

                case "DoorOpened":
                {
                    if (createOrReplace)
                    {
                        if (DoorOpened == null)
                        {
                            if (replacement == null)
                            {
                                DoorOpened = new DataItemState<bool>(this);
                            }
                            else
                            {
                                DoorOpened = (DataItemState<bool>)replacement;
                            }
                        }
                    }

                    instance = DoorOpened;
                    break;
                }

                case "LightStatus":
                {
                    if (createOrReplace)
                    {
                        if (LightStatus == null)
                        {
                            if (replacement == null)
                            {
                                LightStatus = new DataItemState<bool>(this);
                            }
                            else
                            {
                                LightStatus = (DataItemState<bool>)replacement;
                            }
                        }
                    }

                    instance = LightStatus;
                    break;
                }

                case "DoorMotor":
                {
                    if (createOrReplace)
                    {
                        if (DoorMotor == null)
                        {
                            if (replacement == null)
                            {
                                DoorMotor = new DataItemState<double>(this);
                            }
                            else
                            {
                                DoorMotor = (DataItemState<double>)replacement;
                            }
                        }
                    }

                    instance = DoorMotor;
                    break;
                }

                case "RefrigeratorStatus":
                {
                    if (createOrReplace)
                    {
                        if (RefrigeratorStatus == null)
                        {
                            if (replacement == null)
                            {
                                RefrigeratorStatus = new BaseDataVariableState<RefrigeratorStatusType>(this);
                            }
                            else
                            {
                                RefrigeratorStatus = (BaseDataVariableState<RefrigeratorStatusType>)replacement;
                            }
                        }
                    }

                    instance = RefrigeratorStatus;
                    break;
                }

                case "OpenCloseDoor":
                {
                    if (createOrReplace)
                    {
                        if (OpenCloseDoor == null)
                        {
                            if (replacement == null)
                            {
                                OpenCloseDoor = new OpenCloseDoorMethodState(this);
                            }
                            else
                            {
                                OpenCloseDoor = (OpenCloseDoorMethodState)replacement;
                            }
                        }
                    }

                    instance = OpenCloseDoor;
                    break;
                }

                case "State":
                {
                    if (createOrReplace)
                    {
                        if (State == null)
                        {
                            if (replacement == null)
                            {
                                State = new BaseDataVariableState<EnumRefrigeratorState>(this);
                            }
                            else
                            {
                                State = (BaseDataVariableState<EnumRefrigeratorState>)replacement;
                            }
                        }
                    }

                    instance = State;
                    break;
                }
            }

            if (instance != null)
            {
                return instance;
            }

            return base.FindChild(context, browseName, createOrReplace, replacement);
        }
        #endregion

        #region Private Fields
        private AnalogItemState<double> m_setpointOfTheTemperature;
        private AnalogItemState<double> m_actualTemperature;
        private AnalogItemState<double> m_motorTemperature;
        private DataItemState<bool> m_coolingMotorRunning;
        private DataItemState<bool> m_doorClosed;
        private DataItemState<bool> m_doorOpened;
        private DataItemState<bool> m_lightStatus;
        private DataItemState<double> m_doorMotor;
        private BaseDataVariableState<RefrigeratorStatusType> m_refrigeratorStatus;
        private OpenCloseDoorMethodState m_openCloseDoorMethod;
        private BaseDataVariableState<EnumRefrigeratorState> m_state;
        #endregion
    }
    #endregion
}
