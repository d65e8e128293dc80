/*
 * Builds a 46-pixel title bar from an image docked left, a title label that fills the middle, and
 * two flat buttons docked right. The bar then works on whichever form contains it. The menu button
 * drops the control's ContextMenuStrip down below itself. The close button hides or closes the
 * containing form, depending on useCloseToHide. A press on the bar, title or image stores the
 * cursor point in downAt, and each later left-button move shifts the form by the offset from that
 * point, so the grab point stays under the cursor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zallevan.BaseControls.Controls
{
    /// <summary>
    /// Title bar of a SkinMain window: header image, title, menu button (opens ContextMenuStrip),
    /// close button. Dragging it moves the window; close hides the window when useCloseToHide.
    /// </summary>
    public class BaseFormHeader : UserControl
    {
        private readonly PictureBox head = new PictureBox { Dock = DockStyle.Left, Width = 40, SizeMode = PictureBoxSizeMode.CenterImage };
        private readonly Label title = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0) };
        private readonly Button menu = new Button { Dock = DockStyle.Right, Width = 46, Text = "≡", FlatStyle = FlatStyle.Flat };
        private readonly Button close = new Button { Dock = DockStyle.Right, Width = 46, Text = "×", FlatStyle = FlatStyle.Flat };
        /// <summary>
        /// Cursor point at the last press, in the coordinates of the control that was pressed; the
        /// same control's moves are compared against it.
        /// </summary>
        private Point downAt;

        public bool useCloseToHide { get; set; }
        public Image HeaderImage { get { return head.Image; } set { head.Image = value; } }
        public string HeaderTitle { get { return title.Text; } set { title.Text = value; } }
        public bool ShowHeadImage { get { return head.Visible; } set { head.Visible = value; } }
        public bool ShowMenu { get { return menu.Visible; } set { menu.Visible = value; } }

        public BaseFormHeader()
        {
            BackColor = Color.FromArgb(57, 155, 255);
            ForeColor = Color.White;
            Font = new Font("微软雅黑", 11F);
            Height = 46;
            foreach (var b in new[] { menu, close }) { b.FlatAppearance.BorderSize = 0; b.TabStop = false; }
            // Docking runs in reverse order of adding, so the title goes in first, is docked last,
            // and fills only the space the image and buttons leave.
            Controls.AddRange(new Control[] { title, head, menu, close });
            // With no ContextMenuStrip assigned the button does nothing; otherwise the menu opens
            // at the button's lower-left corner.
            menu.Click += (s, e) => ContextMenuStrip?.Show(menu, new Point(0, menu.Height));
            close.Click += (s, e) =>
            {
                Form form = FindForm();
                // A header that is not yet placed on a form has nothing to hide or close.
                if (form == null) return;
                if (useCloseToHide) form.Hide(); else form.Close();
            };
            // The label and picture box cover most of the bar, so they get the same drag handlers;
            // the buttons do not, so clicking them never starts a drag.
            foreach (Control c in new Control[] { this, title, head })
            {
                c.MouseDown += (s, e) => downAt = e.Location;
                c.MouseMove += (s, e) =>
                {
                    Form form = FindForm();
                    // Example: pressed at (100,20) and now at (130,25), the form moves 30 right
                    // and 5 down; the form follows the cursor, so the next offset is again
                    // measured from the same downAt.
                    if (e.Button == MouseButtons.Left && form != null) form.Location += new Size(e.X - downAt.X, e.Y - downAt.Y);
                };
            }
        }
    }
}
