/*
 * Combines a bordered panel with a DateTimePicker subclass whose check box stands for "has a
 * date". The panel's DateTime and EditValue read and write the picker's Checked and Value. After
 * each change the picker recomputes its CustomFormat through ShowNullText, switching between a
 * yyyy-MM-dd date and the quoted NullText. DateEditProperties calls back into the picker through
 * its Changed action, so setting NullText redraws the empty state at once. The picker also
 * recomputes the format after mouse presses and key releases, so the display follows the tick box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace Zallevan.BaseControls.Controls
{
    /// <summary>
    /// A date box (yyyy-MM-dd) whose tick box clears the date: EditValue is then null and the box
    /// shows realComboBox.Properties.NullText.
    /// </summary>
    public class RandDateEdit : UserControl
    {
        private Color outerBoardColor = Color.Gainsboro;
        /// <summary>
        /// Created once with the panel and never replaced; callers reach NullText through
        /// realComboBox.Properties.
        /// </summary>
        public RealDateEdit realComboBox { get; } = new RealDateEdit();

        public RandDateEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            Controls.Add(realComboBox);
        }

        /// <summary>The chosen date, DateTime.MinValue while cleared; a date before the box's range clears it.</summary>
        public DateTime DateTime
        {
            // MinValue marks the cleared state, since the picker's Value is a non-nullable
            // DateTime even when unticked.
            get { return realComboBox.Checked ? realComboBox.Value : DateTime.MinValue; }
            set
            {
                // DateTimePicker throws on a Value outside its range, so such a value clears the
                // box instead. Example: copying DateTime from another, cleared RandDateEdit gives
                // MinValue, which lies below MinimumDateTime, so this box clears too.
                if (value < DateTimePicker.MinimumDateTime || value > DateTimePicker.MaximumDateTime) { EditValue = null; return; }
                realComboBox.Value = value;
                realComboBox.Checked = true;
                // The format depends on Checked, which is set after Value, so it is refreshed here
                // explicitly.
                realComboBox.ShowNullText();
            }
        }

        /// <summary>The chosen date, or null while cleared; setting null or "" clears it.</summary>
        public object EditValue
        {
            // Boxed so that both branches share the object type.
            get { return realComboBox.Checked ? (object)realComboBox.Value : null; }
            set
            {
                // Dates go through DateTime so the range check applies; null, "" and every other
                // non-DateTime value clear the box.
                if (value is DateTime) { DateTime = (DateTime)value; return; }
                realComboBox.Checked = false;
                realComboBox.ShowNullText();
            }
        }

        public Font RandComboBoxFont { get { return realComboBox.Font; } set { realComboBox.Font = value; PerformLayout(); } }
        public Color RandComboBoxForeColor { get { return realComboBox.ForeColor; } set { realComboBox.ForeColor = value; } }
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
        public TextEditStyles TextEditStyle { get; set; }
        public Point TextPoint { get; set; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            realComboBox.SetBounds(1, (Height - realComboBox.Height) / 2, Width - 2, realComboBox.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, outerBoardColor, ButtonBorderStyle.Solid);
        }
    }

    /// <summary>The date picker inside RandDateEdit; unticked it has no date and shows Properties.NullText.</summary>
    public class RealDateEdit : DateTimePicker
    {
        public class DateEditProperties
        {
            internal Action Changed;
            private string nullText = "";
            /// <summary>
            /// Null is stored as empty; Changed lets the owning picker redraw the null text
            /// immediately.
            /// </summary>
            public string NullText { get { return nullText; } set { nullText = value ?? ""; Changed?.Invoke(); } }
        }

        public DateEditProperties Properties { get; } = new DateEditProperties();

        public RealDateEdit()
        {
            Format = DateTimePickerFormat.Custom;
            ShowCheckBox = true;
            // Links the properties to this picker before the first ShowNullText, so later NullText
            // changes redraw.
            Properties.Changed = ShowNullText;
            ShowNullText();
        }

        internal void ShowNullText()
        {
            // A custom format shows quoted text literally; apostrophes are removed from NullText
            // so they cannot end the quoted section early. Example: "Don't know" is shown as Dont
            // know.
            CustomFormat = Checked ? "yyyy-MM-dd" : "'" + Properties.NullText.Replace("'", "") + "'";
        }

        protected override void OnValueChanged(EventArgs e)
        {
            // Runs before base, so ValueChanged handlers already see the matching format.
            ShowNullText();
            base.OnValueChanged(e);
        }

        // Mono toggles the tick box on a click or the space key without raising ValueChanged.
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); ShowNullText(); }
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); ShowNullText(); }
    }
}
