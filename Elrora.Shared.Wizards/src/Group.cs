using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;


namespace Elrora.Shared.Wizards
{
    /// <summary>
    ///		Defines a single grouping unit of the individual Stages of a Wizard.
    /// </summary>
    /// <remarks>
    ///		For the Wizard user interface, each Group is displayed as a row item.  In addition, a Group can return
    ///		meaningful user interface specific strings.  For example, the wizard will display the Name of the current
    ///		Group in a confirmation prompt when canceling.
    ///		<para>Any of the Stage events that return a bool can return false to indicate that processing of the Group
    ///		should stop (such as an error has occurred while executing a job).</para>
    /// </remarks>
    public class Group : IDisposable
	{
		private bool				_isComplete = false;
		private bool				_isCommitted = false;
        private bool				_showInSummary = true;
        private string				_name;
		private StageCollection		_stages;
        private WizardData			_wizardData;
        private bool				_ignoreCancel = false;
        private string              _key;		// key in Groups collection

        /// <summary>Raised while initializing execution of the Group.</summary>
        /// <remarks>Cancelling will prevent all further processing.</remarks>
        public event CancelEventHandler				Initializing;
        protected virtual void OnInitializing(CancelEventArgs e)
        {
            if (Initializing != null)
                Initializing(this, e);
        }
        /// <summary>Raised after initializing execution of the Group.</summary>
        public event EventHandler					Initialized;
        protected virtual void OnInitialized(EventArgs e)
        {
            if (Initialized != null)
                Initialized(this, e);
        }

        /// <summary>Raised while executing the Group.</summary>
        /// <remarks>Cancelling will prevent all further processing.</remarks>
        public event CancelEventHandler				Executing;
        protected virtual void OnExecuting(CancelEventArgs e)
        {
            if (Executing != null)
                Executing(this, e);
        }
        /// <summary>Raised after executing the Group.</summary>
        public event EventHandler					Executed;
        protected virtual void OnExecuted(EventArgs e)
        {
            if (Executed != null)
                Executed(this, e);
        }

        /// <summary>Raised while rolling back the Group.</summary>
        /// <remarks>Cancelling will prevent all further processing.</remarks>
        public event CancelEventHandler				RollingBack;
        protected virtual void OnRollingBack(CancelEventArgs e)
        {
            if (RollingBack != null)
                RollingBack(this, e);
        }
        /// <summary>Raised after rolling back the Group.</summary>
        public event EventHandler					RolledBack;
        protected virtual void OnRolledBack(EventArgs e)
        {
            if (RolledBack != null)
                RolledBack(this, e);
        }

        /// <summary>Raised while committing the Group.</summary>
        /// <remarks>Cancelling will prevent all further processing.</remarks>
        public event CancelEventHandler				Committing;
        protected virtual void OnCommitting(CancelEventArgs e)
        {
            if (Committing != null)
                Committing(this, e);
        }
        /// <summary>Raised after committing the Group.</summary>
        public event EventHandler					Committed;
        protected virtual void OnCommitted(EventArgs e)
        {
            if (Committed != null)
                Committed(this, e);
        }


        /// <summary>
        ///		Creates and initializes a new instance of the Group class.
        /// </summary>
        public Group()
		{
			_stages = new StageCollection(this);
        }
        /// <summary>
        ///		Creates and initialized and new instance of the Group class with the given Name.
        /// </summary>
        /// <param name="name">The Name of the object being created.</param>
        public Group(string name)
        {
            _stages = new StageCollection(this);

            _name = name;
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Disposing the group also disposes its stage collection.
                Stages.Dispose();
            }
        }
        
