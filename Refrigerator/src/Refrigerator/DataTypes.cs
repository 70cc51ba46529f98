using Opc.Ua;

namespace Refrigerator
{
    #region DataTypeIds Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public static class DataTypeIds
    {
        public static readonly ExpandedNodeId RefrigeratorStatusType = new ExpandedNodeId(435u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId EnumRefrigeratorState = new ExpandedNodeId(451u, "http://industrial.calrito.com/UA/Refrigerator");
    }
    #endregion

    #region MethodIds Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public static class MethodIds
    {
        public static readonly ExpandedNodeId OpenCloseDoorType = new ExpandedNodeId(413u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_OpenCloseDoor = new ExpandedNodeId(420u, "http://industrial.calrito.com/UA/Refrigerator");
    }
    #endregion

    #region ObjectIds Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public static class ObjectIds
    {
        public static readonly ExpandedNodeId RefrigeratorStatusType_Encoding_DefaultXml = new ExpandedNodeId(437u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorStatusType_Encoding_DefaultBinary = new ExpandedNodeId(444u, "http://industrial.calrito.com/UA/Refrigerator");
    }
    #endregion

    #region ObjectTypeIds Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public static class ObjectTypeIds
    {
        public static readonly ExpandedNodeId RefrigeratorType = new ExpandedNodeId(376u, "http://industrial.calrito.com/UA/Refrigerator");
    }
    #endregion

    #region VariableIds Class
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Opc.Ua.ModelCompiler", "1.0.0.0")]
    public static class VariableIds
    {
        public static readonly ExpandedNodeId EnumRefrigeratorState_EnumStrings = new ExpandedNodeId(454u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId OpenCloseDoorType_InputArguments = new ExpandedNodeId(414u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_SetpointOfTheTemperature = new ExpandedNodeId(395u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_SetpointOfTheTemperature_EURange = new ExpandedNodeId(399u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_ActualTemperature = new ExpandedNodeId(401u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_ActualTemperature_EURange = new ExpandedNodeId(405u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_MotorTemperature = new ExpandedNodeId(407u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_MotorTemperature_EURange = new ExpandedNodeId(411u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_CoolingMotorRunning = new ExpandedNodeId(415u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_DoorClosed = new ExpandedNodeId(416u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_DoorOpened = new ExpandedNodeId(417u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_LightStatus = new ExpandedNodeId(432u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_DoorMotor = new ExpandedNodeId(419u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_RefrigeratorStatus = new ExpandedNodeId(436u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_OpenCloseDoor_InputArguments = new ExpandedNodeId(421u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId RefrigeratorType_State = new ExpandedNodeId(453u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId Refrigerator_XmlSchema = new ExpandedNodeId(438u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId Refrigerator_XmlSchema_NamespaceUri = new ExpandedNodeId(440u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId Refrigerator_XmlSchema_RefrigeratorStatusType = new ExpandedNodeId(441u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId Refrigerator_BinarySchema = new ExpandedNodeId(445u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId Refrigerator_BinarySchema_NamespaceUri = new ExpandedNodeId(447u, "http://industrial.calrito.com/UA/Refrigerator");
        public static readonly ExpandedNodeId Refrigerator_BinarySchema_RefrigeratorStatusType = new ExpandedNodeId(448u, "http://industrial.calrito.com/UA/Refrigerator");
    }
    #endregion
}
