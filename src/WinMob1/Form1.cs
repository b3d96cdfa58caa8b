/*
 * Runs the review screen of a spaced-repetition flashcard program. It shows a question, lets the
 * user sketch an answer on a small drawing pad, reveals the answer on request and takes a 0–6
 * self-rating from the slider. Each press of the left menu item passes the rating for the shown
 * card to Program.data, fetches the next card and refills the labels. Program.data must first be
 * loaded through OptionsForm, which then calls initMenuNext. The drawing pad is an off-screen
 * bitmap that the mouse handlers draw into and the picture box displays.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace WinMob1
{
    public class Form1 : Form
    {
        /// <summary>
        /// True between a press on the pad and the matching release or focus loss; only then do
        /// pointer moves draw.
        /// </summary>
        private bool penDown = false;
        private Bitmap drawArea;
        /// <summary>
        /// Previous pointer position; each drawing move joins it to the new point with a line.
        /// </summary>
        private int lastX;
        private int lastY;
        /// <summary>
        /// Card now on screen. It is null before the first press, and setQuestionResult ignores a
        /// null card, so that first press only fetches a card.
        /// </summary>
        private DataField currentQuestion;
        private MainMenu mainMenu1;
        private MenuItem menuNext;
        private MenuItem menuOptions;
        private MenuItem menuItemOptions;
        private MenuItem menuItemExit;
        private System.Windows.Forms.Button btnShow;
        private System.Windows.Forms.TrackBar slider;
        private System.Windows.Forms.Label labQuestion;
        private PictureBox paintBox;
        private Label labAnswer;
        private Label labelBar;
        private Label labRepetitionNr;
        private Label labPinyin;
        private Button btnClearImage;
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
            // The bitmap matches the 85x82 picture box, so pointer coordinates map one-to-one onto
            // its pixels.
            drawArea = new Bitmap(85, 82, PixelFormat.Format32bppRgb);
            clearImage();
            paintBox.Image = drawArea;
            // The left soft key stays blank until initMenuNext labels it after a file is loaded.
            this.menuNext.Text = "";
        }

        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Yes saves to the current file and exits, No exits without saving, and Cancel, the
            // default button, keeps the app open.
            DialogResult answer = MessageBox.Show("Save this time's progress?", "Question", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
            if (answer == DialogResult.Yes)
                Program.SaveXML(Program.fileName);
            else if (answer == DialogResult.Cancel)
                return;
            Application.Exit();
        }

        /// <summary>
        /// Draws a one-pixel black line from the last pointer position to (X, Y) into the bitmap,
        /// then invalidates the picture box so the change is repainted; the pen and graphics are
        /// released on every call.
        /// </summary>
        private void paintDot(int X, int Y)
        {
            Graphics g = Graphics.FromImage(drawArea);
            Pen pen = new Pen(Color.Black);
            g.DrawLine(pen, lastX, lastY, X, Y);
            pen.Dispose();
            g.Dispose();
            paintBox.Invalidate();
        }

        private void clearImage()
        {
            Graphics g = Graphics.FromImage(drawArea);
            g.Clear(Color.White);
            g.Dispose();
            paintBox.Invalidate();
        }

        private void paintBox_MouseDown(object sender, MouseEventArgs e)
        {
            penDown = true;
            lastX = e.X;
            lastY = e.Y;
            // lastX and lastY already equal the new point here, so this draws a zero-length line
            // that marks a single tap.
            paintDot(e.X, e.Y);
        }

        private void paintBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (penDown)
                paintDot(e.X, e.Y);
            lastX = e.X;
            lastY = e.Y;
        }

        private void paintBox_MouseUp(object sender, MouseEventArgs e)
        {
            penDown = false;
        }

        private void paintBox_LostFocus(object sender, EventArgs e)
        {
            // If focus leaves the pad before MouseUp arrives, this still lifts the pen, so later
            // moves don't draw.
            penDown = false;
        }

        private void menuNext_Click(object sender, EventArgs e)
        {
            this.labAnswer.Hide();
            this.labPinyin.Hide();
            // Set result of last question first.
            if (Program.data != null)
            {
                // The rating is stored first, so the card just answered is stamped with the
                // current repetition before getNextQuestion may rebuild the queue and advance the
                // repetition number.
                Program.data.setQuestionResult(currentQuestion, slider.Value);

                // Then get the next question.
                currentQuestion = Program.data.getNextQuestion();

                // getNextQuestion returns null only when the loaded set holds no cards, because a
                // non-empty set always yields a non-empty queue.
                if (currentQuestion == null)
                {
                    this.labQuestion.Text = "No more words to revise right now. =)";
                    this.menuNext.Text = "Start Rep";
                }
                else
                {
                    // An empty queue after taking this card means it is the last of the round; the
                    // next press rebuilds the queue for a new repetition.
                    if (Program.data.queue.Count == 0)
                        this.menuNext.Text = "Finish";
                    else
                        this.menuNext.Text = "Next";

                    this.labQuestion.Text = currentQuestion.Question;
                    this.labAnswer.Text = currentQuestion.Answer;
                    this.labPinyin.Text = currentQuestion.Pinyin;
                    this.labRepetitionNr.Text = "Repetition #" + Program.data.currentRepetitionID;
                    // The font shrinks with answer length: one character gets 40pt, two get 26pt,
                    // and otherwise 24pt with a line break after the second character, so the text
                    // wraps inside the 85-pixel-wide label.
                    if (currentQuestion.Answer.Length == 1)
                        this.labAnswer.Font = new Font("Microsoft YaHei", 40, FontStyle.Regular);
                    else if (currentQuestion.Answer.Length == 2)
                        this.labAnswer.Font = new Font("Microsoft YaHei", 26, FontStyle.Regular);
                    else
                    {
                        this.labAnswer.Font = new Font("Microsoft YaHei", 24, FontStyle.Regular);
                        this.labAnswer.Text = this.labAnswer.Text.Insert(2, "\n");
                    }
                }
            }
            else
            {
                this.labQuestion.Text = "Pick a data file in the Options first.";
            }
            clearImage();
            // The slider returns to the middle rating 3 for the next card, which setQuestionResult
            // turns into an interval of 5 repetitions.
            this.slider.Value = 3;
        }
        
        private void btnShow_Click(object sender, EventArgs e)
        {
            this.labAnswer.Show();
            this.labPinyin.Show();
        }

        private void menuItemOptions_Click(object sender, EventArgs e)
        {
            new OptionsForm(this).Show();
        }

        /// <summary>
        /// Called by OptionsForm after a successful load; it needs Program.data set, and says
        /// "Start Rep" because no card from the new file is shown yet.
        /// </summary>
        public void initMenuNext()
        {
            this.menuNext.Text = "Start Rep";
            this.labRepetitionNr.Text = "Repetition #" + Program.data.currentRepetitionID;

        }

        private void btnClearImage_Click(object sender, EventArgs e)
        {
            clearImage();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuNext = new System.Windows.Forms.MenuItem();
            this.menuOptions = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.btnShow = new System.Windows.Forms.Button();
            this.slider = new System.Windows.Forms.TrackBar();
            this.labQuestion = new System.Windows.Forms.Label();
            this.paintBox = new System.Windows.Forms.PictureBox();
            this.labAnswer = new System.Windows.Forms.Label();
            this.labelBar = new System.Windows.Forms.Label();
            this.labRepetitionNr = new System.Windows.Forms.Label();
            this.labPinyin = new System.Windows.Forms.Label();
            this.btnClearImage = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.menuNext);
            this.mainMenu1.MenuItems.Add(this.menuOptions);

            this.menuNext.Text = "Next";
            this.menuNext.Click += new System.EventHandler(this.menuNext_Click);

            this.menuOptions.MenuItems.Add(this.menuItemOptions);
            this.menuOptions.MenuItems.Add(this.menuItemExit);
            this.menuOptions.Text = "Options";

            this.menuItemOptions.Text = "Options";
            this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);

            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);

            this.btnShow.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnShow.Location = new System.Drawing.Point(30, 76);
            this.btnShow.Name = "btnShow";
            this.btnShow.Size = new System.Drawing.Size(180, 30);
            this.btnShow.TabIndex = 0;
            this.btnShow.Text = "Show answer";
            this.btnShow.Click += new System.EventHandler(this.btnShow_Click);

            this.slider.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.slider.LargeChange = 2;
            this.slider.Location = new System.Drawing.Point(30, 241);
            this.slider.Maximum = 6;
            this.slider.Name = "slider";
            this.slider.Size = new System.Drawing.Size(180, 24);
            this.slider.TabIndex = 4;
            this.slider.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.slider.Value = 3;

            this.labQuestion.Font = new System.Drawing.Font("Microsoft YaHei", 10F, System.Drawing.FontStyle.Regular);
            this.labQuestion.Location = new System.Drawing.Point(30, 21);
            this.labQuestion.Name = "labQuestion";
            this.labQuestion.Size = new System.Drawing.Size(180, 52);

            this.paintBox.Location = new System.Drawing.Point(30, 112);
            this.paintBox.Name = "paintBox";
            this.paintBox.Size = new System.Drawing.Size(85, 82);
            this.paintBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.paintBox_MouseMove);
            this.paintBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.paintBox_MouseDown);
            this.paintBox.LostFocus += new System.EventHandler(this.paintBox_LostFocus);
            this.paintBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.paintBox_MouseUp);

            this.labAnswer.Font = new System.Drawing.Font("Microsoft YaHei", 24F, System.Drawing.FontStyle.Regular);
            this.labAnswer.Location = new System.Drawing.Point(125, 113);
            this.labAnswer.Name = "labAnswer";
            this.labAnswer.Size = new System.Drawing.Size(85, 81);
            this.labAnswer.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            this.labelBar.Location = new System.Drawing.Point(30, 222);
            this.labelBar.Name = "labelBar";
            this.labelBar.Size = new System.Drawing.Size(180, 16);
            this.labelBar.Text = "0     1     2     3     4     5     6";
            this.labelBar.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            this.labRepetitionNr.Font = new System.Drawing.Font("Microsoft YaHei", 10F, System.Drawing.FontStyle.Regular);
            this.labRepetitionNr.Location = new System.Drawing.Point(30, 0);
            this.labRepetitionNr.Name = "labRepetitionNr";
            this.labRepetitionNr.Size = new System.Drawing.Size(180, 21);

            this.labPinyin.Font = new System.Drawing.Font("Microsoft YaHei", 9F, System.Drawing.FontStyle.Regular);
            this.labPinyin.Location = new System.Drawing.Point(128, 194);
            this.labPinyin.Name = "labPinyin";
            this.labPinyin.Size = new System.Drawing.Size(82, 28);

            this.btnClearImage.Location = new System.Drawing.Point(3, 112);
            this.btnClearImage.Name = "btnClearImage";
            this.btnClearImage.Size = new System.Drawing.Size(28, 26);
            this.btnClearImage.TabIndex = 6;
            this.btnClearImage.Text = "X";
            this.btnClearImage.Click += new System.EventHandler(this.btnClearImage_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.btnClearImage);
            this.Controls.Add(this.labPinyin);
            this.Controls.Add(this.labRepetitionNr);
            this.Controls.Add(this.labelBar);
            this.Controls.Add(this.labAnswer);
            this.Controls.Add(this.paintBox);
            this.Controls.Add(this.labQuestion);
            this.Controls.Add(this.slider);
            this.Controls.Add(this.btnShow);
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "SimpleSRS";
            this.ResumeLayout(false);
        }
    }
}
