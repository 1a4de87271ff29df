using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Wizard step shown when the wizard was interrupted before completing.
    /// </summary>
    public class IncompleteStep : StandardStep
    {
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components;

        public IncompleteStep()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // IsFinish marks this as a closing page, so the wizard treats it as an end point
            // rather than a step with a next page.
            this.IsFinish = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only an explicit dispose releases the designer container; a finalizer call must not
            // touch other managed objects.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base class must still run on both paths so its own resources are released.
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(546, 352);
            this.label1.TabIndex = 0;
            this.label1.Text = "The wizard was interrupted before all the tasks were completed. You will need to" +
                               " restart the wizard to try again.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IncompleteStep
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1 });
            this.Name = "IncompleteStep";
            this.SubTitle = "The wizard was canceled before it could complete all requested tasks.";
            this.Title = "Incomplete";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
