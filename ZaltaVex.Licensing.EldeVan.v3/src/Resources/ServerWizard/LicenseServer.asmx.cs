<%@ WebService Language="C#" Class="LicenseServer" %>
// The licence server written by the Server Wizard. Licences post their commands here
// (LicenseServer.asmx/Process) and get back <Result Success="true|false">text</Result>.
using System;
using System.Data.OleDb;
using System.Web.Services;
using System.Xml;

[WebService(Namespace = "http://tempuri.org/LicenseServer")]
public class LicenseServer : WebService
{
	// The serial numbers of the toolkit licence the server was created under.
	static readonly string[] ToolkitSerialNumbers = new string[] { {SERIALNUMBER} };
	// The folder holding the keys of the product, relative to the site.
	const string KeyFolder = @"{KEYFOLDER}";
	/// <summary>
	/// Each table name is wrapped in square brackets so the database reads the whole prefixed name
	/// as one identifier.
	/// </summary>
	const string ConnectionString = @"{CONNECTIONSTRING}";
	const string LicenseTable = "[{TABLEPREFIX}License]";
	const string ActivationTable = "[{TABLEPREFIX}Activation]";

	[WebMethod]
	public XmlElement Process(string Command, string SerialNumber)
	{
		// Any failure, from opening the connection to running a statement, is returned as an
		// unsuccessful Result that carries the exception's message.
		try
		{
			using (OleDbConnection conn = new OleDbConnection(ConnectionString))
			{
				conn.Open();
				// OleDb binds the ? markers by position, not by name, so parameters must be added
				// in the order the markers appear in the SQL.
				OleDbCommand cmd = new OleDbCommand("SELECT IsValid FROM " + LicenseTable + " WHERE SerialNumber = ?", conn);
				cmd.Parameters.AddWithValue("SerialNumber", SerialNumber);
				object valid = cmd.ExecuteScalar();
				// A serial number that is not in the table makes ExecuteScalar return null. It is
				// refused in the same way as one whose IsValid is false, before the command is
				// even looked at.
				if (valid == null || !Convert.ToBoolean(valid))
					return Result(false, "The serial number is not valid.");

				// The command is matched without regard to case. A null command becomes an empty
				// string and falls to the default branch.
				switch ((Command ?? "").ToUpperInvariant())
				{
					case "VALIDATE":
						return Result(true, "Valid.");
					case "ACTIVATE":
						cmd = new OleDbCommand("SELECT COUNT(*) FROM " + ActivationTable + " WHERE SerialNumber = ?", conn);
						cmd.Parameters.AddWithValue("SerialNumber", SerialNumber);
						// The new reference id is one more than the number of activation rows
						// already stored for this serial. The first activation gets 1 and a third
						// gets 3, and this id is the text ACTIVATE returns.
						int referenceId = Convert.ToInt32(cmd.ExecuteScalar()) + 1;
						cmd = new OleDbCommand("INSERT INTO " + ActivationTable + " (SerialNumber, ReferenceId, ProfileHash, DateActivated, AllowNewMachine) VALUES (?, ?, ?, ?, ?)", conn);
						cmd.Parameters.AddWithValue("SerialNumber", SerialNumber);
						cmd.Parameters.AddWithValue("ReferenceId", referenceId);
						// The machine profile comes from the posted form field MachineProfile, not
						// from a method parameter. When that field is absent, an empty string is
						// stored.
						cmd.Parameters.AddWithValue("ProfileHash", Context.Request.Form["MachineProfile"] ?? "");
						cmd.Parameters.AddWithValue("DateActivated", DateTime.UtcNow);
						cmd.Parameters.AddWithValue("AllowNewMachine", false);
						cmd.ExecuteNonQuery();
						return Result(true, referenceId.ToString());
					case "EXTEND":
						return Result(true, "Extended.");
					case "DEACTIVATE":
						// The activations are given back: the serial number may be activated on a new machine.
						cmd = new OleDbCommand("UPDATE " + ActivationTable + " SET AllowNewMachine = ? WHERE SerialNumber = ?", conn);
						cmd.Parameters.AddWithValue("AllowNewMachine", true);
						cmd.Parameters.AddWithValue("SerialNumber", SerialNumber);
						// ExecuteNonQuery returns the number of rows updated, so zero means the
						// serial has no activation rows at all.
						if (cmd.ExecuteNonQuery() == 0)
							return Result(false, "The serial number is not activated.");
						return Result(true, "Deactivated.");
					default:
						return Result(false, "Unknown command.");
				}
			}
		}
		catch (Exception ex)
		{
			return Result(false, ex.Message);
		}
	}

	/// <summary>
	/// Builds a new XmlDocument whose root is the Result element, with Success written as
	/// lower-case true or false and the text as its content.
	/// </summary>
	static XmlElement Result(bool success, string text)
	{
		XmlDocument doc = new XmlDocument();
		XmlElement result = doc.CreateElement("Result");
		result.SetAttribute("Success", success ? "true" : "false");
		result.InnerText = text;
		doc.AppendChild(result);
		return result;
	}
}
