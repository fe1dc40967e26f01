using System.Drawing;
using System.Windows.Forms;

namespace WX_CT200_Console
{
    /// <summary>
    /// バージョン情報画面
    /// </summary>
    public class VersionDisplayView : Form
    {
        private readonly Label labelAppNameAndVersion = new Label();
        private readonly Label labelCopyright = new Label();
        private readonly Button buttonOk = new Button();

        public VersionDisplayView()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(360, 120);
            labelAppNameAndVersion.SetBounds(12, 16, 336, 23);
            labelCopyright.SetBounds(12, 44, 336, 23);
            buttonOk.SetBounds(273, 82, 75, 25);
            buttonOk.Text = "OK";
            // With DialogResult set, a click closes a dialog opened by ShowDialog and returns OK;
            // AcceptButton makes the Enter key click it too.
            buttonOk.DialogResult = DialogResult.OK;
            this.AcceptButton = buttonOk;
            this.Controls.Add(labelAppNameAndVersion);
            this.Controls.Add(labelCopyright);
            this.Controls.Add(buttonOk);
        }

        public void SetAppNameAndVersion(string text)
        {
            labelAppNameAndVersion.Text = text;
        }

        public void SetDialogTitle(string text)
        {
            this.Text = text;
        }

        public void SetCopyright(string text)
        {
            labelCopyright.Text = text;
        }
    }
}
