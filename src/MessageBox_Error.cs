/*
 * Builds a fixed-size, right-to-left dialog that shows one message in a centred label over an OK
 * button. Because the button carries DialogResult.OK and is the AcceptButton, a click or Enter
 * closes the dialog when it is shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveRen
{
    // The error dialog that DataInfo shows on a database error: the message and an OK button.
    public class MessageBox_Error : Form
    {
        public MessageBox_Error(string message)
        {
            Text = "خطأ";
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 140);

            Label label = new Label();
            label.Text = message;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;

            Button ok = new Button();
            ok.Text = "موافق";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;

            // The label is added first, so docking lays out the bottom-docked button and the label
            // fills the rest. The database test reads the message through
            // Controls.OfType<Label>().Single(), which breaks if a second Label is added.
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
