/*
 * Hosts a flat WinForms ComboBox inside a panel that is one pixel larger on each side, and draws a
 * solid OuterBoardColor border in that gap. The list, selection, font and colour properties pass
 * straight through to the inner combo. TextEditStyle maps the DevExpress TextEditStyles value onto
 * the combo's DropDownStyle. OnLayout keeps the combo vertically centred and 2 pixels narrower
 * than the panel after each resize or font change.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace Zallevan.BaseControls.Controls
{
    /// <summary>
    /// A bordered drop-down list. RandItems holds the entries (the form adds strings), SelectIndex
    /// picks one, Text gives the chosen entry's text.
    /// </summary>
    public class RandComboBoxEdit : UserControl
    {
        /// <summary>
        /// DropDownList by default, so the user can only pick listed entries until TextEditStyle is
        /// set to Standard.
        /// </summary>
        private readonly ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, FlatStyle = FlatStyle.Flat };
        private Color outerBoardColor = Color.Gainsboro;

        public RandComboBoxEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            Controls.Add(combo);
        }

        /// <summary>
        /// Returns the combo's own collection, so items added here appear in the list directly.
        /// </summary>
        public ComboBox.ObjectCollection RandItems { get { return combo.Items; } }
        /// <summary>
        /// -1 clears the selection; an index outside the list makes ComboBox throw.
        /// </summary>
        public int SelectIndex { get { return combo.SelectedIndex; } set { combo.SelectedIndex = value; } }
        public object SelectedItem { get { return combo.SelectedItem; } set { combo.SelectedItem = value; } }
        /// <summary>
        /// Reads and writes the same thing as SelectedItem; no separate value member is involved.
        /// </summary>
        public object SelectedValue { get { return combo.SelectedItem; } set { combo.SelectedItem = value; } }
        /// <summary>
        /// With a selection, gives that item's display text through GetItemText; with none, gives
        /// the combo's own text, which in DropDown style is what the user typed.
        /// </summary>
        public override string Text { get { return combo.SelectedItem != null ? combo.GetItemText(combo.SelectedItem) : combo.Text; } set { combo.Text = value; } }
        // Standard lets the user type; the other style only picks from the list.
        public TextEditStyles TextEditStyle
        {
            get { return combo.DropDownStyle == ComboBoxStyle.DropDown ? TextEditStyles.Standard : TextEditStyles.DisableTextEditor; }
            // Any value other than Standard gives DropDownList, and the getter then reports
            // DisableTextEditor.
            set { combo.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }
        /// <summary>
        /// Alias of TextEditStyle.
        /// </summary>
        public TextEditStyles DropDowStyle { get { return TextEditStyle; } set { TextEditStyle = value; } }
        public Font RandComboBoxFont { get { return combo.Font; } set { combo.Font = value; PerformLayout(); } }
        public Color RandComboBoxForeColor { get { return combo.ForeColor; } set { combo.ForeColor = value; } }
        public Color OuterBoardColor { get { return outerBoardColor; } set { outerBoardColor = value; Invalidate(); } }
        // Appearance only.
        public bool AllowFocused { get; set; }
        public Color BaseColor { get; set; }
        public Color ButtonColor { get; set; }
        public string ButtonText { get; set; }
        public int CornerRadius { get; set; }
        public Color GlowColor { get; set; }
        public Color InnerBoardColor { get; set; }
        public bool ShowDropDownButton { get; set; }
        public Point TextPoint { get; set; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Example: a panel 120×30 and a combo 21 high give bounds (1, 4, 118, 21); integer
            // division rounds the top offset down.
            combo.SetBounds(1, (Height - combo.Height) / 2, Width - 2, combo.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, outerBoardColor, ButtonBorderStyle.Solid);
        }
    }
}
