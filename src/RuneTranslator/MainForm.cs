using System;
using System.Windows.Forms;

namespace RuneTranslator {
    /// <summary>
    /// Lists the strings of one table, edits the selected one and writes the rebuilt table.
    /// </summary>
    public class MainForm : Form {
        public readonly RuneInterpreter interpreter = new RuneInterpreter();
        private ListBox list = new ListBox() { Dock = DockStyle.Left, Width = 250 };
        private TextBox edit = new TextBox() { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
        private DelayedEventHandler editPause;

        public MainForm()
        {
            this.Text = "RuneTranslator";
            this.Width = 640;
            this.Height = 400;
            this.Menu = new MainMenu(new[] {
                new MenuItem("&Open...", (s, e) => this.Ask(new OpenFileDialog(), this.Open)),
                new MenuItem("&Save...", (s, e) => this.Ask(new SaveFileDialog(), this.Save)) });
            this.editPause = new DelayedEventHandler(500, this.EditPaused);
            this.list.SelectedIndexChanged += (s, e) => this.edit.Text = this.list.SelectedItem as string;
            this.edit.TextChanged += this.editPause.Delayed;
            this.Controls.AddRange(new Control[] { this.edit, this.list });
        }

        /// <summary>
        /// Reads a table and lists its strings in order; the list is emptied first, as Read
        /// empties strings before it can throw.
        /// </summary>
        public void Open(string file)
        {
            this.list.Items.Clear();
            this.interpreter.Read(file);
            this.list.Items.AddRange(this.interpreter.strings.ToArray());
        }

        /// <summary>
        /// Writes the table rebuilt from the edited strings.
        /// </summary>
        public void Save(string file)
        {
            this.interpreter.Recreate(file);
        }

        /// <summary>
        /// Puts the edited text into the selected entry once typing has paused; with nothing
        /// selected it changes nothing.
        /// </summary>
        private void EditPaused(object sender, EventArgs e)
        {
            var index = this.list.SelectedIndex;
            if (index < 0) return;
            this.interpreter.strings[index] = this.edit.Text;
            this.list.Items[index] = this.edit.Text;
        }

        /// <summary>
        /// Hands the chosen path to the file work, showing its error instead of letting it end
        /// the program.
        /// </summary>
        private void Ask(FileDialog dialog, Action<string> work)
        {
            using (dialog)
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                try
                {
                    work(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, this.Text);
                }
            }
        }
    }
}
