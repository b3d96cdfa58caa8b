/*
 * Holds the card model, the scheduling rules and XML load and save for the flashcard app.
 * SRSQuestionsClass keeps the cards and a count of review rounds called repetitions.
 * getNextQuestion pops card indexes from a queue that buildRevisionQueue fills with every card
 * whose interval has passed, and setQuestionResult turns a 0–6 rating into a new interval stamped
 * with the current repetition. Program keeps the loaded set and its file name as static state
 * shared by both forms, and XmlSerializer maps the classes to XML in the "srssystem" namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace WinMob1
{
    [XmlTypeAttribute(Namespace = "srssystem")]
    public class DataField
    {
        string _Answer;
        string _Question;
        string _Pinyin;

        [XmlElementAttribute("question")]
        public string Question
        {
            get { return _Question; }
            set { _Question = value; }
        }

        [XmlElementAttribute("answer")]
        public string Answer
        {
            get { return _Answer; }
            set { _Answer = value; }
        }

        [XmlElementAttribute("pinyin")]
        public string Pinyin
        {
            get { return _Pinyin; }
            set { _Pinyin = value; }
        }

        /// <summary>
        /// interval is how many repetitions to wait, and lastChecked is the repetition at which the
        /// card was last rated; both start at 0, so a new card is due at once.
        /// </summary>
        int _interval;
        int _lastChecked;

        [XmlAttributeAttribute("interval", DataType = "int")]
        public int interval
        {
            get { return _interval; }
            set { _interval = value; }
        }
        [XmlAttributeAttribute("lastchecked", DataType = "int")]
        public int lastChecked
        {
            get { return _lastChecked; }
            set { _lastChecked = value; }
        }

        public DataField()
        {
            _Answer = "";
            _Question = "";
        }


    }

    [XmlRootAttribute("srsquestions", Namespace = "srssystem", IsNullable = false)]
    [XmlTypeAttribute(Namespace = "srssystem")]
    public class SRSQuestionsClass
    {
        [XmlElementAttribute("item")]
        public List<DataField> data;
        [XmlAttributeAttribute("repetitionID")]
        public int currentRepetitionID;
        /// <summary>
        /// Indexes into data of cards still due this round. As a public field with no ignore
        /// attribute, XmlSerializer writes it to the file as well; when the file has no queue it
        /// stays null after loading.
        /// </summary>
        public List<int> queue;

        public SRSQuestionsClass()
        {
            this.data = new List<DataField>();
        }

		public DataField getNextQuestion()
		{
			if ( queue == null ||
					queue.Count == 0 )
				buildRevisionQueue();
			
			DataField resultQuestion = null;
			if ( queue.Count > 0 )
			{
				resultQuestion = this.data[this.queue.First()];
				queue.RemoveAt(0); //really remove
			}
			return resultQuestion;
		}

		private void buildRevisionQueue()
		{
			// The first build after loading keeps the stored repetition number; each later build
			// starts a new repetition.
			if ( queue == null )
				queue = new List<int>();
			else
				currentRepetitionID++;
			
            foreach (DataField df in data)
            {
                // A card is due once at least interval repetitions have passed since lastChecked;
                // for example, lastChecked 4 with interval 5 is due from repetition 9 on.
                if (df.lastChecked <= currentRepetitionID - df.interval)
                {
					// DataField does not override Equals, so IndexOf finds this exact object.
					queue.Add(data.IndexOf(df));
                }
            }
			// Each recursive call advances the repetition by one, so with any cards present the
			// recursion ends once the earliest lastChecked plus interval is reached, and the queue
			// is never left empty.
			if ( queue.Count == 0 && data.Count > 0 ) // every word has been seen recently -> continue rep
				buildRevisionQueue();
		}

        internal void setQuestionResult(DataField question, int result)
        {
            if (question != null)
            {
                // Ratings 0 to 6 map to intervals 0, 1, 3, 5, 9, 15 and 15; for example, rating 4
                // at repetition 2 makes the card due again at repetition 11.
                if (result == 0)
                    question.interval = 0; //again at once
                else if (result == 1)
                    question.interval = 1; //again the next time
                else if (result == 2)
                    question.interval = 3;
                else if (result == 3)
                    question.interval = 5;
                else if (result == 4)
                    question.interval = 9;
                else
                    question.interval = 15;

                question.lastChecked = currentRepetitionID;

            }
        }
    }

    internal static class Program
    {
        public static SRSQuestionsClass data;
        private static string _fileName;

        public static string fileName
        {
            get { return _fileName; }
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }

        public static bool LoadXML(string fName)
        {
            // An empty name returns false without touching data, so the caller keeps the current
            // set.
            if (fName == "")
                return false;
            else
            {
                TextReader reader = null;
                try
                {
                    reader = new StreamReader(fName);
                    XmlSerializer serializer = new XmlSerializer(typeof(SRSQuestionsClass));
                    // data and the file name change only after deserialization succeeds; on a
                    // missing file or malformed XML a message is shown, false is returned and the
                    // previous set stays loaded.
                    data = (SRSQuestionsClass)serializer.Deserialize(reader);
                    _fileName = fName;
                    return true;
                }
                catch (IOException e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
                {
                    MessageBox.Show("File " + fName + " was not found.", "Error");
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("File " + fName + " has errors in it. It could not be loaded.", "Error");
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
                return false;
            }
        }

        public static void SaveXML(string fName)
        {
            try
            {
                // Overwrites the file in UTF-16. Any failure only shows a message, so callers
                // cannot tell whether the save worked.
                using (TextWriter writer = new StreamWriter(fName, false, Encoding.Unicode))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SRSQuestionsClass));
                    serializer.Serialize(writer, data);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error saving your current session to " + fName, "Error");
            }
        }
    }

}
