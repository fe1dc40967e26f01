/*
 * A fixed progress dialog with a message line, a 0–100 bar and a smaller debug line, all placed in
 * code. While a long task runs, the caller fills these parts through the setters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WX_CT200_Console
{
    /// <summary>
    /// 進捗画面（バージョンアップ、ログ収集）
    /// </summary>
    public class ProgressView : Form
    {
        private readonly Label labelMessage = new Label();
        private readonly Label labelDebug = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();

        public ProgressView()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Without the control box the title bar has no close button.
            this.ControlBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(420, 130);
            labelMessage.SetBounds(12, 12, 396, 40);
            progressBar.SetBounds(12, 58, 396, 23);
            // Minimum stays at its default of 0, so SetProgress takes a percentage.
            progressBar.Maximum = 100;
            labelDebug.SetBounds(12, 90, 396, 30);
            this.Controls.Add(labelMessage);
            this.Controls.Add(progressBar);
            this.Controls.Add(labelDebug);
        }

        public void SetTitle(string title)
        {
            this.Text = title;
        }

        public void SetMessage(string message)
        {
            labelMessage.Text = message;
        }

        public void SetDebugMessage(string message)
        {
            labelDebug.Text = message;
        }

        public void SetProgressBarStyle(ProgressBarStyle style)
        {
            progressBar.Style = style;
        }

        public void SetProgress(int percent)
        {
            // ProgressBar.Value throws outside Minimum..Maximum, so the value is clamped first:
            // SetProgress(120) shows 100 and SetProgress(-5) shows 0.
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, percent));
        }
    }
}
