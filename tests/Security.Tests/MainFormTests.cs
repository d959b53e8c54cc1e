/*
 * Drives the main window from end to end: opening files, the recent-files menu, the byte
 * histogram, the API key dialog and the VirusTotal check. xUnit makes a new instance for each
 * test, so the constructor and Dispose wrap every test: registry keys are guarded, the HideZero
 * setting is saved, a temporary folder is made and a fresh MainForm is shown, and afterwards all
 * of it is put back. Tests act through OpenFile, menu items and buttons, answer dialogs through
 * Ui.OnDialog and read controls found by name.
 */
using GetFileHash;
using Strings;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using 욙;

namespace Security.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so both snapshots are taken before
        /// the recent-files key is deleted.
        /// </summary>
        private readonly RegistryGuard recentFiles = new RegistryGuard(StringPool.왐());
        private readonly RegistryGuard apiKey = new RegistryGuard(@"Software\" + StringPool.옽());
        /// <summary>
        /// Saved because toggling the hide-zero check box in a test changes this stored setting.
        /// </summary>
        private readonly bool hideZero = Settings.Default.HideZero;
        /// <summary>
        /// A GUID name gives each test its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly MainForm form;

        public MainFormTests()
        {
            Directory.CreateDirectory(folder);
            // Cleared before the form is built, so a form that loads recent entries at
            // construction starts with none.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(StringPool.왐(), false);
            form = new MainForm();
            form.Show();
        }

        public void Dispose()
        {
            // The form is closed first, then the setting and the registry are put back, then the
            // temporary files are removed.
            form.Dispose();
            Settings.Default.HideZero = hideZero;
            Settings.Default.Save();
            recentFiles.Dispose();
            apiKey.Dispose();
            Directory.Delete(folder, true);
        }

        private string WriteFile(string name, byte[] data)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        private ToolStripMenuItem MenuItem(string menu, string name)
        {
            // Menus and items are looked up by their control names; a missing one fails at the
            // cast.
            return (ToolStripMenuItem)((ToolStripMenuItem)form.MainMenuStrip.Items[menu]).DropDownItems[name];
        }

        [Fact]
        public void OpeningAFileShowsItsHashes()
        {
            // The digests appear as lowercase hex with 32, 40 and 64 digits for MD5, SHA-1 and
            // SHA-256.
            string path = WriteFile("abc.txt", new byte[] { 0x61, 0x62, 0x63 });

            form.OpenFile(path);

            Assert.Equal(path, Ui.Find<TextBox>(form, "txtFile").Text);
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Ui.Find<TextBox>(form, "txtMd5").Text);
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Ui.Find<TextBox>(form, "txtSha1").Text);
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Ui.Find<TextBox>(form, "txtSha256").Text);
        }

        [Fact]
        public void RecentFilesReopenRemoveAndClear()
        {
            string first = WriteFile("first.txt", new byte[] { 1 });
            string second = WriteFile("second.txt", new byte[] { 2 });
            form.OpenFile(first);
            form.OpenFile(second);
            ToolStripMenuItem recent = MenuItem("fileToolStripMenuItem", "recentFilesToolStripMenuItem");
            // Finds the recent entry whose text is that full path, or null.
            ToolStripItem Entry(string text) => recent.DropDownItems.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == text);

            Assert.NotNull(Entry(first));
            Entry(first).PerformClick();
            Assert.Equal(first, Ui.Find<TextBox>(form, "txtFile").Text);

            // With the file gone, clicking its entry shows a dialog, which OnDialog records and
            // closes inside PerformClick; the entry is then dropped and the other kept.
            File.Delete(second);
            bool told = false;
            Ui.OnDialog(dialog => told = true);
            Entry(second).PerformClick();
            Assert.True(told);
            Assert.Null(Entry(second));
            Assert.NotNull(Entry(first));

            // The pooled-text entry clears the list and disables the submenu.
            Entry(StringPool.옯()).PerformClick();
            Assert.Equal(0, recent.DropDownItems.Count);
            Assert.False(recent.Enabled);
        }

        [Fact]
        public void HistogramHighlightsTheMostFrequentByte()
        {
            // 100 zero bytes, 50 bytes of 200 and one 7: zero is the most frequent byte, and 200
            // is next.
            byte[] data = Enumerable.Repeat((byte)0, 100).Concat(Enumerable.Repeat((byte)200, 50)).Concat(new byte[] { 7 }).ToArray();
            form.OpenFile(WriteFile("bytes.bin", data));
            CheckBox hide = Ui.Find<CheckBox>(form, "chkHideZero");
            Histogram histogram = Ui.Find<Histogram>(form, "histogram");
            // Colour at the foot of the bar of a slot, with the control's own margins and the
            // last slot drawn one past the highest byte.
            Color BarColour(int slot, int lastIndex)
            {
                using (Bitmap bitmap = new Bitmap(histogram.Width, histogram.Height))
                {
                    histogram.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    // Bar width is the plot width spread over lastIndex slots; for example, a
                    // 402-pixel plot over 201 slots gives 2-pixel bars, and slot 0 is sampled at
                    // LeftMargin + Offset + 1, five pixels above the plot's foot.
                    float barWidth = (histogram.Width - 2 * histogram.Offset - histogram.LeftMargin) / (float)lastIndex;
                    float x = histogram.LeftMargin + histogram.Offset + barWidth / 2 + slot * barWidth;
                    return bitmap.GetPixel((int)x, histogram.Height - histogram.Offset - 5);
                }
            }
            // Width of the red peak label below the x axis.
            int PeakLabelWidth()
            {
                using (Bitmap bitmap = new Bitmap(histogram.Width, histogram.Height))
                {
                    histogram.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                    // Scans the strip just below the axis for pixels where red exceeds green by
                    // more than 100, and measures their horizontal span.
                    int[] red = (from x in Enumerable.Range(0, bitmap.Width)
                                 from y in Enumerable.Range(histogram.Height - histogram.Offset + 2, histogram.Offset - 3)
                                 let c = bitmap.GetPixel(x, y)
                                 where c.R - c.G > 100
                                 select x).ToArray();
                    return red.Length == 0 ? 0 : red.Max() - red.Min();
                }
            }

            // With zeros shown, slot 0 (100 zeros) is red and slot 200 (50 bytes) is not; with
            // zeros hidden, slots shift down by one, so byte 200 sits in slot 199 of 200 and
            // becomes the red peak.
            hide.Checked = false;
            Assert.False(Settings.Default.HideZero);
            Assert.Equal(Color.Red.ToArgb(), BarColour(0, 201).ToArgb());
            Assert.NotEqual(Color.Red.ToArgb(), BarColour(200, 201).ToArgb());

            hide.Checked = true;
            Assert.True(Settings.Default.HideZero);
            Assert.Equal(Color.Red.ToArgb(), BarColour(199, 200).ToArgb());

            // The peak label names the byte value, with zero bytes hidden or not.
            form.OpenFile(WriteFile("peak.bin", Enumerable.Repeat((byte)10, 50).Concat(new byte[] { 0, 200 }).ToArray()));
            // In this file byte 10 (50 times) is the peak whether or not the single zero is
            // hidden, so the label text, and with it its width, should stay the same within a
            // pixel.
            hide.Checked = false;
            int label = PeakLabelWidth();
            Assert.NotEqual(0, label);
            hide.Checked = true;
            Assert.InRange(PeakLabelWidth(), label - 1, label + 1);
        }

        [Fact]
        public void ApiKeyIsSavedAndNotOverwrittenByABlankOne()
        {
            // The handler is set up before the click, because the menu item opens the key dialog
            // modally and PerformClick returns only after it closes.
            void EnterKey(string key)
            {
                Ui.OnDialog(dialog =>
                {
                    ((VtApiForm)dialog).apiBox.Text = key;
                    Ui.Find<Button>(dialog, StringPool.욊와()).PerformClick();
                });
                MenuItem("toolsToolStripMenuItem", "apiKeyToolStripMenuItem").PerformClick();
            }

            EnterKey("first-key");
            // A new dialog shows the stored key, so this reads back what was saved; the blank
            // entry below leaves "first-key" in place.
            using (VtApiForm reader = new VtApiForm())
            {
                Assert.Equal("first-key", reader.apiBox.Text);
            }
            EnterKey(" ");
            using (VtApiForm reader = new VtApiForm())
            {
                Assert.Equal("first-key", reader.apiBox.Text);
            }
        }

        [Fact]
        public void VirusTotalCheckSetsTheTrafficLight()
        {
            // With no saved key, the check opens the key dialog first, which the handler below
            // answers.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + StringPool.옽(), false);
            PictureBox light = Ui.Find<PictureBox>(form, "picTraffic");
            Button check = Ui.Find<Button>(form, "btnCheck");
            // The light states are told apart by the top-left pixel of each image.
            Color Light() => ((Bitmap)light.Image).GetPixel(0, 0);
            // Each check reopens the same file name with new content, requires the light to be off
            // after opening, then pumps messages for up to ten seconds until the light turns to
            // the expected colour, since the check finishes asynchronously.
            void Check(string content, Bitmap expected)
            {
                form.OpenFile(WriteFile("checked.txt", System.Text.Encoding.ASCII.GetBytes(content)));
                Assert.Equal(Res.traffic_off.GetPixel(0, 0), Light());
                check.PerformClick();
                Ui.WaitFor(() => Light() == expected.GetPixel(0, 0));
            }

            // Without a saved key the check asks for one first.
            Ui.OnDialog(dialog =>
            {
                ((VtApiForm)dialog).apiBox.Text = "test-key";
                Ui.Find<Button>(dialog, StringPool.욊와()).PerformClick();
            });
            Check("infected file\n", Res.traffic_red);
            string[][] rows = null;
            // The handler copies the grid's cell values before the dialog is closed; three engines
            // are expected in order, the first with "True" and "Test.Virus".
            Ui.OnDialog(dialog => rows = Ui.Find<DataGridView>(dialog, "dgResults").Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray()).ToArray());
            Ui.Find<Button>(form, "btnResults").PerformClick();
            Assert.Equal(new[] { "Alpha AV", "Beta AV", "Gamma AV" }, rows.Select(r => r[0]));
            Assert.Equal(new[] { "True", "Test.Virus" }, rows[0].Skip(1));

            // Different content gives a green light here and a yellow one for content the service
            // reports as unknown.
            Check("clean file\n", Res.traffic_green);
            Check("unknown file\n", Res.traffic_yellow);
        }
    }
}