        /// <summary>
        ///		Indicates if all processing has been completed.
        ///	</summary>
        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }

        /// <summary>
        ///		Indicates that commit was successful.
        /// </summary>
        public bool IsCommitted
        {
            get { return _isCommitted; }
            set { _isCommitted = value; }
        }

        /// <summary>
        ///		Indicates if this Group should be visible in the Summary panel.
        /// </summary>
        public bool ShowInSummary
        {
            get { return _showInSummary; }
            set { _showInSummary = value; }
        }
        
        /// <summary>
        ///		A collection of Stage objects that belong to this Group.
        /// </summary>
        public StageCollection Stages
        {
            get { return _stages; }
        }

        /// <summary>
        ///		The WizardData that this Group belongs to.
        /// </summary>
        public WizardData WizardData
        {
            get { return _wizardData; }
			set
			{
				// Once set, WizardData can only be assigned the same instance again. Setting it to
				// null or to another WizardData throws, so a Group belongs to one wizard for its
				// lifetime.
				if (_wizardData != null && _wizardData != value)
					throw new InvalidOperationException("The WizardData for this Group has already been set and cannot be changed.");

				_wizardData = value;
			}
        }

        /// <summary>
        ///		A shortcut property to the WorkStep property of the root WizardData object.
        /// </summary>
        /// <remarks>
        ///		NOTE: If the WizardData property hasn't been set yet, this property will fail.
        /// </remarks>
        public WorkStep WorkStep
        {
            get { return this.WizardData.WorkStep; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool IgnoreCancel
        {
            get { return _ignoreCancel; }
            set { _ignoreCancel = value; }
        }

        public bool Canceled
        {
            get
            {
                // IgnoreCancel hides the WorkStep cancel flag completely. Otherwise this reads
                // WorkStep, which needs WizardData to be set first.
                if (IgnoreCancel)
                    return false;
                else
                    return WorkStep.IsCanceled;
            }
        }

        /// <summary>Get/set key for IDictionary-type access to Groups</summary>
        public string Key
        {
            get { return _key; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Key");
                // The key can change freely until WizardData is set. After that only the same
                // value is accepted. GroupCollection.Insert sets Key before WizardData, so the
                // first insert always succeeds.
                if (WizardData != null && _key != null && _key != value)
                    throw new InvalidOperationException("Key cannot be changed once added to a collection.");

                _key = value;
            }
        }

        protected virtual bool Init()
        {
            for (int i = 0; i < Stages.Count; i++)
            {
                // With IgnoreCancel set, a failing stage does not stop the loop: the remaining
                // stages still run and Init returns true.
                if (!Stages[i].DoInit() && !IgnoreCancel)
                    return false;
            }
            return true;
        }
        public virtual bool Execute()
        {
            for (int i = 0; i < Stages.Count; i++)
            {
                if (!Stages[i].DoExecute() && !IgnoreCancel)
                    return false;

				// Pauses after every stage, including the last, for WizardData.StageDelay.
				// WizardData must already be set, or this throws a NullReferenceException.
				System.Threading.Thread.Sleep(WizardData.StageDelay);
            }

			// Reached only when every stage succeeded or failures were ignored. DoExecute
			// overwrites this value with the return value anyway.
			IsComplete = true;
			
			return true;
        }
        public virtual bool RollBack()
		{
			// Stages are undone in reverse order, last stage first. Unlike the other loops,
			// IgnoreCancel is not checked here, so the first stage that returns false always stops
			// the rollback. Stages before it stay unrolled and IsComplete is left unchanged.
			for (int i = Stages.Count; i > 0; i--)
			{
				if (!Stages[i-1].DoRollBack())
					return false;

				System.Threading.Thread.Sleep(WizardData.StageDelay);
			}
			
			return true;
		}
        public virtual bool Commit()
        {
			for (int i = 0; i < Stages.Count; i++)
			{
				if (!Stages[i].DoCommit() && !IgnoreCancel)
					return false;
			}

			IsCommitted = true;

			return true;
        }

        protected internal bool DoInit()
        {
            // If a cancel is already pending, no events are raised and no stage is touched.
            if (Canceled)
                return false;

            CancelEventArgs args = new CancelEventArgs();
            
            OnInitializing(args);

            if (args.Cancel && !IgnoreCancel)
                return false;
            
            bool ret = Init();
            
            // Raised even when Init returned false, so handlers must check state themselves rather
            // than assume success.
            OnInitialized(EventArgs.Empty);

            return ret;
        }
        protected internal bool DoExecute()
        {
			if (Canceled)
				return false;

            CancelEventArgs args = new CancelEventArgs();

			// Progress shows this group's Name before Executing is raised, so it is displayed even
			// if a handler cancels.
			WorkStep.UpdateProgress("", "", this.Name);
        
            OnExecuting(args);

            if (args.Cancel && !IgnoreCancel)
                return false;
            
            // Overwrites any earlier value, so a failed re-run clears IsComplete.
            IsComplete = Execute();

            OnExecuted(EventArgs.Empty);
            
            return IsComplete;
        }
        protected internal bool DoRollBack()
        {
            // Canceled is not checked here, so rollback still runs after the WorkStep has been
            // canceled.
            CancelEventArgs args = new CancelEventArgs();
            
            OnRollingBack(args);

            if (args.Cancel && !IgnoreCancel)
                return false;
            
            bool ret = RollBack();

            OnRolledBack(EventArgs.Empty);
            
            return ret;
        }
        protected internal bool DoCommit()
        {
			if (Canceled)
				return false;

            CancelEventArgs args = new CancelEventArgs();
            
            OnCommitting(args);

            if (args.Cancel && !IgnoreCancel)
                return false;
            
            // As with IsComplete, a failed commit resets IsCommitted to false.
            IsCommitted = Commit();

            OnCommitted(EventArgs.Empty);
            
            return IsCommitted;
        }
    }

    
}
