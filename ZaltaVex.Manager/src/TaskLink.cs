/*
 * Link-like panel with a 20x16 icon docked left and a shadowed label filling the rest; Image and
 * Text pass straight through to those children, and the preferred size adds the icon width to the
 * label's.
 */
using System;
using Elrora.Shared;
using System.Windows.Forms;
using System.Drawing;


namespace ZaltaVex.Manager
{
	public class TaskLink : BufferedPanel
	{
		private PictureBox _pictureBox;
		private Label _label;

		public TaskLink()
		{
			_label = new ShadowLabel();
			_label.BackColor = Color.Transparent;
			_label.Dock = DockStyle.Fill;
			_label.TextAlign = ContentAlignment.TopLeft;

			Controls.Add(_label);

			// Added after the fill-docked label so it is laid out first and the label fills only
			// the space to its right.
			_pictureBox = new BufferedPictureBox();
			_pictureBox.BackColor = Color.Transparent;			
			_pictureBox.Size = new Size(20, 16);
			_pictureBox.Dock = DockStyle.Left;
			Controls.Add(_pictureBox);

			BackColor = Color.Transparent;
		}

		public PictureBox PictureBox
		{
			get { return _pictureBox; }
		}

		public Label Label
		{
			get { return _label; }
		}

        public Image Image
        {
            get { return _pictureBox.Image; }
            set { _pictureBox.Image = value; }
        }

        public override string Text
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);

			// Passes focus on with a forward, tab-stop-only, wrapping search instead of keeping it
			// on the panel.
			this.SelectNextControl(this, true, true, false, true);
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			Size size = _label.GetPreferredSize(proposedSize);
			size.Width += _pictureBox.Width;

			return size;
		}
	}
}
