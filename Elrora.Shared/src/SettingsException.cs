using System;
using System.Runtime.Serialization;

namespace Elrora.Shared
{
	/// <summary>
	/// Raised when settings cannot be read, written or understood, such as an unknown setting, a
	/// missing required value or a schema that cannot be parsed.
	/// </summary>
	[Serializable]
	public class SettingsException : ElroraException
	{
		/// <summary>Creates an exception for a string table identifier.</summary>
		public SettingsException(string errorId)
			: base(errorId, null, null)
		{
		}

		/// <summary>Creates an exception for a string table identifier, with an inner exception.</summary>
		public SettingsException(string errorId, Exception innerException)
			: base(errorId, innerException, null)
		{
		}

		/// <summary>
		/// Creates an exception for a string table identifier whose text is formatted with the
		/// arguments.
		/// </summary>
		public SettingsException(string errorId, Exception innerException, params object[] args)
			: base(errorId, innerException, args)
		{
		}

		/// <summary>Creates an exception from serialized data.</summary>
		protected SettingsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
