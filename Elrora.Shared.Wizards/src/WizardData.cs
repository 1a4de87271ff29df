using System;
using System.Collections;
using System.IO;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// The data a wizard gathers: the Groups of work its steps queue, values the steps share (their
	/// names in any case), and the run of that work for a WorkStep.
	/// </summary>
	public class WizardData : IDisposable
	{
		private GroupCollection _groups;
		private Hashtable _sharedData = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private WorkStep _workStep;
		private int _stageDelay;
		private int _taskDelay;
		private string _temporaryFolder;
		private long _totalTime;
		private DateTime _started;

		internal Task CurrentTask;
		internal long DoneTime;

		public WizardData()
		{
			_groups = new GroupCollection(this);
		}

		public GroupCollection Groups
		{
			get { return _groups; }
		}

		public Hashtable SharedData
		{
			get { return _sharedData; }
		}

		public WorkStep WorkStep
		{
			get { return _workStep; }
			set { _workStep = value; }
		}

		/// <summary>Pause in milliseconds after each stage.</summary>
		public int StageDelay
		{
			get { return _stageDelay; }
			set { _stageDelay = value; }
		}

		/// <summary>Pause in milliseconds after each task.</summary>
		public int TaskDelay
		{
			get { return _taskDelay; }
			set { _taskDelay = value; }
		}

		/// <summary>
		/// A folder of this wizard's own under the system temporary folder, created on first use
		/// and ending in a separator. It holds backups and downloads, and goes with Dispose.
		/// </summary>
		public string TemporaryFolder
		{
			get
			{
				if (_temporaryFolder == null)
				{
					string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
					Directory.CreateDirectory(folder);
					_temporaryFolder = folder + Path.DirectorySeparatorChar;
				}
				return _temporaryFolder;
			}
		}

		public string GetTemporaryFileName()
		{
			return TemporaryFolder + Path.GetRandomFileName();
		}

		/// <summary>
		/// Shows the overall progress and the time left, judged from the time taken so far for the
		/// estimated time done.
		/// </summary>
		public void RefreshTimeRemaining()
		{
			if (WorkStep == null || _totalTime <= 0)
				return;

			long done = DoneTime;
			if (CurrentTask != null)
				done += Math.Max(0, CurrentTask.EstimatedTime - CurrentTask.EstimatedTimeRemaining);
			done = Math.Min(done, _totalTime);

			WorkStep.UpdateProgress("~", "~", "~", (int)(done * 1000 / _totalTime));
			double elapsed = (DateTime.Now - _started).TotalMilliseconds;
			WorkStep.UpdateTimeRemaining(done == 0 ? 0 : (int)Math.Min(int.MaxValue, elapsed * (_totalTime - done) / done));
		}

		/// <summary>
		/// Initializes, executes and commits every group. When a group fails, the run is canceled,
		/// or an exception is thrown, everything done so far is rolled back in reverse order.
		/// </summary>
		public bool Execute(WorkStep workStep)
		{
			WorkStep = workStep;
			bool ok = true;
			try
			{
				for (int i = 0; ok && i < Groups.Count; i++)
					ok = Groups[i].DoInit();

				_totalTime = 0;
				DoneTime = 0;
				_started = DateTime.Now;
				foreach (Group group in Groups)
					foreach (Stage stage in group.Stages)
						foreach (Task task in stage.Tasks)
							_totalTime += task.EstimatedTime;
				workStep.SetProgressValues(0, 1000);

				for (int i = 0; ok && i < Groups.Count; i++)
					ok = Groups[i].DoExecute();
				for (int i = 0; ok && i < Groups.Count; i++)
					ok = Groups[i].DoCommit();
			}
			catch
			{
				RollBack();
				throw;
			}

			if (!ok)
				RollBack();
			return ok;
		}

		private void RollBack()
		{
			WorkStep.UpdateProgress("Rolling back...", "", "");
			for (int i = Groups.Count; i > 0; i--)
				Groups[i - 1].DoRollBack();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Groups.Dispose();
				if (_temporaryFolder != null && Directory.Exists(_temporaryFolder))
					Directory.Delete(_temporaryFolder, true);
				_temporaryFolder = null;
			}
		}
	}
}
