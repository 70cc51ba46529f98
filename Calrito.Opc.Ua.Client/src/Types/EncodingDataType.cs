/*
 * Lists the value kinds used for encoding in one internal enum: scalar kinds take 1 to 30 and
 * their array kinds take 31 to 60.
 */
namespace Calrito.Opc.Ua.Client.Types
{
	internal enum EncodingDataType
	{
		/// <summary>
		/// Zero is the enum's default, so an unset field reads as Unknown. It has no array
		/// counterpart.
		/// </summary>
		Unknown = 0,
		Boolean = 1,
		SByte = 2,
		Byte = 3,
		Int16 = 4,
		UInt16 = 5,
		Int32 = 6,
		UInt32 = 7,
		Int64 = 8,
		UInt64 = 9,
		Float = 10,
		Double = 11,
		String = 12,
		DateTime = 13,
		Guid = 14,
		ByteString = 15,
		XmlElement = 16,
		NodeId = 17,
		ExpandedNodeId = 18,
		StatusCode = 19,
		DiagnosticInfo = 20,
		QualifiedName = 21,
		LocalizedText = 22,
		Variant = 23,
		DataValue = 24,
		Argument = 25,
		ExtensionObject = 26,
		Encodeable = 27,
		Enumerated = 28,
		KnownStructure = 29,
		ComplexValue = 30,
		/// <summary>
		/// Each array kind sits exactly 30 above its scalar kind, for example Int32 at 6 and
		/// Int32Array at 36, so renumbering a scalar means moving its array value too.
		/// </summary>
		BooleanArray = 31,
		SByteArray = 32,
		ByteArray = 33,
		Int16Array = 34,
		UInt16Array = 35,
		Int32Array = 36,
		UInt32Array = 37,
		Int64Array = 38,
		UInt64Array = 39,
		FloatArray = 40,
		DoubleArray = 41,
		StringArray = 42,
		DateTimeArray = 43,
		GuidArray = 44,
		ByteStringArray = 45,
		XmlElementArray = 46,
		NodeIdArray = 47,
		ExpandedNodeIdArray = 48,
		StatusCodeArray = 49,
		DiagnosticInfoArray = 50,
		QualifiedNameArray = 51,
		LocalizedTextArray = 52,
		VariantArray = 53,
		DataValueArray = 54,
		ArgumentArray = 55,
		ExtensionObjectArray = 56,
		EncodeableArray = 57,
		EnumeratedArray = 58,
		KnownStructureArray = 59,
		ComplexValueArray = 60
	}
}
