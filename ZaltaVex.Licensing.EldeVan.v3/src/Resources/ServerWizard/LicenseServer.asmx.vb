' Answers licence commands sent to Process. Each call opens one OLE DB connection, checks the
' serial number against the licence table, then acts on the command name. ACTIVATE adds a numbered
' row to the activation table, and DEACTIVATE flags that serial's rows so a new machine may be
' used. Every outcome, errors included, is turned by Result into one Result element with a Success
' attribute.
<%@ WebService Language="VB" Class="LicenseServer" %>
' The licence server written by the Server Wizard. Licences post their commands here
' (LicenseServer.asmx/Process) and get back <Result Success="true|false">text</Result>.
Imports System
Imports System.Data.OleDb
Imports System.Web.Services
Imports System.Xml

<WebService(Namespace:="http://tempuri.org/LicenseServer")> _
Public Class LicenseServer
	Inherits WebService

	' The serial numbers of the toolkit licence the server was created under.
	Shared ReadOnly ToolkitSerialNumbers As String() = New String() { {SERIALNUMBER} }
	' The folder holding the keys of the product, relative to the site.
	Const KeyFolder As String = "{KEYFOLDER}"
	Const ConnectionString As String = "{CONNECTIONSTRING}"
	Const LicenseTable As String = "[{TABLEPREFIX}License]"
	Const ActivationTable As String = "[{TABLEPREFIX}Activation]"

	<WebMethod()> _
	Public Function Process(ByVal Command As String, ByVal SerialNumber As String) As XmlElement
		Try
			Using conn As New OleDbConnection(ConnectionString)
				conn.Open()
				Dim cmd As New OleDbCommand("SELECT IsValid FROM " & LicenseTable & " WHERE SerialNumber = ?", conn)
				cmd.Parameters.AddWithValue("SerialNumber", SerialNumber)
				Dim valid As Object = cmd.ExecuteScalar()
				' No matching row gives Nothing, so unknown serials are refused here before any
				' command runs.
				If valid Is Nothing OrElse Not Convert.ToBoolean(valid) Then Return Result(False, "The serial number is not valid.")

				' UCase makes the command match regardless of case, and a missing command becomes
				' an empty string, which falls to Case Else.
				Select Case UCase(Command)
					Case "VALIDATE"
						Return Result(True, "Valid.")
					Case "ACTIVATE"
						cmd = New OleDbCommand("SELECT COUNT(*) FROM " & ActivationTable & " WHERE SerialNumber = ?", conn)
						cmd.Parameters.AddWithValue("SerialNumber", SerialNumber)
						' The new reference is one more than the serial's existing activations:
						' with 2 rows already stored, this row gets 3, and "3" is returned.
						Dim referenceId As Integer = Convert.ToInt32(cmd.ExecuteScalar()) + 1
						cmd = New OleDbCommand("INSERT INTO " & ActivationTable & " (SerialNumber, ReferenceId, ProfileHash, DateActivated, AllowNewMachine) VALUES (?, ?, ?, ?, ?)", conn)
						cmd.Parameters.AddWithValue("SerialNumber", SerialNumber)
						cmd.Parameters.AddWithValue("ReferenceId", referenceId)
						' The machine profile comes from the posted form, not from a method
						' parameter, and an empty string is stored when it is absent.
						cmd.Parameters.AddWithValue("ProfileHash", If(Context.Request.Form("MachineProfile"), ""))
						cmd.Parameters.AddWithValue("DateActivated", DateTime.UtcNow)
						cmd.Parameters.AddWithValue("AllowNewMachine", False)
						cmd.ExecuteNonQuery()
						Return Result(True, referenceId.ToString())
					Case "EXTEND"
						Return Result(True, "Extended.")
					Case "DEACTIVATE"
						' The activations are given back: the serial number may be activated on a new machine.
						cmd = New OleDbCommand("UPDATE " & ActivationTable & " SET AllowNewMachine = ? WHERE SerialNumber = ?", conn)
						cmd.Parameters.AddWithValue("AllowNewMachine", True)
						cmd.Parameters.AddWithValue("SerialNumber", SerialNumber)
						' Zero updated rows means the serial has no activation rows at all.
						If cmd.ExecuteNonQuery() = 0 Then Return Result(False, "The serial number is not activated.")
						Return Result(True, "Deactivated.")
					Case Else
						Return Result(False, "Unknown command.")
				End Select
			End Using
		Catch ex As Exception
			' Any failure, such as the database being unreachable, comes back as a failed Result
			' carrying the exception message.
			Return Result(False, ex.Message)
		End Try
	End Function

	Shared Function Result(ByVal success As Boolean, ByVal text As String) As XmlElement
		Dim doc As New XmlDocument()
		Dim element As XmlElement = doc.CreateElement("Result")
		element.SetAttribute("Success", If(success, "true", "false"))
		element.InnerText = text
		' The element is attached to its own document before it is returned as the web method's
		' response.
		doc.AppendChild(element)
		Return element
	End Function
End Class
