// Stand-in for the OPC UA stack (Opc.Ua.Schema.Binary): an enumerated type of a binary data type dictionary.
// The client toolkit's EnumTypeInfo only holds one; nothing reads its members.
namespace Opc.Ua.Schema.Binary
{
    public class EnumeratedType
    {
    }
}
