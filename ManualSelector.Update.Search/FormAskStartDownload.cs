/*
 * Builds an OK/Cancel confirmation on top of the base message dialog, using the update-detected
 * text and adding a Cancel button.
 */
using ManualSelector.Update.Search.Properties;

namespace ManualSelector.Update.Search
{
    /// <summary>
    /// Asks whether to start the update; OK or Cancel is its DialogResult.
    /// </summary>
    public class FormAskStartDownload : AppMsgBoxForm
    {
        private System.Windows.Forms.Button buttonCancel;

        public FormAskStartDownload()
            : base(Resources.UpdateDetected)
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // The base constructor has already sized the form, so this lands on OK's row. With OK
            // at x 356, Cancel starts at 256 and ends at 344, leaving a 12-pixel gap.
            this.buttonCancel.Location = new System.Drawing.Point(buttonOK.Left - 100, buttonOK.Top);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = buttonOK.Size;
            this.buttonCancel.Text = Resources.Cancel;
            this.Controls.Add(this.buttonCancel);
            this.CancelButton = this.buttonCancel;
            this.Name = "FormAskStartDownload";
        }
    }
}
