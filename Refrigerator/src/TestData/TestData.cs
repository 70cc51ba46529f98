namespace TestData
{
	#region System Namespace
	using System.CodeDom.Compiler;
	using Opc.Ua;
	
	#endregion
	
	#region ObjectIds Class
	[GeneratedCode("Calrito.Opc.Ua.Sdk.ModelCompiler", "1.0.0.0")]
	public static class ObjectIds
	{
		public static readonly ExpandedNodeId TestDataObjectType_CycleComplete = new ExpandedNodeId(9387u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data = new ExpandedNodeId(10157u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static = new ExpandedNodeId(10158u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_Scalar = new ExpandedNodeId(10159u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_Scalar_CycleComplete = new ExpandedNodeId(10163u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_Array = new ExpandedNodeId(10243u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_Array_CycleComplete = new ExpandedNodeId(10247u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_UserScalar = new ExpandedNodeId(10327u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_UserScalar_CycleComplete = new ExpandedNodeId(10331u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_UserArray = new ExpandedNodeId(10406u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_UserArray_CycleComplete = new ExpandedNodeId(10410u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_AnalogScalar = new ExpandedNodeId(10485u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_AnalogScalar_CycleComplete = new ExpandedNodeId(10489u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_AnalogArray = new ExpandedNodeId(10620u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_AnalogArray_CycleComplete = new ExpandedNodeId(10624u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Static_MethodTest = new ExpandedNodeId(10755u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic = new ExpandedNodeId(10786u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_Scalar = new ExpandedNodeId(10787u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_Scalar_CycleComplete = new ExpandedNodeId(10791u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_Array = new ExpandedNodeId(10871u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_Array_CycleComplete = new ExpandedNodeId(10875u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_UserScalar = new ExpandedNodeId(10955u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_UserScalar_CycleComplete = new ExpandedNodeId(10959u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_UserArray = new ExpandedNodeId(11034u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_UserArray_CycleComplete = new ExpandedNodeId(11038u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_AnalogScalar = new ExpandedNodeId(11113u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_AnalogScalar_CycleComplete = new ExpandedNodeId(11117u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_AnalogArray = new ExpandedNodeId(11248u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Dynamic_AnalogArray_CycleComplete = new ExpandedNodeId(11252u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Conditions = new ExpandedNodeId(11383u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId Data_Conditions_SystemStatus = new ExpandedNodeId(11384u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId ScalarValueDataType_Encoding_DefaultXml = new ExpandedNodeId(11418u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId ArrayValueDataType_Encoding_DefaultXml = new ExpandedNodeId(11419u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId UserScalarValueDataType_Encoding_DefaultXml = new ExpandedNodeId(11420u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId UserArrayValueDataType_Encoding_DefaultXml = new ExpandedNodeId(11421u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId ScalarValueDataType_Encoding_DefaultBinary = new ExpandedNodeId(11437u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId ArrayValueDataType_Encoding_DefaultBinary = new ExpandedNodeId(11438u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId UserScalarValueDataType_Encoding_DefaultBinary = new ExpandedNodeId(11439u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId UserArrayValueDataType_Encoding_DefaultBinary = new ExpandedNodeId(11440u, "http://test.org/UA/Data/");
	}
	#endregion
	
	#region ObjectTypeIds Class
	[GeneratedCode("Calrito.Opc.Ua.Sdk.ModelCompiler", "1.0.0.0")]
	public static class ObjectTypeIds
	{
		public static readonly ExpandedNodeId GenerateValuesEventType = new ExpandedNodeId(9371u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId TestDataObjectType = new ExpandedNodeId(9383u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId ScalarValueObjectType = new ExpandedNodeId(9450u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId AnalogScalarValueObjectType = new ExpandedNodeId(9534u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId ArrayValueObjectType = new ExpandedNodeId(9679u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId AnalogArrayValueObjectType = new ExpandedNodeId(9763u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId UserScalarValueObjectType = new ExpandedNodeId(9921u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId UserArrayValueObjectType = new ExpandedNodeId(10007u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId MethodTestType = new ExpandedNodeId(10092u, "http://test.org/UA/Data/");
		public static readonly ExpandedNodeId TestSystemConditionType = new ExpandedNodeId(10123u, "http://test.org/UA/Data/");
	}
	#endregion
}
