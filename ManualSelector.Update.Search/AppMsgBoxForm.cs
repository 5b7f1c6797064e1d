/*
 * Shows a fixed-size modal message with an OK button, centred on screen. The label height, the
 * button position and the window height are recomputed from the wrapped text when the dialog is
 * built.
 */
using System.Drawing;
using System.Windows.Forms;
using ManualSelector.Update.Search.Properties;

namespace ManualSelector.Update.Search
{
    /// <summary>
    /// A modal message with an OK button.
    /// </summary>
    public class AppMsgBoxForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelMessage;
        /// <summary>
        /// Protected so that derived dialogs can place their own buttons relative to it.
        /// </summary>
        protected System.Windows.Forms.Button buttonOK;

        public AppMsgBoxForm(string message)
        {
            InitializeComponent();
            Text = Resources.AppName;
            buttonOK.Text = Resources.OK;
            // The label is as tall as the wrapped message, and the button and the form follow it.
            labelMessage.Text = message;
            labelMessage.Height = TextRenderer.MeasureText(message, labelMessage.Font,
                new Size(labelMessage.Width, 0), TextFormatFlags.WordBreak).Height;
            buttonOK.Top = labelMessage.Bottom + 20;
            // If the measured height is 20, the label bottom is 40, the button top is 60 and its
            // bottom is 86, so the client height is 98, the designer size.
            ClientSize = new Size(ClientSize.Width, buttonOK.Bottom + 12);
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(16, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(428, 20);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(356, 60);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(88, 26);
            // 
            // AppMsgBoxForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 98);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AppMsgBoxForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
