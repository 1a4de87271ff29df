namespace Elrora.Shared
{
	/// <summary>
	/// When an <see cref="ObjectMapper"/> commits a control's value to the bound object.
	/// </summary>
	public enum ValidateMode
	{
		/// <summary>On every validation of the control, as WinForms raises it.</summary>
		Standard = 0,
		/// <summary>Only once the user has left the control, pressed Return, or changed a check or selection.</summary>
		OnChange,
		/// <summary>As <see cref="OnChange"/>; used by editors that commit all their controls at once.</summary>
		CommitAll,
		/// <summary>As <see cref="OnChange"/>; used by editors whose errors are shown on the descendants of a control.</summary>
		ShowDescendents
	}
}
