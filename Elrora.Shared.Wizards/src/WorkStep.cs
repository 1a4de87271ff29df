/*
 * Runs a wizard's long task on a background thread while a wizard step shows its progress, then
 * moves the wizard on or marks it incomplete when the task ends. Showing the step calls Start,
 * which launches DoWork through an asynchronous delegate. WorkFinished then runs back on the UI
 * thread, signals _stopped, and raises Completed or Canceled depending on _workCompleted and the
 * _canceled event. The wizard's Canceled event is routed to StopWork, which sets _canceled and
 * waits while pumping messages. Each progress and label update marshals itself onto the UI thread
 * with Invoke, so DoWork may call them directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// A wizard step whose work is done by DoWork on a background thread; derived classes must set
    /// PreviousStep explicitly or OnShowStep throws.
    /// </summary>
    public class WorkStep : WizardStep
    {
        private System.Windows.Forms.ProgressBar _progress;
        private System.Windows.Forms.Panel panel1;
        private Label _time;
        private Label _task;
        private Label _stage;
        private Label _group;
        private Label _note;
        private System.ComponentModel.IContainer components;

        public WorkStep()
            : base()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Both events start unsignaled: _canceled is set by StopWork and polled through
            // IsCanceled, and _stopped is set by WorkFinished and awaited by StopWork.
            _canceled = new System.Threading.ManualResetEvent(false);
            _stopped = new System.Threading.ManualResetEvent(false);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._progress = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this._group = new System.Windows.Forms.Label();
            this._stage = new System.Windows.Forms.Label();
            this._task = new System.Windows.Forms.Label();
            this._time = new System.Windows.Forms.Label();
            this._subProgressPanel = new System.Windows.Forms.Panel();
            this._subTask = new System.Windows.Forms.Label();
            this._subProgress = new System.Windows.Forms.ProgressBar();
            this._note = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this._subProgressPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _progress
            // 
            this._progress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._progress.Location = new System.Drawing.Point(0, 114);
            this._progress.Name = "_progress";
            this._progress.Size = new System.Drawing.Size(546, 23);
            this._progress.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this._note,
                                                                                 this._group,
                                                                                 this._stage,
                                                                                 this._task,
                                                                                 this._progress,
                                                                                 this._time});
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(546, 160);
            this.panel1.TabIndex = 1;
            // 
            // _group
            // 
            this._group.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._group.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._group.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold,
                                                       System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this._group.Location = new System.Drawing.Point(0, 36);
            this._group.Name = "_group";
            this._group.Size = new System.Drawing.Size(546, 23);
            this._group.TabIndex = 4;
            // 
            // _stage
            // 
            this._stage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._stage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._stage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold,
                                                       System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this._stage.Location = new System.Drawing.Point(0, 59);
            this._stage.Name = "_stage";
            this._stage.Size = new System.Drawing.Size(546, 23);
            this._stage.TabIndex = 3;
            // 
            // _task
            // 
            this._task.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._task.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._task.Location = new System.Drawing.Point(0, 82);
            this._task.Name = "_task";
            this._task.Size = new System.Drawing.Size(546, 32);
            this._task.TabIndex = 2;
            // 
            // _time
            // 
            this._time.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._time.Location = new System.Drawing.Point(0, 137);
            this._time.Name = "_time";
            this._time.Size = new System.Drawing.Size(546, 23);
            this._time.TabIndex = 1;
            // 
            // _subProgressPanel
            // 
            this._subProgressPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                          this._subTask,
                                                                                          this._subProgress});
            this._subProgressPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._subProgressPanel.Location = new System.Drawing.Point(0, 160);
            this._subProgressPanel.Name = "_subProgressPanel";
            this._subProgressPanel.Size = new System.Drawing.Size(546, 56);
            this._subProgressPanel.TabIndex = 2;
            this._subProgressPanel.Visible = false;
            // 
            // _subTask
            // 
            this._subTask.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._subTask.Location = new System.Drawing.Point(0, 1);
            this._subTask.Name = "_subTask";
            this._subTask.Size = new System.Drawing.Size(546, 32);
            this._subTask.TabIndex = 0;
            this._subTask.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // _subProgress
            // 
            this._subProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._subProgress.Location = new System.Drawing.Point(0, 33);
            this._subProgress.Name = "_subProgress";
            this._subProgress.Size = new System.Drawing.Size(546, 23);
            this._subProgress.TabIndex = 1;
            // 
            // _note
            // 
            this._note.Dock = System.Windows.Forms.DockStyle.Fill;
            this._note.Name = "_note";
            this._note.Size = new System.Drawing.Size(546, 36);
            this._note.TabIndex = 5;
            this._note.Text = "Please wait while the wizard performs the requested tasks...";
            // 
            // WorkStep
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this._subProgressPanel,
                                                                          this.panel1});
            this.Name = "WorkStep";
            this.SubTitle = "Now performing the requested tasks. You may cancel at any time.";
            this.Title = "Working...";
            this.panel1.ResumeLayout(false);
            this._subProgressPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion


        /// <summary>
        /// _workThread is assigned inside DoWorkWrapper and cleared when DoWork returns or in
        /// WorkFinished; Working, StopWork, PauseWork and ResumeWork all test it for null.
        /// </summary>
        private System.Threading.Thread _workThread;
        /// <summary>
        /// Holds the last value passed to SetComplete and is read by WorkFinished; it starts false,
        /// so work that never calls SetComplete(true) ends as canceled.
        /// </summary>
        private bool _workCompleted;
        private System.Threading.ManualResetEvent _canceled;
        private Label _subTask;
        private ProgressBar _subProgress;
        private Panel _subProgressPanel;
        private System.Threading.ManualResetEvent _stopped;
        private EventHandler _canceledHandlers;
        private EventHandler _completedHandlers;

        /// <summary>
        /// The synchronized add and remove lock on this instance, so handlers can be attached from
        /// any thread.
        /// </summary>
        public event EventHandler Canceled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _canceledHandlers += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _canceledHandlers -= value; }
        }

        /// <summary>
        /// The wizard's Canceled event is detached first so a later wizard cancel does not call
        /// StopWork for work that has already ended; a new delegate with the same target and method
        /// removes the one added in StartWork.
        /// </summary>
        protected virtual void OnCanceled(EventArgs e)
        {
            this.Wizard.Canceled -= new EventHandler(this.WorkCanceled);

            if (_canceledHandlers != null)
            {
                _canceledHandlers(this, e);
            }

            // Runs after the Canceled handlers, so they still see this step before the wizard
            // moves away.
            this.Wizard.MoveIncomplete();
        }

        public event EventHandler Completed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _completedHandlers += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _completedHandlers -= value; }
        }

        protected virtual void OnCompleted(EventArgs e)
        {
            this.Wizard.Canceled -= new EventHandler(this.WorkCanceled);

            if (_completedHandlers != null)
            {
                _completedHandlers(this, e);
            }

            // StartWork disabled Next, so it must be enabled again before MoveNext.
            this.Wizard.NextEnabled = true;
            this.Wizard.MoveNext();
        }


        public bool Working
        {
            // True while a work thread is recorded.
            get { return _workThread != null; }
        }

        public bool IsCanceled
        {
            // Polls with a zero timeout and returns at once; DoWork can check it in its loop to
            // stop early after StopWork sets the event.
            get { return _canceled.WaitOne(0, true); }
        }

        public string Note
        {
            get { return _note.Text; }
            set { _note.Text = value; }
        }


        /// <summary>
        /// Virtual so a derived step can prepare before starting or replace the start; OnShowStep
        /// calls it each time the step is shown.
        /// </summary>
        public virtual void Start()
        {
            this.StartWork();
        }


        public void Pause()
        {
            this.PauseWork();
        }

        public void Resume()
        {
            this.ResumeWork();
        }



        #region Basic Threading

        protected void StartWork()
        {
            // Subscribed on every call, so the user's Cancel reaches WorkCanceled and StopWork
            // while the work runs.
            this.Wizard.Canceled += new EventHandler(this.WorkCanceled);

            this.Wizard.BackEnabled = false;

            if (_workThread == null)
            {
                this.Wizard.NextEnabled = false;
                this.Wizard.BackEnabled = false;
                // BeginInvoke on the delegate runs DoWorkWrapper on a thread-pool thread and calls
                // WorkFinished there once it returns or throws.
                MethodInvoker mi = new MethodInvoker(DoWorkWrapper);
                mi.BeginInvoke(new AsyncCallback(this.WorkFinished), null);
            }
        }

        protected void StopWork(int timeout)
        {
            if (_workThread != null)
            {
                // Cancel is disabled so a second request cannot start another stop loop;
                // WorkFinished enables it again.
                this.Wizard.CancelEnabled = false;
                _canceled.Set();
                // A suspended thread cannot see the cancel flag or finish, so it is resumed first.
                if ((_workThread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
                {
                    _workThread.Resume();
                }
                // Waits in 100 ms rounds and calls Application.DoEvents between them, so the
                // worker's Invoke calls and WorkFinished, which all need the UI thread, can still
                // run while this loop holds it.
                while (_workThread != null && _workThread.IsAlive)
                {
                    if (System.Threading.WaitHandle.WaitAll(new System.Threading.ManualResetEvent[] {_stopped}, 100, true))
                    {
                        break;
                    }
                    else if (timeout != -1)
                    {
                        // A timeout of -1 waits forever. Otherwise each failed round costs 100:
                        // starting at 250 the count goes 150, 50, -50, and Abort is called after
                        // the third round; later rounds call Abort again while the thread stays
                        // alive.
                        timeout -= 100;
                        if (timeout <= 0)
                        {
                            _workThread.Abort();
                        }
                    }
                    Application.DoEvents();
                }
            }
        }

        protected void PauseWork()
        {
            if (_workThread != null)
            {
                _workThread.Suspend();
            }
        }


        protected void ResumeWork()
        {
            if (_workThread != null)
            {
                _workThread.Resume();
            }
        }


        /// <summary>
        /// The default work hands this step to the wizard data's Execute and stores its result; an
        /// override must call SetComplete(true) itself for the wizard to advance.
        /// </summary>
        protected virtual void DoWork()
        {
            SetComplete(this.Wizard.WizardData.Execute(this));
        }


        private delegate void BoolDelegate(bool complete);

        private void DoWorkWrapper()
        {
            try
            {
                // Recorded here, on the worker thread itself, because BeginInvoke gives no handle
                // to the pool thread.
                _workThread = System.Threading.Thread.CurrentThread;
                // Resets both ranges to 0..0, which hides the sub-progress panel, and clears all
                // labels before each run.
                this.SetSubProgressValues(0, 0);
                this.SetProgressValues(0, 0);
                this.UpdateProgress("", "", "", 0);
                this.UpdateSubProgress("", 0);
                DoWork();
                _workThread = null;
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // Reached when StopWork's timeout aborts the thread; the runtime raises the abort
                // again at the end of this block, after SetComplete(false) has run.
                if (ex != null)
                {
                    MessageBoxEx.Show(
                        this,
                        "The work progress was not able to stop cleanly.",
                        "Warning",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                SetComplete(false);
            }
            catch (Exception ex)
            {
                // Any other failure is shown to the user with its message and counts as an
                // incomplete run.
                MessageBoxEx.Show(
                    this,
                    String.Format(
                        "An unexpected error has occurred while processing the requested tasks.\n\n{0}", 
                        ex.Message),
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                SetComplete(false);
            }
        }


        private void WorkFinished(IAsyncResult ar)
        {
            // The async callback arrives on the worker thread, so it re-enters itself on the UI
            // thread before touching the wizard.
            if (this.InvokeRequired)
            {
                this.Invoke(new AsyncCallback(this.WorkFinished), new object[] {ar});
            }
            else
            {
                if (ar.IsCompleted)
                {
                    // Setting _stopped ends the wait loop in StopWork if the user canceled.
                    _stopped.Set();

                    this.Wizard.CancelEnabled = true;

                    // Both a true result and no cancel request are needed: work that returned true
                    // after the user pressed Cancel still goes to OnCanceled.
                    if (_workCompleted && !IsCanceled)
                        OnCompleted(EventArgs.Empty);
                    else
                        OnCanceled(EventArgs.Empty);
                    // Also cleared here because DoWorkWrapper leaves it set when DoWork throws.
                    _workThread = null;
                }
            }
        }


        private void WorkCanceled(object sender, EventArgs e)
        {
            // -1 makes StopWork wait until the work ends by itself, without aborting.
            this.StopWork(-1);
        }

        /// <summary>
        /// Marshaled to the UI thread so the flag is written on the same thread where WorkFinished
        /// reads it.
        /// </summary>
        protected void SetComplete(bool complete)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new BoolDelegate(this.SetComplete), new object[] {complete});
            }
            else
            {
                _workCompleted = complete;
            }
        }
        #endregion


        #region Threaded UI updates

        public void SetProgressValues(int minimum, int maximum)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetProgressValuesDelegate(this.SetProgressValues), new object[] {minimum, maximum});
            }
            else
            {
                // Value is reset to the new minimum, so each new range starts from an empty bar.
                _progress.Minimum = minimum;
                _progress.Maximum = maximum;
                _progress.Value = minimum;
            }
        }

        public void SetSubProgressValues(int minimum, int maximum)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetProgressValuesDelegate(this.SetSubProgressValues), new object[] {minimum, maximum});
            }
            else
            {
                // A 0..0 range is the signal to hide the sub-progress panel; any other range shows
                // it.
                if (minimum == 0 && maximum == 0)
                {
                    _subProgressPanel.Visible = false;
                }
                else
                {
                    _subProgressPanel.Visible = true;
                    _subProgress.Minimum = minimum;
                    _subProgress.Maximum = maximum;
                    _subProgress.Value = minimum;
                }
            }
        }

        private delegate void SetProgressValuesDelegate(int min, int max);

        private delegate void UpdateProgress1(string task, string stage, string group, int progress);

        /// <summary>
        /// Sets the three labels through the three-string overload, then the bar position; the
        /// position must lie within the range from SetProgressValues or the ProgressBar throws.
        /// </summary>
        public void UpdateProgress(string task, string stage, string group, int progress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgress1(this.UpdateProgress), new object[] {task, stage, group, progress});
            }
            else
            {
                UpdateProgress(task, stage, group);
                _progress.Value = progress;
            }
        }

        private delegate void UpdateProgress2(string task, string stage, string group);


        public void UpdateProgress(string task, string stage, string group)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgress2(this.UpdateProgress), new object[] {task, stage, group});
            }
            else
            {
                // "~" leaves a label unchanged: UpdateProgress("Copying", "~", "~") changes only
                // the task line.
                if (group != "~")
                    _group.Text = group;
                if (stage != "~")
                    _stage.Text = stage;
                if (task != "~")
                    _task.Text = task;
            }
        }

        /// <summary>
        /// Also reused by UpdateSubProgress(string), which has the same signature.
        /// </summary>
        private delegate void UpdateProgress3(string task);

        public void UpdateProgress(string task)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgress3(this.UpdateProgress), new object[] {task});
            }
            else
            {
                if (task != "~")
                    _task.Text = task;
            }
        }

        /// <summary>
        /// Also reused by UpdateSubProgress(string, int).
        /// </summary>
        private delegate void UpdateProgress4(string task, int progress);

        public void UpdateProgress(string task, int progress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgress4(this.UpdateProgress), new object[] {task, progress});
            }
            else
            {
                if (task != "~")
                    _task.Text = task;
                _progress.Value = progress;
            }
        }

        public void UpdateSubProgress(string task)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgress3(this.UpdateSubProgress), new object[] {task});
            }
            else
            {
                if (task != "~")
                    _subTask.Text = task;
            }
        }

        public void UpdateSubProgress(string task, int progress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateProgress4(this.UpdateSubProgress), new object[] {task, progress});
            }
            else
            {
                if (task != "~")
                    _subTask.Text = task;
                _subProgress.Value = progress;
            }
        }

        public void IncrementProgress()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.IncrementProgress));
            }
            else
            {
                // ProgressBar.Increment keeps the value within Minimum and Maximum, so extra calls
                // at either end have no effect.
                _progress.Increment(1);
            }
        }

        public void DecrementProgress()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.DecrementProgress));
            }
            else
            {
                _progress.Increment(-1);
            }
        }

        public void IncrementSubProgress()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.IncrementSubProgress));
            }
            else
            {
                _subProgress.Increment(1);
            }
        }

        public void DecrementSubProgress()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.DecrementSubProgress));
            }
            else
            {
                _subProgress.Increment(-1);
            }
        }

        private delegate void UpdateTimeRemainingDelegate(int remaining);

        /// <summary>
        /// remaining is in milliseconds, and each unit is found by integer division.
        /// </summary>
        public void UpdateTimeRemaining(int remaining)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateTimeRemainingDelegate(this.UpdateTimeRemaining), new object[] {remaining});
            }
            else
            {
                // 0 clears the text. For example 45500 shows 45 seconds, 150000 shows 2 minutes,
                // 5400000 shows 1 hours, 30 minutes, and a day or more falls to TimeSpan's text,
                // so 90000000 gives 1.01:00:00.
                if (remaining == 0)
                {
                    _time.Text = "";
                }
                else if (remaining < 60000)
                {
                    _time.Text = string.Format("Time remaining: {0} seconds", remaining/1000);
                }
                else if (remaining < 3600000)
                {
                    _time.Text = string.Format("Time remaining: {0} minutes", remaining/60000);
                }
                else if (remaining < 86400000)
                {
                    _time.Text = string.Format(
                        "Time remaining: {0} hours, {1} minutes"
                        , remaining/3600000
                        , (remaining%3600000)/60000);
                }
                else
                {
                    _time.Text = string.Format("Time remaining: {0}", TimeSpan.FromMilliseconds(remaining));
                }
            }
        }


        #endregion

        protected internal override void OnShowStep(EventArgs e)
        {
            // Derived steps must assign PreviousStep before being shown; leaving it equal to
            // AutoStep throws here.
            if (this.PreviousStep == AutoStep)
            {
                throw new System.InvalidOperationException(
                    "You must explicitly assign a value to the PreviousStep value for WorkStep derived classes.");
            }
            else
            {
                base.OnShowStep(e);
                // Work starts as soon as the step is shown, after the base handling.
                this.Start();
            }
        }
    }
}
