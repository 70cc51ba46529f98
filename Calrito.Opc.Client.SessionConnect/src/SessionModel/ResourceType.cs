/*
 * Numeric resource type codes, with values zero through three.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
	public enum ResourceType
	{
		RESOURCETYPE_ANY = 0,
		RESOURCETYPE_DISK = 1,
		RESOURCETYPE_PRINT = 2,
		RESOURCETYPE_RESERVED = 3
	}
}
