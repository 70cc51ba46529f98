/*
 * Resource usage bit flags: CONTAINER takes the implicit value 2, and ALL is 19, the union of 1, 2
 * and 16.
 */
namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
	public enum ResourceUsage
	{
		RESOURCEUSAGE_CONNECTABLE = 1,
		RESOURCEUSAGE_CONTAINER,
		RESOURCEUSAGE_NOLOCALDEVICE = 4,
		RESOURCEUSAGE_SIBLING = 8,
		RESOURCEUSAGE_ATTACHED = 16,
		RESOURCEUSAGE_ALL = 19
	}
}
