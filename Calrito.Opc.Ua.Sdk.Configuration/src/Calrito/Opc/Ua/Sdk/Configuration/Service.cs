/*
 * Declares the Windows service control manager's service-type, access-right and error-control
 * values as enums, giving named constants in place of raw numbers.
 */
using System;

namespace Calrito.Opc.Ua.Sdk.Configuration
{
	[Flags]
	internal enum ServiceType : uint
	{
		KernelDriver			= 0x00000001,
		FileSystemDriver		= 0x00000002,
		OwnProcess				= 0x00000010,
		ShareProcess			= 0x00000020,
		InteractiveProcess		= 0x00000100
	}

	[Flags]
	internal enum ServiceAccess : uint
	{
		QueryConfig			=0x0001,
		ChangeConfig		=0x0002,
		QueryStatus			=0x0004,
		EnumerateDependents	=0x0008,
		Start				=0x0010,
		Stop				=0x0020,
		PauseContinue		=0x0040,
		Interrogate			=0x0080,
		UserDefinedControl	=0x0100,

		/// <summary>
		/// 0xF0000 is Delete, ReadControl, WriteDac and WriteOwner together, and 0x1FF is all nine
		/// specific rights from QueryConfig to UserDefinedControl.
		/// </summary>
		AllAccess			=0xF01FF,

		/// <summary>
		/// C# lets enum members refer to ReadControl before it is declared; this value works out to
		/// 0x2008D.
		/// </summary>
		GenericRead			=ReadControl|QueryConfig|QueryStatus|EnumerateDependents|Interrogate,
		GenericWrite		=ReadControl|ChangeConfig,
		GenericExecute		=ReadControl|Start|Stop|PauseContinue|UserDefinedControl,

		SystemSecurity		=0x01000000,
		Delete				=0x00010000,
		ReadControl			=0x00020000,
		WriteDac			=0x00040000,
		WriteOwner			=0x00080000
	}

	internal enum ServiceError
	{
		ErrorIgnore		=0x00000000,
		ErrorNormal		=0x00000001,
		ErrorSevere		=0x00000002,
		ErrorCritical	=0x00000003
	}

}
