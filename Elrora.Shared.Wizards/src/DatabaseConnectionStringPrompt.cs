/*
 * Lets the user edit an OLE DB connection string in the Data Link Properties dialog through
 * late-bound COM. The string is loaded into an ADODB.Connection, that connection is passed to
 * PromptEdit, and the edited string is read back from it.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Data.OleDb;

namespace Elrora.Shared.Wizards
{
	public class DatabaseConnectionStringPrompt
	{
		public DatabaseConnectionStringPrompt ()
		{
		}

		public static string ShowDialog(IWin32Window owner, string connectionString)
		{
			// Passing true makes both lookups throw if the ProgID is not registered, instead of
			// returning null.
			Type dataLinksType = Type.GetTypeFromProgID("DataLinks", true);
			Type connectionType = Type.GetTypeFromProgID("ADODB.Connection", true);
			object dataLinksObject = Activator.CreateInstance(dataLinksType);

			object connection = Activator.CreateInstance(connectionType);
			connectionType.InvokeMember(
				"ConnectionString", 
				System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.SetProperty
				, null, connection, 
				new object[]{connectionString});

			object promptResult = dataLinksType.InvokeMember(
				"PromptEdit",
				System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				dataLinksObject,
				new object[] { connection });

			// PromptEdit yields false when the dialog is cancelled, and the method then returns
			// null rather than the input string.
			if (promptResult != null && (bool)promptResult)
			{
				connectionString = connectionType.InvokeMember(
					"ConnectionString", 
					System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.GetProperty
					, null, connection, 
					new object[]{}) as string;
			}
			else
				return null;

			return connectionString;

		}
	}
}
