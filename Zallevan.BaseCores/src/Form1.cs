/*
 * Declares a bare window form. Its setup sets font-based scaling, a fixed client size and a
 * background image from the resources, and Dispose releases the components container when one is
 * present.
 */
namespace Zallevan.BaseCores
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Timers;
    using System.Windows.Forms;
    using Zallevan.BaseCores.Properties;

    public class Form1 : Form
    {
        private IContainer components;

        public Form1()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 12);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = Resources.CNYT;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
