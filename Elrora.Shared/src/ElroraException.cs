using System;
using System.Runtime.Serialization;

namespace Elrora.Shared
{
	/// <summary>
	/// The base of the exceptions raised by Elrora code.
	/// </summary>
	/// <remarks>
	/// The message can be an identifier from the Elrora.Shared string table, such as
	/// "E_ObjectWrongType", or plain text. An identifier is looked up and formatted with the
	/// arguments; text that is not in the table is used as it is.
	/// </remarks>
	[Serializable]
	public class ElroraException : Exception
	{
		string _errorId;
		object[] _args;

		/// <summary>Creates an exception with no message.</summary>
		public ElroraException()
		{
		}

		/// <summary>Creates an exception with a message or a string table identifier.</summary>
		public ElroraException(string message)
			: this(message, null, null)
		{
		}

		/// <summary>Creates an exception with a message or identifier and an inner exception.</summary>
		public ElroraException(string message, Exception innerException)
			: this(message, innerException, null)
		{
		}

		/// <summary>
		/// Creates an exception whose message is the string table entry for the identifier,
		/// formatted with the arguments.
		/// </summary>
		public ElroraException(string errorId, Exception innerException, params object[] args)
			: base(FormatMessage(errorId, args), innerException)
		{
			_errorId = errorId;
			_args = args;
		}

		/// <summary>Creates an exception from serialized data.</summary>
		protected ElroraException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_errorId = info.GetString("ErrorId");
		}

		/// <summary>The identifier or text the exception was created with.</summary>
		public string ErrorId
		{
			get { return _errorId; }
		}

		/// <summary>The arguments used to format the message.</summary>
		public object[] Arguments
		{
			get { return _args; }
		}

		/// <inheritdoc/>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ErrorId", _errorId);
		}

		/// <summary>
		/// Looks the identifier up in the Elrora.Shared string table. Text that is not found there
		/// is formatted with the arguments when it has any, and otherwise returned unchanged.
		/// </summary>
		internal static string FormatMessage(string errorId, object[] args)
		{
			if (errorId == null)
				return null;
			string text = null;
			try
			{
				text = SR.GetString(errorId, args);
			}
			catch
			{
				text = null;
			}
			if (text == null || text == errorId)
			{
				if (args == null || args.Length == 0)
					return errorId;
				try
				{
					text = string.Format(errorId, args);
				}
				catch (FormatException)
				{
					// The text is not a format string: append the arguments so nothing is lost.
					text = errorId + " (" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")";
				}
			}
			return text;
		}
	}
}
