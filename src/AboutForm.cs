/*
 * Builds a fixed-size dialog, centred on its parent, that reads the library's name and version
 * from its own assembly. The dialog shows them above an OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace JalveVex.Win.Widgets {
    /// <summary>
    /// The about dialog: the library's name, its version and an OK button.
    /// </summary>
    class AboutForm : Form {
        public AboutForm() {
            AssemblyName name = typeof(AboutForm).Assembly.GetName();
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 100);

            Label label = new Label();
            label.Text = name.Name + "\nVersion " + name.Version;
            label.SetBounds(12, 12, 236, 40);

            Button ok = new Button();
            ok.Text = "OK";
            // The button's DialogResult closes the dialog with OK. Because it is both the accept
            // and the cancel button, Enter and Escape close it the same way.
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(173, 65, 75, 23);

            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
