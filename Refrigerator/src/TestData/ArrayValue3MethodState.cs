namespace TestData
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    
    using Opc.Ua;
    #endregion
    
    #region ArrayValue3MethodState Class
    #if (!OPCUA_EXCLUDE_ArrayValue3MethodState)
    /// <summary>
    /// Stores an instance of the ArrayValue3MethodType Method.
    /// </summary>
    [GeneratedCode("Calrito.Opc.Ua.Sdk.ModelCompiler", "1.0.0.0")]
    public class ArrayValue3MethodState : MethodState
    {
        #region Constructors
        /// <summary>
        /// Initializes the instance with its default attribute values.
        /// </summary>
        public ArrayValue3MethodState(NodeState parent) : 
                base(parent)
        {
        }

        /// <summary>
        /// Constructs an instance of a node.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>The new node.</returns>
        public static NodeState Construct(NodeState parent)
        {
            return new ArrayValue3MethodState(parent);
        }
        #endregion
         
        #region Initialization String
        private const string InitializationString = "<ArrayValue3MethodType xmlns:xsi=\"http://www.w3." +
            "org/2001/XMLSchema-instance\" xmlns:uax=\"http://opcfoundation.org/UA/2008/02/Types." +
            "xsd\" xmlns=\"http://test.org/UA/Data/\"><uax:NamespaceUris><uax:NamespaceUri>http:/" +
            "/test.org/UA/Data/</uax:NamespaceUri></uax:NamespaceUris><uax:NodeClass>Method_4</u" +
            "ax:NodeClass><uax:NodeId><uax:Identifier>ns=1;i=9676</uax:Identifier></uax:NodeId><" +
            "uax:BrowseName><uax:NamespaceIndex>1</uax:NamespaceIndex><uax:Name>ArrayValue3Metho" +
            "dType</uax:Name></uax:BrowseName><uax:ReferenceTypeId><uax:Identifier>i=47</uax:Iden" +
            "tifier></uax:ReferenceTypeId><uax:TypeDefinitionId><uax:Identifier>ns=1;i=9676</uax:" +
            "Identifier></uax:TypeDefinitionId><uax:NumericId>9676</uax:NumericId><uax:Executabl" +
            "e>true</uax:Executable><uax:UserExecutable>true</uax:UserExecutable><InputArguments" +
            " xmlns=\"http://opcfoundation.org/UA/\"><uax:NodeClass>Variable_2</uax:NodeClass><uax" +
            ":NodeId><uax:Identifier>ns=1;i=9677</uax:Identifier></uax:NodeId><uax:BrowseName><u" +
            "ax:NamespaceIndex>0</uax:NamespaceIndex><uax:Name>InputArguments</uax:Name></uax:Bro" +
            "wseName><uax:ReferenceTypeId><uax:Identifier>i=46</uax:Identifier></uax:ReferenceTyp" +
            "eId><uax:TypeDefinitionId><uax:Identifier>i=68</uax:Identifier></uax:TypeDefinitionI" +
            "d><uax:NumericId>9677</uax:NumericId><uax:Value><uax:Value><uax:ListOfExtensionObjec" +
            "t><uax:ExtensionObject><uax:TypeId><uax:Identifier>i=297</uax:Identifier></uax:TypeId" +
            "><uax:Body><uax:Argument><uax:Name>VariantIn</uax:Name><uax:DataType><uax:Identifier" +
            ">i=24</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:ArrayDimens" +
            "ions /><uax:Description xsi:nil=\"true\" /></uax:Argument></uax:Body></uax:ExtensionO" +
            "bject><uax:ExtensionObject><uax:TypeId><uax:Identifier>i=297</uax:Identifier></uax:Ty" +
            "peId><uax:Body><uax:Argument><uax:Name>EnumerationIn</uax:Name><uax:DataType><uax:Ide" +
            "ntifier>i=29</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:Array" +
            "Dimensions /><uax:Description xsi:nil=\"true\" /></uax:Argument></uax:Body></uax:Extens" +
            "ionObject><uax:ExtensionObject><uax:TypeId><uax:Identifier>i=297</uax:Identifier></ua" +
            "x:TypeId><uax:Body><uax:Argument><uax:Name>StructureIn</uax:Name><uax:DataType><uax:I" +
            "dentifier>i=22</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:Arr" +
            "ayDimensions /><uax:Description xsi:nil=\"true\" /></uax:Argument></uax:Body></uax:Exte" +
            "nsionObject></uax:ListOfExtensionObject></uax:Value></uax:Value><uax:DataType><uax:Id" +
            "entifier>i=296</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:Acce" +
            "ssLevel>1</uax:AccessLevel><uax:UserAccessLevel>1</uax:UserAccessLevel></InputArgument" +
            "s><OutputArguments xmlns=\"http://opcfoundation.org/UA/\"><uax:NodeClass>Variable_2</u" +
            "ax:NodeClass><uax:NodeId><uax:Identifier>ns=1;i=9678</uax:Identifier></uax:NodeId><uax" +
            ":BrowseName><uax:NamespaceIndex>0</uax:NamespaceIndex><uax:Name>OutputArguments</uax:" +
            "Name></uax:BrowseName><uax:ReferenceTypeId><uax:Identifier>i=46</uax:Identifier></uax:" +
            "ReferenceTypeId><uax:TypeDefinitionId><uax:Identifier>i=68</uax:Identifier></uax:TypeD" +
            "efinitionId><uax:NumericId>9678</uax:NumericId><uax:Value><uax:Value><uax:ListOfExtens" +
            "ionObject><uax:ExtensionObject><uax:TypeId><uax:Identifier>i=297</uax:Identifier></uax:" +
            "TypeId><uax:Body><uax:Argument><uax:Name>VariantOut</uax:Name><uax:DataType><uax:Ident" +
            "ifier>i=24</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:ArrayDi" +
            "mensions /><uax:Description xsi:nil=\"true\" /></uax:Argument></uax:Body></uax:Extension" +
            "Object><uax:ExtensionObject><uax:TypeId><uax:Identifier>i=297</uax:Identifier></uax:Ty" +
            "peId><uax:Body><uax:Argument><uax:Name>EnumerationOut</uax:Name><uax:DataType><uax:Ide" +
            "ntifier>i=29</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:ArrayD" +
            "imensions /><uax:Description xsi:nil=\"true\" /></uax:Argument></uax:Body></uax:Extensio" +
            "nObject><uax:ExtensionObject><uax:TypeId><uax:Identifier>i=297</uax:Identifier></uax:T" +
            "ypeId><uax:Body><uax:Argument><uax:Name>StructureOut</uax:Name><uax:DataType><uax:Iden" +
            "tifier>i=22</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:ArrayDi" +
            "mensions /><uax:Description xsi:nil=\"true\" /></uax:Argument></uax:Body></uax:Extension" +
            "Object></uax:ListOfExtensionObject></uax:Value></uax:Value><uax:DataType><uax:Identifi" +
            "er>i=296</uax:Identifier></uax:DataType><uax:ValueRank>1</uax:ValueRank><uax:AccessLev" +
            "el>1</uax:AccessLevel><uax:UserAccessLevel>1</uax:UserAccessLevel></OutputArguments></" +
            "ArrayValue3MethodType>";
        #endregion
        
        public ArrayValue3MethodStateMethodCallHandler OnCall;

        #region Overridden Methods
        /// <summary>
        /// Initializes the instance with a node.
        /// </summary>
        protected override void Initialize(ISystemContext context)
        {
            Initialize(context, InitializationString);
            
            InitializeOptionalChildren(context);
        }

        /// <summary>
        /// Initializes any instance members that were specified as optional.
        /// </summary>
        protected override void InitializeOptionalChildren(ISystemContext context)
        {
            base.InitializeOptionalChildren(context);
        }

        /// <summary>
        /// Invokes the method, returns the result and output argument values.
        /// </summary>
        protected override ServiceResult Call(
            ISystemContext context, 
            NodeId objectId,
            IList<object> inputArguments,
            IList<object> outputArguments)
        {
            if (OnCall == null)
            {
                return base.Call(context, objectId, inputArguments,outputArguments);
            }

            ServiceResult result = null;
			Variant[] VariantIn = (Variant[])inputArguments[0];
			Int32[] EnumerationIn = (Int32[])inputArguments[1];
			ExtensionObject[] StructureIn = (ExtensionObject[])inputArguments[2];
			Variant[] VariantOut = (Variant[])outputArguments[0];
			Int32[] EnumerationOut = (Int32[])outputArguments[1];
			ExtensionObject[] StructureOut = (ExtensionObject[])outputArguments[2];
			
            if (OnCall != null)
            {
                result = OnCall(
                    context,
                    this,
                    objectId,
                    VariantIn,
                    EnumerationIn,
                    StructureIn,
                    ref VariantOut,
                    ref EnumerationOut,
                    ref StructureOut);
            }

            outputArguments[0] =VariantOut;
			outputArguments[1] =EnumerationOut;
			outputArguments[2] =StructureOut;

            return result;
        }
        #endregion
    }
    #endif
    #endregion
}
