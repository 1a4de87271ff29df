/*
 * Runs one OLE DB command inside a transaction that every task using the same connection string
 * shares through WizardData.SharedData. The first task that finds no stored connection opens it,
 * begins the transaction and stores both, under the string and under the string plus
 * ".Transaction"; later tasks reuse them. Only that opening task commits or rolls back the
 * transaction and disposes the connection, while each task disposes its own command.
 */
using System;
using System.Data.OleDb;
using System.Globalization;

namespace Elrora.Shared.Wizards
{
	public class ExecuteDatabaseCommandTask : Task
	{
		private string _connectionString;
		private OleDbCommand _command;
		/// <summary>
		/// Set only by the task that created the shared connection, and it decides which task ends
		/// the transaction.
		/// </summary>
		private bool _openedConnection = false;

		private string _description;

		public ExecuteDatabaseCommandTask(string connectionString, OleDbCommand command, string description)
		{
			ConnectionString = connectionString;
			Command = command;
			Description = description;
		}

		#region -	Properties	-
		public string ConnectionString
		{
			get
			{
				return _connectionString;
			}
			set
			{
				_connectionString = value;
			}
		}

		public OleDbCommand Command
		{
			get
			{
				return _command;
			}
			set
			{
				_command = value;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}
		#endregion

		#region -	Methods	-
		#region -	Protected Methods	-
		protected override bool Execute()
		{
			try
			{
				if (Command == null || ConnectionString == null || ConnectionString.Length == 0)
					return false;

				OleDbConnection conn = WizardData.SharedData[ConnectionString] as OleDbConnection;
				OleDbTransaction trans = WizardData.SharedData[ConnectionString + ".Transaction"] as OleDbTransaction;

				if (conn == null)
				{

					// A string with no "provider" keyword, in any letter case, gets
					// Provider=SQLOLEDB prepended, so Data Source=db1;Initial Catalog=app becomes
					// Provider=SQLOLEDB;Data Source=db1;Initial Catalog=app.
					int index = ConnectionString.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("provider");
					conn = new OleDbConnection((index == -1 ? "Provider=SQLOLEDB;" : "") + ConnectionString);
					conn.Open();
					trans = conn.BeginTransaction();
					WizardData.SharedData[ConnectionString] = conn;
					WizardData.SharedData[ConnectionString + ".Transaction"] = trans;
					_openedConnection = true;
				}

				Command.Connection = conn;
				Command.Transaction = trans;
				Command.ExecuteNonQuery();

				return true;
			}
			catch (Exception ex)
			{
				// Failures are shown to the user and reported as a false result instead of
				// propagating.
				MessageBoxEx.Show(WorkStep, string.Format(CultureInfo.InvariantCulture, "Could not execute command: {0}", ex.Message), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}
		}

		protected override bool RollBack()
		{
			try
			{
				if (Command != null)
				{
					if (_openedConnection)
					{
						Command.Transaction.Rollback();
						Command.Connection.Dispose();
					}
					Command.Dispose();
				}
			}
			catch
			{
				// Any failure while rolling back or disposing reports false.
				return false;
			}

			return true;
		}

		protected override bool Commit()
		{
			try
			{
				if (Command != null)
				{
					if (_openedConnection)
					{
						Command.Transaction.Commit();
						Command.Connection.Dispose();
					}
					Command.Dispose();
				}
			}
			catch
			{
				return false;
			}

			return true;
		}
		#endregion

		#region -	Public Methods	-
		public override string GetTaskDescription(bool presentTense)
		{
			if (_description == null)
				return string.Format("{0} database command", presentTense? "Executing": "Execute");
			else
				return string.Format("{0} database command: {1}", presentTense? "Executing": "Execute", Description);
		}
		#endregion
		#endregion
	}
}
