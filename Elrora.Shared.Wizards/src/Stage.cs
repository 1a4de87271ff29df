using System;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// A named, ordered set of Tasks inside a Group. Tasks run in order and are rolled back in
	/// reverse order; only tasks that completed are rolled back.
	/// </summary>
	public class Stage : IDisposable
	{
		private string _name;
		private string _key;
		private Group _group;
		private TaskCollection _tasks;
		private bool _isComplete;
		private bool _isCommitted;

		public Stage(string name)
		{
			_name = name;
			_tasks = new TaskCollection(this);
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public Group Group
		{
			get { return _group; }
			set { _group = value; }
		}

		public TaskCollection Tasks
		{
			get { return _tasks; }
		}

		public WizardData WizardData
		{
			get { return Group.WizardData; }
		}

		public bool IsComplete
		{
			get { return _isComplete; }
			set { _isComplete = value; }
		}

		public bool IsCommitted
		{
			get { return _isCommitted; }
			set { _isCommitted = value; }
		}

		protected virtual bool Init()
		{
			return true;
		}

		protected virtual bool Execute()
		{
			for (int i = 0; i < Tasks.Count; i++)
			{
				if (!Tasks[i].DoExecute())
					return false;

				System.Threading.Thread.Sleep(WizardData.TaskDelay);
			}
			return true;
		}

		protected virtual bool RollBack()
		{
			for (int i = Tasks.Count; i > 0; i--)
			{
				if (Tasks[i - 1].IsComplete && !Tasks[i - 1].DoRollBack())
					return false;
			}
			return true;
		}

		protected virtual bool Commit()
		{
			for (int i = 0; i < Tasks.Count; i++)
			{
				if (!Tasks[i].DoCommit())
					return false;
			}
			return true;
		}

		protected internal bool DoInit()
		{
			if (Group.Canceled)
				return false;
			return Init();
		}

		protected internal bool DoExecute()
		{
			if (Group.Canceled)
				return false;

			WizardData.WorkStep.UpdateProgress("", this.Name, "~");
			IsComplete = Execute();
			return IsComplete;
		}

		protected internal bool DoRollBack()
		{
			return RollBack();
		}

		protected internal bool DoCommit()
		{
			if (Group.Canceled)
				return false;

			IsCommitted = Commit();
			return IsCommitted;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				Tasks.Dispose();
		}
	}
}
