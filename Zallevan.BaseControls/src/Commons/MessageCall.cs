using System.Windows.Forms;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseControls.Commons
{
    public static class MessageCall
    {
        /// <summary>
        /// Shows a language key (or a text already localized: GetLanguage returns unknown keys
        /// unchanged) in a message box over the form, with an icon after the message type.
        /// </summary>
        public static void ShowAlert(Form form, string text, MessageType type)
        {
            MessageBoxIcon icon = type == MessageType.Error ? MessageBoxIcon.Error
                : type == MessageType.Warning || type == MessageType.Alert ? MessageBoxIcon.Warning : MessageBoxIcon.Information;
            MessageBox.Show(form, Methods.GetLanguage(text), Methods.GetLanguage(type.ToString()), MessageBoxButtons.OK, icon);
        }
    }
}
