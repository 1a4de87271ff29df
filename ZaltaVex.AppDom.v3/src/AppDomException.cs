using System;
using System.Runtime.Serialization;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// An error raised by the AppDom object model; the message is the E_* string of the
	/// "ZaltaVex.AppDom.v3" table, formatted with the arguments.
	/// </summary>
	[Serializable]
	public class AppDomException : ElroraException
	{
		public AppDomException(string errorId, params object[] args)
			: base(SR.GetString(errorId, args))
		{
		}

		protected AppDomException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
