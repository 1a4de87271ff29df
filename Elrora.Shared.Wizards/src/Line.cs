using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Defines a line that can be drawn onto controls
    /// </summary>
    public class Line : System.Windows.Forms.Control
    {
        private Orientation _orientation;
        private Color _highlight = Color.FromKnownColor(KnownColor.ControlLightLight);
        private Color _shadow = Color.FromKnownColor(KnownColor.ControlDark);
        private bool _beveled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="Line"/> class.
        /// </summary>
        public Line()
        {
            // A resize repaints the whole control, so the two bands are redrawn to fit the new
            // size.
            ResizeRedraw    = true;
            Width           = 100;
            Height          = 2;
            
            // The control is opaque and does all its painting in OnPaint, which avoids a separate
            // background erase and the flicker it causes.
            SetStyle( ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the line should use the beveled look.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates if the line should be drawn with a  beveled look. If false, only the Highlight color is used.")]
        public bool Beveled
        {
            get
            {
                return _beveled;
            }
            set
            {
                _beveled = value;
            }
        }

         /// <summary>
        /// Gets or sets the highlight color of the line.
        /// </summary>
        [Category("Appearance")]
        [Description("The highlight color" )]
        public Color Highlight
        {
            get
            {
                return _highlight;
            }
            set
            {
                _highlight = value;
            }
        }

        /// <summary>
        /// Gets or sets the shadow color of the line.
        /// </summary>
        [Category("Appearance")]
        [Description("The shadow color")]
        public Color Shadow
        {
            get
            {
                return _shadow;
            }
            set
            {
                _shadow = value;
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the line.
        /// </summary>
        [Category("Appearance")]
        [Description("The orientation of the line.")]
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }

        /// <summary>
        /// Gets the width of the line.
        /// </summary>
        [Category("Appearance")]
        [Description("The width of the line.")]
        [Browsable(false)]
        public int LineWidth
        {
            get
            {
                // LineWidth is the thickness across the line: Height when horizontal, Width when
                // vertical.
                if (this.Orientation != Orientation.Horizontal)
                {
                    return this.Width;
                }
                return Height;
            }
        }
        
        /// <summary>
        /// Raises the <see cref="Control.Paint"/> event.
        /// </summary>
        /// <param name="pe">A <see cref="PaintEventArgs"/> that contains the event data</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            
            // The background is painted here because Opaque suppresses the automatic erase, and
            // the fills below may not cover the whole area.
            base.OnPaintBackground( pe ); 
            Graphics graphics = pe.Graphics;

            Brush highlightBrush = null;
            Brush shadowBrush = null;

            
            if (this.Beveled)
            {
                highlightBrush = new SolidBrush( this.Highlight);
                shadowBrush = new SolidBrush( this.Shadow);

                // For example, with Height 2 the shadow fills row 0 and the highlight fills row 1.
                // With an odd thickness the middle row gets no fill and shows the background.
                if( this.Orientation == Orientation.Horizontal )
                {
                    // shadow
                    graphics.FillRectangle( shadowBrush, 0, 0, Width, (this.LineWidth / 2));
                    // highlight    
                    graphics.FillRectangle( highlightBrush, 0, (this.Height - (this.LineWidth / 2)), Width, (Height - (this.LineWidth / 2)));
                }
                else
                {
                    // shadow
                    graphics.FillRectangle( shadowBrush, 0, 0, (this.LineWidth / 2), Height);
                    // highlight
                    graphics.FillRectangle( highlightBrush, (this.LineWidth / 2), 0, (this.LineWidth / 2), Height);

                }
            }
            else
            {
                // Without the bevel the full thickness is filled in the highlight colour alone,
                // and Shadow is ignored.
                highlightBrush = new SolidBrush( this.Highlight);
                if( this.Orientation == Orientation.Horizontal)
                    // draw a horizontal line
                    graphics.FillRectangle( highlightBrush, 0, 0, Width, this.LineWidth);

                else
                    // draw a vertical line
                    graphics.FillRectangle( highlightBrush, 0,0, this.LineWidth, Height);
            }

            // Brushes hold GDI resources, so each one created above is disposed here. Shadow is
            // null when the line is not bevelled.
            if (highlightBrush != null)
            {
                highlightBrush.Dispose();
            }
            if (shadowBrush != null)
            {
                shadowBrush.Dispose();
            }
            
        }
    }
}
