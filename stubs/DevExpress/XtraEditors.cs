// stand-in for DevExpress XtraEditors (PanelControl, repository items, editor enums); not the real library
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { NoBorder }
    public enum TextEditStyles { Standard, DisableTextEditor }
}

namespace DevExpress.XtraEditors
{
    public class AppearanceOptions { public bool UseBackColor { get; set; } }
    public class AppearanceObject { public Color BackColor { get; set; } public AppearanceOptions Options { get; } = new AppearanceOptions(); }

    public class PanelControl : Panel, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// Only stored; unlike DevExpress, where NoBorder hides the panel's border, this panel
        /// draws none whatever the value.
        /// </summary>
        public new Controls.BorderStyles BorderStyle { get; set; }
        public void BeginInit() { }
        public void EndInit() { if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component { public string Name { get; set; } }
    public class RepositoryItemCheckEdit : RepositoryItem, ISupportInitialize
    {
        public bool AutoHeight { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
