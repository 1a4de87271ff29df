using System;
using System.Drawing;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// A page shown inside a SuperForm: an optional header (title and description), a body, and a
	/// row of buttons and links at the bottom. InitializePanel runs once, when the form first shows
	/// the panel.
	/// </summary>
	public class SplitPanel : SuperFormPanel
	{
		readonly SecureLicenseContext _context;
		readonly Panel _headerPanel = new Panel();
		readonly Label _headerTitle = new Label();
		readonly Label _headerDescription = new Label();
		readonly Panel _bodyPanel = new Panel();
		readonly FlowLayoutPanel _bottomPanel = new FlowLayoutPanel();
		bool _initialized;

		public SplitPanel(SecureLicenseContext context)
		{
			_context = context;

			_headerTitle.Dock = DockStyle.Top;
			_headerTitle.Height = 22;
			_headerTitle.Font = new Font(Font, FontStyle.Bold);
			_headerDescription.Dock = DockStyle.Fill;
			_headerPanel.Dock = DockStyle.Top;
			_headerPanel.Height = 60;
			_headerPanel.Padding = new Padding(8);
			_headerPanel.Visible = false;
			_headerPanel.Controls.Add(_headerDescription);
			_headerPanel.Controls.Add(_headerTitle);

			_bottomPanel.Dock = DockStyle.Bottom;
			_bottomPanel.Height = 36;
			_bottomPanel.FlowDirection = FlowDirection.RightToLeft;
			_bottomPanel.Padding = new Padding(4);

			_bodyPanel.Dock = DockStyle.Fill;
			_bodyPanel.BackColor = Color.Transparent;

			Controls.Add(_bodyPanel);
			Controls.Add(_bottomPanel);
			Controls.Add(_headerPanel);
			Size = new Size(520, 360);
		}

		/// <summary>The context the panel's form was opened for; may be null.</summary>
		public SecureLicenseContext Context { get { return _context; } }

		/// <summary>The area between the header and the bottom row that holds the page's controls.</summary>
		public Panel BodyPanel { get { return _bodyPanel; } }

		/// <summary>Builds the page; called once before it is first shown.</summary>
		protected virtual void InitializePanel()
		{
		}

		internal void EnsureInitialized()
		{
			if (_initialized)
				return;
			_initialized = true;
			InitializePanel();
		}

		/// <summary>Shows the header with the given title and description; a null title hides it.</summary>
		protected void SetHeader(string title, string description)
		{
			_headerTitle.Text = title;
			_headerDescription.Text = description;
			_headerPanel.Visible = title != null;
		}

		protected SkinnedButton AddBottomButton(string text)
		{
			SkinnedButton button = new SkinnedButton();
			button.Text = text;
			button.AutoSize = true;
			AddBottomControl(button);
			return button;
		}

		protected void AddBottomControl(Control control)
		{
			_bottomPanel.Controls.Add(control);
		}
	}

	/// <summary>
	/// The themed form that shows license panels, one at a time.
	/// </summary>
	public class SuperForm : Form
	{
		readonly SecureLicenseContext _context;
		SuperFormTheme _theme;
		SplitPanel _panel;

		public SuperForm(SecureLicenseContext context)
		{
			_context = context;
			Text = "Preview";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(520, 360);
		}

		public SecureLicenseContext Context { get { return _context; } }

		public SuperFormTheme Theme
		{
			get { return _theme; }
			set
			{
				if (_theme != null)
					_theme.Changed -= Theme_Changed;
				_theme = value;
				if (_theme != null)
				{
					_theme.Changed += Theme_Changed;
					BackColor = _theme.Colors["Base"];
					ApplyThemeColors(this);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _theme != null)
				_theme.Changed -= Theme_Changed;
			base.Dispose(disposing);
		}

		void Theme_Changed(object sender, ChangeEventArgs e)
		{
			BackColor = _theme.Colors["Base"];
			ApplyThemeColors(this);
		}

		/// <summary>
		/// Gives each ShadowLabel that names theme colors the first of them the theme has.
		/// </summary>
		void ApplyThemeColors(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				ShadowLabel label = control as ShadowLabel;
				if (label != null && label.ThemeColor != null)
					foreach (string name in label.ThemeColor)
						if (!_theme.Colors[name].IsEmpty)
						{
							label.ForeColor = _theme.Colors[name];
							break;
						}
				ApplyThemeColors(control);
			}
		}

		/// <summary>Replaces the shown panel with panel, initializing it first.</summary>
		public void ShowPreviewPanel(SplitPanel panel)
		{
			if (_panel != null)
			{
				Controls.Remove(_panel);
				_panel.Dispose();
			}
			_panel = panel;
			if (panel == null)
				return;
			panel.Dock = DockStyle.Fill;
			panel.EnsureInitialized();
			Controls.Add(panel);
			if (_theme != null)
				ApplyThemeColors(panel);
		}
	}
}
