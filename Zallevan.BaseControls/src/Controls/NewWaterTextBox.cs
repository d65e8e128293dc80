/*
 * Places a borderless TextBox inside a white, optionally bordered panel and uses that inner box to
 * show the placeholder tip. ShowText is the single place that writes to the inner box. It works
 * out from the text and the focus flag whether the tip shows, then sets colour, password character
 * and content together. Focus changes and every setter that affects the tip first read Text, which
 * leaves out the tip, then call ShowText again, so typed text survives while the tip is swapped in
 * or out. OnLayout insets the box by TextOffest and centres a single-line box vertically.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallevan.BaseControls.Controls
{
    /// <summary>
    /// A bordered TextBox that shows EmptyTextTip (in EmptyTextTipColor) while it is empty and not
    /// focused. Text and NText give the typed text only, never the tip.
    /// </summary>
    public class NewWaterTextBox : UserControl
    {
        private readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None };
        private string emptyTextTip = "";
        private Color emptyTextTipColor = Color.DarkGray, testForeColor = Color.Black, borderColor = Color.Gainsboro;
        /// <summary>
        /// The default '\0' means no masking; it is applied only while real text is shown.
        /// </summary>
        private char passwordChar;
        /// <summary>
        /// tipShown tells whether the inner box currently holds the tip rather than user text; Text
        /// depends on it.
        /// </summary>
        private bool tipShown, focused, showBorder = true;
        private int textOffest = 3;

        public NewWaterTextBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            Controls.Add(box);
            // Text is read before the focus flag changes, so the tip never comes back as typed
            // text: on focus an empty box drops the tip, and on leaving it gets the tip back.
            box.GotFocus += (s, e) => { string t = Text; focused = true; ShowText(t); };
            box.LostFocus += (s, e) => { string t = Text; focused = false; ShowText(t); };
            // Starts in the tip state with an empty tip until EmptyTextTip is set.
            ShowText("");
        }

        // Puts the text, or the tip when the text is empty and the box has no focus, into the box.
        private void ShowText(string text)
        {
            // Example: text "" without focus gives tipShown true; text "" with focus, or any
            // non-empty text, gives false.
            tipShown = text.Length == 0 && !focused;
            box.ForeColor = tipShown ? emptyTextTipColor : testForeColor;
            // The tip is never masked, so a password field still shows a readable hint.
            box.PasswordChar = tipShown ? '\0' : passwordChar;
            box.Text = tipShown ? emptyTextTip : text;
        }

        /// <summary>
        /// Null is stored as empty, which shows the tip while the box is unfocused.
        /// </summary>
        public override string Text { get { return tipShown ? "" : box.Text; } set { ShowText(value ?? ""); } }
        public string NText { get { return Text; } set { Text = value; } }
        /// <summary>
        /// Each of these setters saves the current text before changing its field, so ShowText can
        /// redraw the same content with the new setting.
        /// </summary>
        public string EmptyTextTip { get { return emptyTextTip; } set { string t = Text; emptyTextTip = value ?? ""; ShowText(t); } }
        public Color EmptyTextTipColor { get { return emptyTextTipColor; } set { string t = Text; emptyTextTipColor = value; ShowText(t); } }
        public Color TestForeColor { get { return testForeColor; } set { string t = Text; testForeColor = value; ShowText(t); } }
        public char PasswordChar { get { return passwordChar; } set { string t = Text; passwordChar = value; ShowText(t); } }
        public Font TextFont { get { return box.Font; } set { box.Font = value; PerformLayout(); } }
        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }
        /// <summary>
        /// Switching Multiline re-runs layout, which moves the box between full-height and centred
        /// placement.
        /// </summary>
        public bool Multiline { get { return box.Multiline; } set { box.Multiline = value; PerformLayout(); } }
        public HorizontalAlignment TextAlign { get { return box.TextAlign; } set { box.TextAlign = value; } }
        public int SelectionLength { get { return box.SelectionLength; } set { box.SelectionLength = value; } }
        public int TextOffest { get { return textOffest; } set { textOffest = value; PerformLayout(); } }
        public bool ShowBorder { get { return showBorder; } set { showBorder = value; Invalidate(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
        // Appearance only.
        public bool BitmapCache { get; set; }
        public bool IsZallevanPassword { get; set; }
        public int Radius { get; set; }
        public Image RightBottom { get; set; }
        public Point TextPoint { get; set; }
        public Font WaterFont { get; set; }
        public Point WaterTextOffset { get; set; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // The horizontal inset is at least 2 so text stays clear of the border. Example: width
            // 200 and TextOffest 3 give x=3 and width 194.
            int x = Math.Max(textOffest, 2);
            // A multiline box fills the height minus 3 pixels at top and bottom. A single-line box
            // keeps its own height and is centred: a panel 30 high with a box 20 high gives y=5.
            box.SetBounds(x, box.Multiline ? 3 : (Height - box.Height) / 2, Width - 2 * x, box.Multiline ? Height - 6 : box.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Filled over base.OnPaint, so the background is white whatever BackColor is.
            e.Graphics.FillRectangle(Brushes.White, ClientRectangle);
            if (showBorder) ControlPaint.DrawBorder(e.Graphics, ClientRectangle, borderColor, ButtonBorderStyle.Solid);
        }
    }
}
