using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Dialog that shows one WizardStep at a time and moves between the steps by their keys in
	/// Steps. A step whose NextStep is "FINISHED" (or that is a finish step) closes the wizard.
	/// </summary>
	public class Wizard : Form
	{
		public const string FinishedStep = "FINISHED";

		private StepDictionary _steps;
		private WizardData _wizardData = new WizardData();
		private string _firstStep;
		private string _incompleteStep;
		private WizardStep _current;
		private Stack _history = new Stack();
		private WizardStyle _wizardStyle = WizardStyle.Standard;
		private bool _closing;

		private Panel _header;
		private Label _title;
		private Label _subTitle;
		private Panel _side;
		private Panel _content;
		private Label _splashTitle;
		private Label _splashSubTitle;
		private Panel _buttons;
		private SkinnedButton _help;
		private SkinnedButton _back;
		private SkinnedButton _next;
		private SkinnedButton _cancel;

		/// <summary>Raised when the user cancels the wizard.</summary>
		public event EventHandler Canceled;
		/// <summary>Raised when the user asks for help on the current step.</summary>
		public event StepEventHandler Help;

		public Wizard()
		{
			_steps = new StepDictionary(this);
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_header = new Panel();
			_title = new Label();
			_subTitle = new Label();
			_side = new Panel();
			_content = new Panel();
			_splashTitle = new Label();
			_splashSubTitle = new Label();
			_buttons = new Panel();
			_help = new SkinnedButton();
			_back = new SkinnedButton();
			_next = new SkinnedButton();
			_cancel = new SkinnedButton();
			Line headerLine = new Line();
			Line buttonLine = new Line();
			SuspendLayout();

			_title.Dock = DockStyle.Top;
			_title.Height = 22;
			_title.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);
			_subTitle.Dock = DockStyle.Fill;
			_subTitle.Padding = new Padding(16, 0, 0, 0);
			headerLine.Dock = DockStyle.Bottom;
			_header.BackColor = SystemColors.Window;
			_header.Dock = DockStyle.Top;
			_header.Height = 60;
			_header.Padding = new Padding(12, 8, 0, 0);
			_header.Controls.Add(_subTitle);
			_header.Controls.Add(_title);
			_header.Controls.Add(headerLine);

			_side.Dock = DockStyle.Left;
			_side.Width = 164;
			_side.Paint += new PaintEventHandler(_side_Paint);

			_splashTitle.Dock = DockStyle.Top;
			_splashTitle.Height = 40;
			_splashTitle.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 14, FontStyle.Bold);
			_splashSubTitle.Dock = DockStyle.Top;
			_splashSubTitle.Height = 32;
			_content.Dock = DockStyle.Fill;
			_content.Padding = new Padding(12);
			_content.Controls.Add(_splashSubTitle);
			_content.Controls.Add(_splashTitle);

			_help.Text = "&Help";
			_help.Location = new Point(12, 12);
			_help.Visible = false;
			_help.Click += new EventHandler(_help_Click);
			_back.Text = "< &Back";
			_back.Click += new EventHandler(_back_Click);
			_next.Text = "&Next >";
			_next.Click += new EventHandler(_next_Click);
			_cancel.Text = "Cancel";
			_cancel.Click += new EventHandler(_cancel_Click);
			_back.Location = new Point(264, 12);
			_next.Location = new Point(351, 12);
			_cancel.Location = new Point(450, 12);
			foreach (SkinnedButton button in new SkinnedButton[] { _back, _next, _cancel })
			{
				button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				button.Size = new Size(75, 23);
			}
			_help.Size = new Size(75, 23);
			buttonLine.Dock = DockStyle.Top;
			_buttons.Dock = DockStyle.Bottom;
			_buttons.Size = new Size(537, 46);
			_buttons.Controls.AddRange(new Control[] { buttonLine, _help, _back, _next, _cancel });

			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(537, 382);
			Controls.Add(_content);
			Controls.Add(_side);
			Controls.Add(_header);
			Controls.Add(_buttons);
			Font = SystemFonts.MessageBoxFont;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = _next;
			WizardStyle = WizardStyle.Standard;
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_steps.Dispose();
				_wizardData.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Properties
		[Browsable(false)]
		public StepDictionary Steps
		{
			get { return _steps; }
		}

		[Browsable(false)]
		public WizardData WizardData
		{
			get { return _wizardData; }
		}

		/// <summary>The key of the step shown first.</summary>
		public string FirstStep
		{
			get { return _firstStep; }
			set { _firstStep = value; }
		}

		/// <summary>The key of the step shown when the work is canceled or fails.</summary>
		public string IncompleteStep
		{
			get { return _incompleteStep; }
			set { _incompleteStep = value; }
		}

		public WizardStyle WizardStyle
		{
			get { return _wizardStyle; }
			set
			{
				_wizardStyle = value;
				_header.Visible = value != WizardStyle.Splash;
				_side.Visible = value == WizardStyle.Splash;
				_splashTitle.Visible = value == WizardStyle.Splash;
				_splashSubTitle.Visible = value == WizardStyle.Splash;
				// The empty style leaves navigation to the step itself.
				_buttons.Visible = value != WizardStyle.Empty;
			}
		}

		public bool BackEnabled
		{
			get { return _back.Enabled; }
			set { _back.Enabled = value; }
		}

		public bool NextEnabled
		{
			get { return _next.Enabled; }
			set { _next.Enabled = value; }
		}

		public bool CancelEnabled
		{
			get { return _cancel.Enabled; }
			set { _cancel.Enabled = value; }
		}

		public bool HelpVisible
		{
			get { return _help.Visible; }
			set { _help.Visible = value; }
		}
		#endregion

		#region Navigation
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (WizardStep step in Steps.Values)
				step.OnResetStep(EventArgs.Empty);
			if (FirstStep != null && Steps.Contains(FirstStep))
				ShowStep(FirstStep, false);
		}

		/// <summary>
		/// Commits the current step and moves to its NextStep, or closes the wizard when the step
		/// is the last one. A step that cancels its commit stays.
		/// </summary>
		public void MoveNext()
		{
			CancelEventArgs e = new CancelEventArgs();
			_current.OnCommitStep(e);
			if (e.Cancel)
				return;

			if (_current.IsFinish || _current.NextStep == FinishedStep)
				CloseWizard(DialogResult.OK);
			else
				ShowStep(_current.NextStep, true);
		}

		/// <summary>Returns to the previous step; "AUTO" means the step shown before.</summary>
		public void MoveBack()
		{
			string key = PreviousKey();
			if (key == null)
				return;
			// Going back onto a WorkStep would run its work again, so its own previous step is
			// shown instead.
			if (Steps[key] is WorkStep)
				key = Steps[key].PreviousStep;
			while (_history.Count > 0 && (string)_history.Pop() != key)
			{
			}
			ShowStep(key, false);
		}

		/// <summary>Shows the incomplete step, or closes the wizard when there is none.</summary>
		public void MoveIncomplete()
		{
			_history.Clear();
			if (IncompleteStep != null && Steps.Contains(IncompleteStep))
				ShowStep(IncompleteStep, false);
			else
				CloseWizard(DialogResult.Cancel);
		}

		private string PreviousKey()
		{
			string key = _current.PreviousStep;
			if (key == WizardStep.AutoStep)
				key = _history.Count > 0 ? (string)_history.Peek() : null;
			return key != null && Steps.Contains(key) ? key : null;
		}

		private void ShowStep(string key, bool forward)
		{
			WizardStep step = Steps[key];
			if (step == null)
				throw new ArgumentException(string.Format("The wizard has no step '{0}'.", key), "key");

			if (_current != null)
			{
				if (forward)
					_history.Push(_current.Key);
				_current.TitleChanged -= new EventHandler(Step_TitleChanged);
				_current.SubTitleChanged -= new EventHandler(Step_TitleChanged);
				_content.Controls.Remove(_current);
			}
			_current = step;
			step.TitleChanged += new EventHandler(Step_TitleChanged);
			step.SubTitleChanged += new EventHandler(Step_TitleChanged);
			step.Dock = DockStyle.Fill;
			_content.Controls.Add(step);
			step.BringToFront();

			BackEnabled = PreviousKey() != null;
			NextEnabled = true;
			CancelEnabled = true;
			_next.Text = step.IsFinish || step.NextStep == FinishedStep ? "&Finish" : "&Next >";
			Step_TitleChanged(step, EventArgs.Empty);
			step.OnShowStep(EventArgs.Empty);
		}

		private void Step_TitleChanged(object sender, EventArgs e)
		{
			_title.Text = _splashTitle.Text = _current.Title;
			_subTitle.Text = _splashSubTitle.Text = _current.SubTitle;
			if (Text == null || Text.Length == 0)
				Text = _current.Title;
		}

		private void CloseWizard(DialogResult result)
		{
			_closing = true;
			DialogResult = result;
			Close();
		}

		/// <summary>
		/// Raises Canceled, and closes the wizard unless a handler moved it to another step or a
		/// WorkStep took the cancel: its StopWork can return before WorkFinished, which rolls back
		/// and shows the incomplete step later from the message loop.
		/// </summary>
		private bool Cancel()
		{
			WizardStep before = _current;
			OnCanceled(EventArgs.Empty);
			return _current == before && !(before is WorkStep && ((WorkStep)before).IsCanceled);
		}

		protected virtual void OnCanceled(EventArgs e)
		{
			if (Canceled != null)
				Canceled(this, e);
		}

		protected virtual void OnHelp(StepEventArgs e)
		{
			if (Help != null)
				Help(this, e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!_closing && e.CloseReason == CloseReason.UserClosing && !Cancel())
				e.Cancel = true;
			base.OnFormClosing(e);
		}
		#endregion

		private void _next_Click(object sender, EventArgs e)
		{
			MoveNext();
		}

		private void _back_Click(object sender, EventArgs e)
		{
			MoveBack();
		}

		private void _cancel_Click(object sender, EventArgs e)
		{
			if (Cancel())
				CloseWizard(DialogResult.Cancel);
		}

		private void _help_Click(object sender, EventArgs e)
		{
			OnHelp(new StepEventArgs(_current));
		}

		private void _side_Paint(object sender, PaintEventArgs e)
		{
			using (LinearGradientBrush brush = new LinearGradientBrush(_side.ClientRectangle,
				SystemColors.ActiveCaption, SystemColors.GradientActiveCaption, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, _side.ClientRectangle);
			}
		}
	}
}
