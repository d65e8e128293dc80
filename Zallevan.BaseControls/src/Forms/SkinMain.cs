using System.Drawing;
using System.Windows.Forms;

namespace Zallevan.BaseControls.Forms
{
    /// <summary>
    /// Base of the project's windows: borderless, centred, with a thin frame; a BaseFormHeader
    /// docked at the top gives the title bar (title, close, moving).
    /// </summary>
    public class SkinMain : Form
    {
        public SkinMain()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Gainsboro, ButtonBorderStyle.Solid);
        }
    }
}
