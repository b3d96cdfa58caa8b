/*
 * Checks SRSQuestionsClass directly, with no forms: when getNextQuestion moves to a repetition,
 * which card it returns, and which interval setQuestionResult gives for each rating.
 */
using System.Collections.Generic;
using WinMob1;
using Xunit;

namespace SimpleSRS.Tests
{
    /// <summary>
    /// The scheduling rules of SRSQuestionsClass that the study screen rests on.
    /// </summary>
    public class RuleTests
    {
        static DataField Card(string question, int interval, int lastChecked)
        {
            // Question, interval and lastChecked are the only fields set.
            return new DataField { Question = question, interval = interval, lastChecked = lastChecked };
        }

        [Fact]
        public void CardsComeDueAtLastCheckedPlusInterval()
        {
            SRSQuestionsClass srs = new SRSQuestionsClass { currentRepetitionID = 8, queue = new List<int>() };
            // Due at 7 + 3 = 10.
            srs.data.Add(Card("later", 3, 7));
            // Due at 4 + 5 = 9, so it comes first.
            srs.data.Add(Card("now", 5, 4));

            Assert.Equal("now", srs.getNextQuestion().Question);
            Assert.Equal(9, srs.currentRepetitionID);
            Assert.Equal("later", srs.getNextQuestion().Question);
            Assert.Equal(10, srs.currentRepetitionID);
        }

        [Fact]
        public void RepetitionsWithNothingDueAreSkippedAndAFreshStartKeepsTheID()
        {
            // An empty queue makes getNextQuestion build a new repetition.
            SRSQuestionsClass srs = new SRSQuestionsClass { queue = new List<int>() };
            srs.data.Add(Card("rare", 15, 0));
            Assert.Equal("rare", srs.getNextQuestion().Question);
            // The card is due at 0 + 15 = 15, so repetitions 1 to 14 hold nothing and are skipped.
            Assert.Equal(15, srs.currentRepetitionID);

            // The queue is left unset here, and the card due at 0 is returned without the ID
            // moving.
            SRSQuestionsClass fresh = new SRSQuestionsClass();
            fresh.data.Add(Card("new", 0, 0));
            Assert.Equal("new", fresh.getNextQuestion().Question);
            Assert.Equal(0, fresh.currentRepetitionID);
        }

        [Fact]
        public void IntervalsNeverFallAsTheRatingRises()
        {
            SRSQuestionsClass srs = new SRSQuestionsClass { currentRepetitionID = 4 };
            // Each entry is the interval for the rating at its index; ratings 5 and 6 both give
            // 15.
            int[] intervals = { 0, 1, 3, 5, 9, 15, 15 };
            for (int rating = 0; rating <= 6; rating++)
            {
                DataField card = Card("card", 7, 0);
                srs.setQuestionResult(card, rating);
                Assert.Equal(intervals[rating], card.interval);
                // The old interval of 7 is ignored, and lastChecked takes the current repetition.
                Assert.Equal(4, card.lastChecked);
            }
        }
    }
}
