/*
 * Tests RuneInterpreter's reading and rebuilding of a string table, DelayedEventHandler's
 * forwarding after a pause, and MainForm's list and edit box, writing every input to a temporary
 * file. The table test reads bytes, checks the strings, rebuilds the file, compares it byte for
 * byte and reads it again. The timing tests use Pump, which runs the message loop so delayed
 * handlers can fire on the test thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RuneTranslator.Tests {
    /// <summary>
    /// One class, so that the tests run one at a time and each pumps its own Windows Forms timer.
    /// </summary>
    public class RuneTranslatorTests {
        // Four copied bytes, the count, a length and offset pair per string, then "abc" at 24 and
        // "de" at 28, each with its zero byte.
        private static readonly byte[] table = { 1, 2, 3, 4, 2, 0, 0, 0, 3, 0, 0, 0, 24, 0, 0, 0, 2, 0, 0, 0, 28, 0, 0, 0, 97, 98, 99, 0, 100, 101, 0 };

        /// <summary>
        /// The second case encodes its first string in four bytes instead of three, so its length
        /// field is 4 and the second offset moves from 28 to 29 (24 + 4 + one zero byte).
        /// </summary>
        [Theory]
        [InlineData("utf-8", "abc", null)]
        [InlineData("shift_jis", "日本", new byte[] { 1, 2, 3, 4, 2, 0, 0, 0, 4, 0, 0, 0, 24, 0, 0, 0, 2, 0, 0, 0, 29, 0, 0, 0, 0x93, 0xFA, 0x96, 0x7B, 0, 100, 101, 0 })]
        public void RecreateAfterReadWritesTheSameTable(string encoding, string first, byte[] bytes)
        {
            bytes = bytes ?? table;
            var interpreter = new RuneInterpreter();
            // The trailing "xy" has no zero byte, so Read drops it.
            interpreter.Read(Write(bytes.Concat(new byte[] { 120, 121 }).ToArray()), encoding);
            Assert.Equal(new[] { first, "de" }, interpreter.strings);
            var file = Path.GetTempFileName();
            interpreter.Recreate(file, encoding);
            // Byte-for-byte equality shows Recreate rebuilds the header and offsets from the
            // strings alone, leaving out the dropped trailing bytes.
            Assert.Equal(bytes, File.ReadAllBytes(file));
            interpreter.Read(file, encoding);
            Assert.Equal(new[] { first, "de" }, interpreter.strings);
        }

        [Fact]
        public void ReadThrowsOnAFileShorterThan16Bytes()
        {
            // Fifteen bytes cannot hold the four copied bytes, the count and the first length and
            // offset pair, which need 16.
            Assert.Throws<IndexOutOfRangeException>(() => new RuneInterpreter().Read(Write(new byte[15])));
        }

        [Fact]
        public void DelayedForwardsOnlyTheLastOfABurstAfterThePause()
        {
            var calls = 0;
            object lastSender = null;
            EventArgs lastArgs = null, args = new EventArgs();
            var delayed = new DelayedEventHandler(1000, (s, e) => { calls++; lastSender = s; lastArgs = e; });
            for (var i = 0; i < 4; i++)
            {
                // Four calls about 300 ms apart never leave a 1000 ms gap, so no call is forwarded
                // yet; only the last sender and args reach the handler.
                delayed.Delayed(i, i == 3 ? args : EventArgs.Empty);
                Pump(() => false, 300);
            }
            Assert.Equal(0, calls);
            Pump(() => false, 2000);
            Assert.Equal(1, calls);
            Assert.Equal(3, lastSender);
            Assert.Same(args, lastArgs);
        }

        [Fact]
        public void OpenListsTheStrings()
        {
            var form = new MainForm();
            form.Open(Write(table));
            Assert.Equal(new[] { "abc", "de" }, form.Controls.OfType<ListBox>().Single().Items.Cast<string>());
        }

        [Fact]
        public void EditsReachStringsAfterThePauseAndSaveWritesThem()
        {
            var form = new MainForm();
            var list = form.Controls.OfType<ListBox>().Single();
            var edit = form.Controls.OfType<TextBox>().Single();
            form.Open(Write(table));
            edit.Text = "unselected";
            // 800 ms passes the 500 ms pause, so EditPaused runs with no selection and leaves the
            // strings alone.
            Pump(() => false, 800);
            // Selecting copies the item into the edit box, which itself starts another delayed
            // edit.
            list.SelectedIndex = 1;
            Assert.Equal("de", edit.Text);
            edit.Text = "fgh";
            // Right after typing nothing has changed, as the edit waits for the pause.
            Assert.Equal(new[] { "abc", "de" }, form.interpreter.strings);
            Pump(() => form.interpreter.strings[1] == "fgh", 5000);
            Assert.Equal(new[] { "abc", "fgh" }, form.interpreter.strings);
            Assert.Equal("fgh", list.Items[1]);
            var file = Path.GetTempFileName();
            form.Save(file);
            var saved = new RuneInterpreter();
            saved.Read(file);
            Assert.Equal(new[] { "abc", "fgh" }, saved.strings);
        }

        private static string Write(byte[] bytes)
        {
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, bytes);
            return file;
        }

        /// <summary>
        /// Runs the message loop until done holds or ms have passed.
        /// </summary>
        private static void Pump(Func<bool> done, int ms)
        {
            // done is checked before each pass, so Pump returns at once when it already holds; the
            // short sleep keeps the loop from spinning.
            for (var watch = Stopwatch.StartNew(); !done() && watch.ElapsedMilliseconds < ms; )
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }
    }
}
