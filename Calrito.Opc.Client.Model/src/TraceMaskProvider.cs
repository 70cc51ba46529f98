#region Using Directives

using System;
using Calrito.Opc.Ua.Toolkit;

#endregion

namespace Calrito.Opc.Client.Model
{
	/// <summary>
	/// Converts the OPC log level to the String values used in the trace options.
	/// </summary>
	public class TraceMaskProvider : IMaskFormatProvider
	{
		#region Public members

		/// <summary>
		/// A string representation of the passed trace mask.
		/// </summary>
		public string GetTraceMaskString(Ua.Toolkit.TraceMasks traceMask)
		{
			// SYNC is mapped explicitly; every other value uses its enum name, so renaming an enum
			// member changes the text shown in the trace options.
			switch (traceMask)
			{
				case Ua.Toolkit.TraceMasks.SYNC:
					return "SYNC";

				default:
					return traceMask.ToString();
			}
		}

		#endregion

		#region Constructor

		public TraceMaskProvider()
		{
		}

		#endregion
	}
}
