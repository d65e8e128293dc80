// stand-in for DSkin.Controls (DSkinButton, DSkinLabel): plain WinForms controls; not the real library
using System.Drawing;
using System.Windows.Forms;

namespace DSkin.Controls
{
    public class DSkinButton : Button
    {
        private Color baseColor;
        /// <summary>
        /// Radius, the three images, AdaptImage, ShowButtonBorder and TextPadding are only stored
        /// in this stub and nothing draws them, unlike DSkin.
        /// </summary>
        public bool AdaptImage { get; set; }
        public Color BaseColor { get { return baseColor; } set { baseColor = value; BackColor = value; } }
        public Color ButtonBorderColor { get { return FlatAppearance.BorderColor; } set { FlatAppearance.BorderColor = value; } }
        public int ButtonBorderWidth { get { return FlatAppearance.BorderSize; } set { FlatAppearance.BorderSize = value; } }
        public Color HoverColor { get { return FlatAppearance.MouseOverBackColor; } set { FlatAppearance.MouseOverBackColor = value; } }
        public Color PressColor { get { return FlatAppearance.MouseDownBackColor; } set { FlatAppearance.MouseDownBackColor = value; } }
        public Image NormalImage { get; set; }
        public Image HoverImage { get; set; }
        public Image PressedImage { get; set; }
        public int Radius { get; set; }
        public bool ShowButtonBorder { get; set; }
        public int TextPadding { get; set; }
        public DSkinButton() { FlatStyle = FlatStyle.Flat; }
    }

    public class DSkinLabel : Label { }
}
