/*
 * Tests wizard tasks. Work puts the given tasks into a single stage of a single group and runs
 * WizardData.Execute against a WorkStep. The tests check the effects of folder, file and registry
 * tasks, and that a failing task rolls back the tasks before it. The last test drives a real
 * Wizard form by pumping its message loop, presses Cancel while a delay task runs, and expects the
 * incomplete step to be shown with the created folder removed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elrora.Shared.Wizards;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
	/// <summary>Runs wizard work (groups, stages, tasks) as a WorkStep does, and cancels a wizard.</summary>
	public class WizardTests
	{
		/// <summary>
		/// Tasks get the keys task0, task1 and so on, in the order they are passed. The result is
		/// what Execute returns, which is false when a task fails.
		/// </summary>
		static bool Work(params Task[] tasks)
		{
			using (WizardData data = new WizardData())
			using (WorkStep work = new WorkStep())
			{
				Group group = new Group("Group");
				data.Groups.Add("group", group);
				Stage stage = group.Stages.Add("stage", "Stage");
				for (int i = 0; i < tasks.Length; i++)
					stage.Tasks.Add("task" + i, tasks[i]);
				return data.Execute(work);
			}
		}

		[Fact]
		public void WorkCreatesFoldersWritesAndCopiesFiles()
		{
			string root = ProgramTests.NewFolder();
			string made = Path.Combine(root, "made");
			// The copy folder is not made beforehand, so the copy task must create the target's
			// folder itself.
			Assert.True(Work(
				new CreateFolderTask(made),
				new WriteToFileTask(Path.Combine(made, "a.txt"), "hello", false),
				new CopyFileTask(Path.Combine(made, "a.txt"), Path.Combine(root, "copy", "b.txt"))));
			Assert.Equal("hello", File.ReadAllText(Path.Combine(made, "a.txt")));
			Assert.Equal("hello", File.ReadAllText(Path.Combine(root, "copy", "b.txt")));
		}

		[Fact]
		public void WorkDeletesFolders()
		{
			string root = ProgramTests.NewFolder();
			File.WriteAllText(Path.Combine(root, "x.txt"), "x");
			// The true flag deletes the folder even though it still holds x.txt.
			Assert.True(Work(new DeleteFolderTask(root, true)));
			Assert.False(Directory.Exists(root));
		}

		[Fact]
		public void WorkWritesRegistryValues()
		{
			// A new subkey under the current user keeps runs apart. The finally block removes it,
			// and with false it does not throw if the key was never created.
			string key = @"Software\SecurityTests\" + Guid.NewGuid().ToString("N");
			try
			{
				Assert.True(Work(new RegistryKeyTask(Registry.CurrentUser, key, true),
					new RegistryValueTask(Registry.CurrentUser, key, "Name", "Value")));
				using (RegistryKey written = Registry.CurrentUser.OpenSubKey(key))
					Assert.Equal("Value", written.GetValue("Name"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(key, false);
			}
		}

		[Fact]
		public void FailingTaskRollsBackEarlierTasks()
		{
			string root = ProgramTests.NewFolder();
			string made = Path.Combine(root, "made");
			string kept = Path.Combine(root, "kept");
			string file = Path.Combine(root, "file.txt");
			string same = Path.Combine(root, "same.txt");
			Directory.CreateDirectory(kept);
			File.WriteAllText(Path.Combine(kept, "k.txt"), "k");
			File.WriteAllText(file, "old");
			File.WriteAllText(same, "same");

			// A database command without a connection string fails (returns false) without a prompt.
			Assert.False(Work(
				new CreateFolderTask(made),
				new WriteToFileTask(file, "new", false),
				new CopyFileTask(file, Path.Combine(made, "copy.txt")),
				new WriteToFileTask(Path.Combine(root, "new.txt"), "new", false),
				// a copy onto itself copies nothing, so its roll back leaves the file
				new CopyFileTask(same, same),
				new DeleteFolderTask(kept, true),
				new ExecuteDatabaseCommandTask("", null, "fails")));

			// Rollback runs for every earlier task: the created folder goes, together with the
			// copy made inside it.
			Assert.False(Directory.Exists(made));
			// The file that was overwritten gets its old text back.
			Assert.Equal("old", File.ReadAllText(file));
			Assert.False(File.Exists(Path.Combine(root, "new.txt")));
			Assert.Equal("same", File.ReadAllText(same));
			// The deleted folder is restored along with its contents.
			Assert.Equal("k", File.ReadAllText(Path.Combine(kept, "k.txt")));
		}

		[Fact]
		public void CancelRollsBackAndShowsIncompleteStep()
		{
			string made = Path.Combine(ProgramTests.NewFolder(), "made");
			using (Wizard wizard = new Wizard())
			{
				StandardStep start = new StandardStep();
				// The handler runs when the start step is committed and adds the stage to that
				// step's group, so the work step has something to execute.
				start.CommitStep += delegate
				{
					Stage stage = start.Group.Stages.Add("stage", "Stage");
					stage.Tasks.Add("create", new CreateFolderTask(made));
					// The 3000 ms delay, placed after the folder is created, leaves time to press
					// Cancel before the write.
					stage.Tasks.Add("wait", new DelayTask(3000));
					stage.Tasks.Add("write", new WriteToFileTask(Path.Combine(made, "a.txt"), "a", false));
				};
				wizard.Steps.Add("Start", start, "Work");
				wizard.Steps.Add("Work", new WorkStep(), "Done", "Start");
				wizard.Steps.Add("Done", new FinishStep(), "FINISHED");
				// After a cancel the wizard moves to the step with this key, so that step must
				// also be added.
				wizard.IncompleteStep = "Incomplete";
				wizard.Steps.Add("Incomplete", new IncompleteStep());
				wizard.Show();
				// Messages are pumped once so the form is shown before MoveNext commits Start and
				// moves to Work.
				Application.DoEvents();
				wizard.MoveNext();

				// This waits until the create task has run, so the cancel lands during the delay.
				Pump(delegate { return Directory.Exists(made); });
				Assert.Equal("Work", Shown(wizard).Key);
				FindButton(wizard, "Cancel").PerformClick();
				Pump(delegate { return Shown(wizard).Key == "Incomplete"; });

				Assert.Equal("Incomplete", Shown(wizard).Key);
				Assert.False(Directory.Exists(made));
			}
		}

		/// <summary>The step the wizard shows: the one of its steps placed on its form.</summary>
		internal static WizardStep Shown(Wizard wizard)
		{
			// Single throws if no step, or more than one step, has a parent.
			return wizard.Steps.Values.Cast<WizardStep>().Single(s => s.Parent != null);
		}

		static void Pump(Func<bool> done)
		{
			// Waits at most 20 seconds and returns quietly on timeout, so the asserts that follow
			// report the failure.
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!done() && DateTime.Now < end)
			{
				// Processing UI messages lets the wizard's work progress and lets the Cancel click
				// be handled.
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Searches depth first through nested controls and returns the first button whose text
		/// matches, or null if none does.
		/// </summary>
		static Button FindButton(Control parent, string text)
		{
			foreach (Control control in parent.Controls)
			{
				Button button = control as Button;
				if (button != null && button.Text == text)
					return button;
				button = FindButton(control, text);
				if (button != null)
					return button;
			}
			return null;
		}
	}
}
