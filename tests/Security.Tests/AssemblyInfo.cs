// The tests drive WinForms windows and message loops, which must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Security.Tests.NoWinFormsContext]

namespace Security.Tests
{
	/// <summary>
	/// The tests run on the pool's threads, and a wizard's work too; WinForms would give each thread that
	/// creates a control its synchronization context and leave it there, where a continuation of the web
	/// client landing on that thread later waits for a message loop that never comes. Windows are made on
	/// several threads, so Mono opens no X input method, as in the Manager (libX11's is not safe with two).
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Assembly)]
	public class NoWinFormsContextAttribute : Xunit.Sdk.BeforeAfterTestAttribute
	{
		public override void Before(System.Reflection.MethodInfo methodUnderTest)
		{
			System.Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
			System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
		}
	}
}
