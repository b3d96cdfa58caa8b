/*
 * Drives the study program end to end by building a real Form1, setting its private controls and
 * calling its private event handlers through reflection, then checking labels, menu text, the
 * sketch bitmap and Program's static data and file name. Each data file is a copy of the words.srs
 * example, put under its own name in one temp folder that all tests share. Program.data and
 * Program.fileName carry over from test to test, so each test that reads them first loads a file
 * or clears Program.data.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WinMob1;
using Xunit;

namespace SimpleSRS.Tests
{
    /// <summary>
    /// One test a job of the program, driven through the forms' own handlers. Program keeps static
    /// state, so these run one after another in this class. A MessageBox that a test opens is
    /// closed by a timer. The folder stays, since OptionsForm saves the file that an earlier test
    /// left open.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Static, so the folder is created once for the whole class; every test's files land in
        /// it.
        /// </summary>
        static readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "srs-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets a fresh Form1 while
        /// Program's static state stays.
        /// </summary>
        readonly Form1 form = new Form1();

        public void Dispose()
        {
            form.Dispose();
        }

        string CopyExample(string name)
        {
            string path = Path.Combine(dir, name);
            // File.Copy without overwrite throws if the target exists, so each test must pass a
            // name no other test uses.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "words.srs"), path);
            return path;
        }

        static T Get<T>(object target, string field)
        {
            // GetField returns null for a wrong or public name, and the cast then fails with a
            // NullReferenceException instead of a clear message.
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static void Click(object target, string handler, EventArgs e = null)
        {
            // Handlers get a null sender, so they must not read it. An exception thrown inside
            // arrives wrapped in a TargetInvocationException.
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, e ?? EventArgs.Empty });
        }

        string Shown(string control)
        {
            return Get<Control>(form, control).Text;
        }

        string NextItem()
        {
            return Get<MenuItem>(form, "menuNext").Text;
        }

        void Next(int rating)
        {
            // menuNext_Click takes the rating from the slider, so it is set first; TrackBar throws
            // if the value is outside its Minimum and Maximum.
            Get<TrackBar>(form, "slider").Value = rating;
            Click(form, "menuNext_Click");
        }

        OptionsForm ChooseInOptions(string fileName)
        {
            OptionsForm options = new OptionsForm(form);
            options.Show();
            Get<TextBox>(options, "txtFileName").Text = fileName;
            Click(options, "menuItemOK_Click");
            // The form is returned so callers can test IsDisposed: disposed means OK accepted and
            // loaded the file, still open means it was turned down.
            return options;
        }

        [Fact]
        public void Start_NextBeforeAnyFileAsksForOne()
        {
            // Clears a file that an earlier test may have loaded, giving the state of a first
            // start.
            Program.data = null;
            Assert.Equal("", NextItem());
            Click(form, "menuNext_Click");
            Assert.Equal("Pick a data file in the Options first.", Shown("labQuestion"));
        }

        [Fact]
        public void Load_OptionsOkReadsTheFileAndClosesTheForm()
        {
            string path = CopyExample("load.srs");
            Assert.True(ChooseInOptions(path).IsDisposed);
            Assert.Equal(path, Program.fileName);
            Assert.Equal(3, Program.data.data.Count);
            Assert.Equal("Start Rep", NextItem());
            Assert.Equal("Repetition #0", Shown("labRepetitionNr"));
        }

        [Fact]
        public void Load_EmptyOrSameNameKeepsFormOpenAndData()
        {
            Assert.True(Program.LoadXML(CopyExample("same.srs")));
            SRSQuestionsClass loaded = Program.data;
            // An empty name makes LoadXML return false without touching the loaded data.
            Assert.False(Program.LoadXML(""));

            foreach (string name in new[] { "", Program.fileName })
            {
                Assert.False(ChooseInOptions(name).IsDisposed);
                // Assert.Same checks the same object is still loaded, not just an equal copy.
                Assert.Same(loaded, Program.data);
            }
        }

        [Fact]
        public void Load_PathInAMissingFolderSaysNotFoundAndKeepsTheForm()
        {
            Timer closeMessage = new Timer { Interval = 200, Enabled = true };
            // The timer is stopped inside its own tick, so a false Enabled below shows the tick
            // ran; a Windows Forms timer can only tick while a message loop runs on this thread,
            // as during a modal message box shown by the OK handler.
            closeMessage.Tick += (s, e) => { closeMessage.Stop(); Application.OpenForms[Application.OpenForms.Count - 1].Close(); };
            Assert.False(ChooseInOptions(Path.Combine(dir, "no folder", "words.srs")).IsDisposed);
            Assert.False(closeMessage.Enabled);
        }

        [Fact]
        public void Study_ShowsCardsStoresRatingsAndBuildsTheNextRepetition()
        {
            ChooseInOptions(CopyExample("study.srs"));
            form.Show();

            Click(form, "menuNext_Click");
            Assert.Equal("big", Shown("labQuestion"));
            Assert.Equal("Next", NextItem());
            Assert.Equal("Repetition #1", Shown("labRepetitionNr"));
            Assert.False(Get<Label>(form, "labAnswer").Visible);
            Click(form, "btnShow_Click");
            Assert.True(Get<Label>(form, "labAnswer").Visible);
            Assert.Equal("大", Shown("labAnswer"));
            Assert.Equal("dà", Shown("labPinyin"));

            Next(2);
            DataField big = Program.data.data[0];
            // Rating 2 gives an interval of 3, and lastChecked takes the current repetition, 1.
            Assert.Equal(3, big.interval);
            Assert.Equal(1, big.lastChecked);
            Assert.Equal("to study", Shown("labQuestion"));
            // After each rating the slider goes back to 3.
            Assert.Equal(3, Get<TrackBar>(form, "slider").Value);

            Next(3);
            Assert.Equal("so-so", Shown("labQuestion"));
            Assert.Equal("马马\n虎虎", Shown("labAnswer"));
            Assert.Equal("Finish", NextItem());

            // Only the card rated 0 is due in repetition 2.
            Next(0);
            // After repetition 1, "big" is due at 1 + 3 = 4 and "to study" at 1 + 5 = 6, while
            // "so-so" is due at 1 + 0 = 1, so it alone is shown in repetition 2.
            Assert.Equal("so-so", Shown("labQuestion"));
            Assert.Equal("Repetition #2", Shown("labRepetitionNr"));
            Assert.Equal("Finish", NextItem());
        }

        [Fact]
        public void Study_FileWithNoCardsSaysSo()
        {
            string path = Path.Combine(dir, "empty.srs");
            File.WriteAllText(path, "<srsquestions xmlns=\"srssystem\" repetitionID=\"0\"></srsquestions>");
            ChooseInOptions(path);
            Click(form, "menuNext_Click");
            Assert.Equal("No more words to revise right now. =)", Shown("labQuestion"));
            Assert.Equal("Start Rep", NextItem());
        }

        [Fact]
        public void Sketch_DragDrawsAndXOrTheNextCardClears()
        {
            ChooseInOptions(CopyExample("sketch.srs"));
            // The bitmap is fetched once and checked after clearing, so clearing must paint over
            // this same Bitmap rather than put a new one in the field.
            Bitmap pad = Get<Bitmap>(form, "drawArea");
            Action stroke = () =>
            {
                Click(form, "paintBox_MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Click(form, "paintBox_MouseMove", new MouseEventArgs(MouseButtons.Left, 0, 30, 30, 0));
                Click(form, "paintBox_MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 30, 30, 0));
                // A move with no button held must not draw; pixel (45,30) lies on this path and
                // must stay white, while (20,20) lies on the dragged line from (10,10) to (30,30).
                Click(form, "paintBox_MouseMove", new MouseEventArgs(MouseButtons.None, 0, 60, 30, 0));
            };

            stroke();
            Assert.Equal(Color.Black.ToArgb(), pad.GetPixel(20, 20).ToArgb());
            Assert.Equal(Color.White.ToArgb(), pad.GetPixel(45, 30).ToArgb());
            Click(form, "btnClearImage_Click");
            Assert.Equal(Color.White.ToArgb(), pad.GetPixel(20, 20).ToArgb());

            stroke();
            Click(form, "menuNext_Click");
            Assert.Equal(Color.White.ToArgb(), pad.GetPixel(20, 20).ToArgb());
        }

        [Fact]
        public void Exit_SaveWritesProgressAsUtf16()
        {
            string path = CopyExample("save.srs");
            ChooseInOptions(path);
            Click(form, "menuNext_Click");
            Next(1);

            // What Options > Exit > Yes calls.
            Program.SaveXML(Program.fileName);

            byte[] bytes = File.ReadAllBytes(path);
            // FF FE is the UTF-16 little-endian byte order mark.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { bytes[0], bytes[1] });
            string text = File.ReadAllText(path);
            Assert.Contains("repetitionID=\"1\"", text);
            // The card rated 1 in repetition 1 is saved with interval 1 and lastchecked 1.
            Assert.Contains("<item interval=\"1\" lastchecked=\"1\">", text);
            Assert.Contains("<answer>学习</answer>", text);
            Assert.Contains("<queue>", text);
        }

        [Fact]
        public void SwitchFiles_SavesTheOpenOneAndResumesItsQueueLater()
        {
            string first = CopyExample("first.srs");
            string second = CopyExample("second.srs");
            ChooseInOptions(first);
            Click(form, "menuNext_Click");
            Next(6);

            ChooseInOptions(second);
            Assert.Equal(second, Program.fileName);
            // Choosing another file saves the open one first, including its queue entry 2.
            Assert.Contains("<int>2</int>", File.ReadAllText(first));

            ChooseInOptions(first);
            // Rating 6 gave an interval of 15, read back from the saved file.
            Assert.Equal(15, Program.data.data[0].interval);
            Click(form, "menuNext_Click");
            // "to study" was shown but not rated before the switch and is not offered again; the
            // resumed queue goes on with "so-so" as its last card.
            Assert.Equal("so-so", Shown("labQuestion"));
            Assert.Equal("Finish", NextItem());
        }
    }
}
