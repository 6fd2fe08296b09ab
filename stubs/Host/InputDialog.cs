// Part of the experiment host stand-in: a small dialog that asks for one or more text values.
using System.Drawing;
using System.Windows.Forms;

namespace BusNavigatorHost
{
    public static class InputDialog
    {
        /// <summary>Asks one value per label; null when cancelled.</summary>
        public static string[] Ask(IWin32Window owner, string title, params string[] labels)
        {
            using (Form form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(420, 40 + labels.Length * 50) })
            {
                TextBox[] boxes = new TextBox[labels.Length];
                for (int i = 0; i < labels.Length; i++)
                {
                    form.Controls.Add(new Label { Text = labels[i], Location = new Point(10, 8 + i * 50), AutoSize = true });
                    boxes[i] = new TextBox { Location = new Point(10, 26 + i * 50), Width = 400 };
                    form.Controls.Add(boxes[i]);
                }
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(250, form.ClientSize.Height - 32) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(335, form.ClientSize.Height - 32) };
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(owner) != DialogResult.OK) return null;
                string[] values = new string[labels.Length];
                for (int i = 0; i < labels.Length; i++) values[i] = boxes[i].Text;
                return values;
            }
        }
    }
}
