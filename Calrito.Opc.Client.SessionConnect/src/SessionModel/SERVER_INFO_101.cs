/*
 * Server record laid out for native interop: the fields marshal in their declared order, numbers
 * as 32-bit unsigned values and strings as pointers to UTF-16 text.
 */
using System.Runtime.InteropServices;

namespace Calrito.Opc.Client.SessionConnect.SessionModel
{
	internal struct SERVER_INFO_101
	{
		[MarshalAs(UnmanagedType.U4)]
		public uint sv101_platform_id;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string sv101_name;

		[MarshalAs(UnmanagedType.U4)]
		public uint sv101_version_major;

		[MarshalAs(UnmanagedType.U4)]
		public uint sv101_version_minor;

		[MarshalAs(UnmanagedType.U4)]
		public uint sv101_type;

		[MarshalAs(UnmanagedType.LPWStr)]
		public string sv101_comment;
	}
}
