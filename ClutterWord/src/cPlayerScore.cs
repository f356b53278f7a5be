/*
 * Keeps a static table of word-game statistics for every known player, keyed by lower-cased gamer
 * tag. The table is saved to and loaded from two offset-encoded files in the storage container,
 * and score records arriving from other network players are merged into it. Players in the current
 * game share their table objects through a second table, and a round-review table holds copies
 * taken at round end. Sorting methods fill eleven cached query slots that GetFirstPlayer and
 * GetNextPlayer walk with one shared cursor. A background thread sends the whole table once to
 * each remote gamer that PlayerAddToCurrentGame queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace ClutterWord
{
    /// <summary>
    /// Each instance is one player's record: persistent totals, this round's word lists, derived
    /// averages, and display strings with their pixel widths. FormatScores fills the display
    /// fields; the static members manage every record through the tables below.
    /// </summary>
    class cPlayerScore
    {
        #region Variables
        /// <summary>
        /// Guards mPlayerScores, mPlayerScoresInGame and the round-review table across the network,
        /// save and sender threads. C# locks are re-entrant, so PlayerRemoveFromCurrentGame can
        /// call PlayerInGameRoundReviewReady while already holding this lock without blocking
        /// itself.
        /// </summary>
        private static object mCriticalSection = new object();
        /// <summary>
        /// Guards assignments to mQuery and the slot rebuild in ClearQueryList.
        /// GetCriticalSectionQueryObject hands this object out so a screen can hold it while
        /// walking the current query.
        /// </summary>
        private static object mCriticalSectionQuery = new object();
        /// <summary>
        /// Guards mSendScoresTo and the already-sent list, which PlayerAddToCurrentGame and
        /// PlayerRemoveFromCurrentGame touch on one thread and the sender thread on another.
        /// </summary>
        private static object mCriticalSectionSendScoresTo = new object();

        /// <summary>
        /// Cursor into mQuery. GetFirstPlayer sets it, GetNextPlayer advances it, and the in-game
        /// ordering methods reset it to 0. Because it is static, two interleaved walks over the
        /// query move each other's position.
        /// </summary>
        private static int mIndex = 0;
        public static bool AllScoresSynced = false;

        /// <summary>
        /// SetFont must run before any FormatScores call, because every string and width is
        /// measured with this font. That includes the FormatScores calls inside
        /// RoundReviewCopyPlayers and PlayersCalculateScoresAndSave.
        /// </summary>
        private static SpriteFont mFont;

        /// <summary>
        /// AddOrUpdate fills this queue when UpdateNow is false. Update drains it at most ten items
        /// per call and merges each item through Copy.
        /// </summary>
        private static Queue<cPlayerScore> TempPlayerScores = new Queue<cPlayerScore>();                // temporarily stores player scores received until the critical section is released

        /// <summary>
        /// Keys are always GamerTag.ToLower(), so "Abc" and "abc" share one record. The values are
        /// the same objects that mPlayerScoresInGame references, so round results folded in there
        /// land here and reach the save file.
        /// </summary>
        private static Dictionary<String, cPlayerScore> mPlayerScores = new Dictionary<String, cPlayerScore>();  // must be sorted by most scores or best % words found
        /// <summary>
        /// Holds references to records in mPlayerScores, not copies, under the same lower-cased
        /// keys.
        /// </summary>
        private static Dictionary<String, cPlayerScore> mPlayerScoresInGame = new Dictionary<String, cPlayerScore>(); // must be sorted by most scores or best % words found
        /// <summary>
        /// RoundReviewCopyPlayers fills this table with copies of the in-game records. The ready
        /// flags and every in-game ordering except the game-board one read only this table, so
        /// later changes to live records do not show here.
        /// </summary>
        private static Dictionary<String, cPlayerScore> mPlayerScoresInGameRoundReview = new Dictionary<String, cPlayerScore>(); // this is created the first time a game round is ended by "RoundReview" mode
        /// <summary>
        /// Keys are words exactly as passed to PlayerAddWordValid, case kept. Each list holds each
        /// finder's tag once, in the order the finds arrived.
        /// </summary>
        private static Dictionary<String, List<String>> mWordsFound = new Dictionary<String, List<String>>();   // word, list of gamer tags who found the single word

        /// <summary>
        /// Starts true for a new record. Joining, round clearing and PlayersInGameSetAllNotReady
        /// set it false. PlayerInGameRoundReviewReady or leaving the game sets it back to true.
        /// </summary>
        public bool PlayerReadyForNextRound = true;

        /// <summary>
        /// Also decides whether the all-player orderings sort the full mPlayerScores table or the
        /// friends subset built by FriendsOnly.
        /// </summary>
        private static FriendCollection mFC = null;                             // FriendCollection = NULL than No Friends Filter

        /// <summary>
        /// Keeps the casing last received or loaded, while the dictionary key is its lower-cased
        /// form.
        /// </summary>
        public String GamerTag;
        /// <summary>
        /// Sum of ScoreThisRound over every round folded in by PlayersCalculateScoresAndSave, or
        /// the value taken from a merge.
        /// </summary>
        public int ScoreOverall;
        /// <summary>
        /// Best single ScoreThisRound seen. It is raised only when a round beats it, or when a
        /// merge passes the rules in Copy or AddOrUpdate.
        /// </summary>
        public int ScoreSingleRound;
        public int RoundsPlayed;
        public int WordsValid;
        public int WordsInvalid;
        /// <summary>
        /// Total letters across all valid words. Divided by WordsValid, it gives AverageWordLength.
        /// </summary>
        public int CharactersValidWords;
        /// <summary>
        /// This round's letter count. PlayerAddWordValid adds each new word's length, and
        /// PlayersCalculateScoresAndSave adds the total into CharactersValidWords.
        /// </summary>
        public int RoundCharactersValidWords;
        /// <summary>
        /// This round's points, summed from the Score argument of each new valid word.
        /// </summary>
        public int ScoreThisRound;

        /// <summary>
        /// Equals GamerTag unless the tag measures over 145 pixels. In that case FormatScores fits
        /// it to 135 pixels with a trailing "...".
        /// </summary>
        public String GamerTagFormatShort;
        public float GamerTagWidth;
        public float ScoreOverallWidth;
        public float ScoreSingleRoundWidth;
        public float RoundsPlayedWidth;
        public float WordLongestCharactersWidth;
        public float WordLongestWidth;
        public float WordsValidWidth;
        public float WordsInvalidWidth;
        public float ScoreThisRoundWidth;
        /// <summary>
        /// The private derived values are recomputed by Copy, CopyEverything, AddOrUpdate and
        /// FormatScores. The all-player and round-review orderings also use them as sort keys.
        /// </summary>
        private float ValidWordsPercent;
        public float ValidWordsPercentWidth;
        private float AverageScorePerGame;
        public float AverageScorePerGameWidth;
        private float AverageWordLength;
        public float AverageWordLengthWidth;
        private float AveragePointsPerWord;
        public float AveragePointsPerWordWidth;
        private float RoundAverageWordLength;
        public float RoundAverageWordLengthWidth;
        /// <summary>
        /// RoundValidWords and RoundInvalidWords are counts of the round lists. Only FormatScores
        /// and CopyEverything set them, so the review orderings that sort on them depend on
        /// RoundReviewCopyPlayers formatting each copy.
        /// </summary>
        private int RoundValidWords;
        public float RoundValidWordsWidth;
        private int RoundInvalidWords;
        public float RoundInvalidWordsWidth;
        private float RoundValidWordsPercent;
        public float RoundValidWordsPercentWidth;

        /// <summary>
        /// This round's accepted words, each held once per player. Joining, round clearing, removal
        /// and PlayersRemoveAllFromGame clear it.
        /// </summary>
        public List<String> WordsValidList = new List<String>();
        public List<String> WordsInvalidList = new List<String>();

        /// <summary>
        /// Replaced at round end only by a strictly longer word, or by a merge whose incoming word
        /// is longer or comes from the player's own update.
        /// </summary>
        public String WordLongest = "";                                         // characters count of this word is in local player ScoreLargestWord
        /// <summary>
        /// Set only on records queued by AddOrUpdate. Copy compares it to the tag so that a
        /// player's own update can overwrite counters even when the new values are lower.
        /// </summary>
        public String GamerTagThatSentScoreUpdate = "";

        /// <summary>
        /// Each Format string pairs with the Width field measured from it. FormatScores rebuilds
        /// them together, and both stay as they were until PlayerScoreChanged is true again.
        /// </summary>
        public String GamerTagFormat = "";
        public String ScoreOverallFormat = "";
        public String ScoreSingleRoundFormat = "";
        public String RoundsPlayedFormat = "";
        public String WordLongestCharactersFormat = "";
        public String WordLongestFormat = "";
        public String WordsValidFormat = "";
        public String WordsInvalidFormat = "";
        public String ScoreThisRoundFormat = "";
        public String ValidWordsPercentFormat = "";
        public String AverageScorePerGameFormat = "";
        public String AverageWordLengthFormat = "";
        public String AveragePointsPerWordFormat = "";
        public String RoundAverageWordLengthFormat = "";
        private String RoundLongestWord = "";
        public String RoundLongestWordFormat = "";
        public String RoundValidWordsFormat = "";
        public String RoundInvalidWordsFormat = "";
        public String RoundValidWordsPercentFormat = "";


        /// <summary>
        /// GetFirstWord sets this position in mQueryWords and GetNextWord advances it.
        /// </summary>
        private static int mWordIndex = 0;                                      // used when sending a list of Valid Words found


        /// <summary>
        /// The friends-filter setters set this flag. The next ordering call then runs
        /// ClearQueryList, so every cached slot and the friends subset are rebuilt under the new
        /// filter.
        /// </summary>
        private static bool mResetQueries = false;
        /// <summary>
        /// Set when in-game membership or round scores change. Only
        /// OrderPlayerInGameByScoreThisRoundGameBoardScreen reads it and clears it after
        /// re-sorting.
        /// </summary>
        private static bool mResortPlayersInGameScores = false;

        #endregion
        #region Variables for send highscore
        /// <summary>
        /// Gamers waiting to receive the whole score table. PlayerAddToCurrentGame adds only
        /// non-local gamers, at most once each, and the sender thread takes them front first.
        /// </summary>
        private static List<NetworkGamer> mSendScoresTo = new List<NetworkGamer>();
        /// <summary>
        /// Tags already served. A queued gamer whose tag is listed here is dropped without a send.
        /// A tag leaves this list only when a send to it fails.
        /// </summary>
        private static List<String> mScoresAlreadySentTo = new List<String>();

        /// <summary>
        /// In Pause mode the sender thread neither takes new gamers from the queue nor moves to the
        /// next record; Send resumes both.
        /// </summary>
        public enum SEND_HIGHSCORES_MODE { Send, Pause };
        /// <summary>
        /// ScoresSave adds entries of this table to each stored byte, and ScoresLoad subtracts
        /// them. One running index walks the table and wraps to 0 after the last entry, across
        /// every field and record of both files.
        /// </summary>
        private static byte[] TexturePositionOffsets = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static SEND_HIGHSCORES_MODE mSendMode = SEND_HIGHSCORES_MODE.Send;  // can be paused and set to send mode later
        #endregion
        #region Variables for query
        /// <summary>
        /// ClearQueryList builds the eleven slots (indexes 0 to 10). The list starts empty, so
        /// ClearQueryList must run before any ordering method indexes it. In-game orderings use
        /// slots 0 to 9 and all-player orderings use 0 to 10, so a slot keeps whichever family's
        /// list filled it first until the next reset.
        /// </summary>
        private static List<cQueryListInUse> mQueryList = new List<cQueryListInUse>();
        /// <summary>
        /// One cached sorted list. When InUse is true, the ordering method for this slot reuses
        /// QueryList instead of sorting again.
        /// </summary>
        private class cQueryListInUse
        {
            public bool InUse = false;
            public List<KeyValuePair<String, cPlayerScore>> QueryList = null;
            /// <summary>
            /// Empties the slot so the next ordering call for it sorts afresh. mQuery may still
            /// reference the dropped list.
            /// </summary>
            public void Reset()
            {
                InUse = false;
                QueryList = null;
            }
        }
        /// <summary>
        /// FriendsOnly builds this subset of score pairs once and ClearQueryList empties it.
        /// Sorting it needs no table lock because it is this class's own list.
        /// </summary>
        private static List<KeyValuePair<String, cPlayerScore>> mFriendsOnly = new List<KeyValuePair<String, cPlayerScore>>();
        /// <summary>
        /// Points at a slot's list, not a copy, so the cursor methods read exactly what that slot
        /// built.
        /// </summary>
        private static List<KeyValuePair<String, cPlayerScore>> mQuery;
        #endregion

        #region Properties
        /// <summary>
        /// Returns true whenever a friend collection has been set, even an empty one.
        /// </summary>
        public static bool FriendFilterOn
        {
            get
            {
                Boolean FilterOn = false;
                if (mFC != null)
                    FilterOn = true;
                return FilterOn;
            }
        }
        /// <summary>
        /// Stores the collection and flags a reset. The filtered lists are built lazily by the next
        /// ordering call, not here.
        /// </summary>
        public static void SetFriendsFilterOn(FriendCollection FC)
        {
            mFC = FC;
            mResetQueries = true;
        }
        /// <summary>
        /// Drops the filter and flags a reset, so the next ordering call sorts the full table
        /// again.
        /// </summary>
        public static void SetFriendsFilterOff()
        {
            mFC = null;
            mResetQueries = true;
        }
        /// <summary>
        /// Does not mark any record changed. Widths already measured with an earlier font stay
        /// until the record changes.
        /// </summary>
        public static void SetFont(SpriteFont Font)
        {
            mFont = Font;
        }
        private Boolean mPlayerScoreChanged = true;
        /// <summary>
        /// True for every new record and after any merge or round change. FormatScores clears it.
        /// </summary>
        public Boolean PlayerScoreChanged { get { return mPlayerScoreChanged; } }
        /// <summary>
        /// Rebuilds every display string and width, but only when the change flag is set; otherwise
        /// the call does nothing, so callers can invoke it freely. Totals come from the persistent
        /// counters, and the round figures come from the current word lists.
        /// </summary>
        public void FormatScores()
        {
            if (mPlayerScoreChanged == true)
            {
                Vector2 SV = mFont.MeasureString(GamerTag);
                GamerTagFormat = GamerTag;
                GamerTagFormatShort = GamerTag;
                // Example: a tag measuring 170 pixels keeps its full GamerTagFormat but gets a
                // 135-pixel short form. A tag over 200 pixels also has its full form cut to 200
                // pixels and re-measured, so GamerTagWidth always matches GamerTagFormat.
                if (SV.X > 145)
                {
                    GamerTagFormatShort = GameEngine.cGameEngine.FixStringWidth(mFont, GamerTag, 135, "...");
                }

                if (SV.X > 200)
                {
                    GamerTagFormat = GameEngine.cGameEngine.FixStringWidth(mFont, GamerTag, 200, "...");
                    SV = mFont.MeasureString(GamerTagFormat);
                }
                GamerTagWidth = SV.X;

                ScoreOverallFormat = ScoreOverall.ToString();
                SV = mFont.MeasureString(ScoreOverallFormat);
                ScoreOverallWidth = SV.X;

                ScoreSingleRoundFormat = ScoreSingleRound.ToString();
                SV = mFont.MeasureString(ScoreSingleRoundFormat);
                ScoreSingleRoundWidth = SV.X;

                ScoreThisRoundFormat = ScoreThisRound.ToString();
                SV = mFont.MeasureString(ScoreThisRoundFormat);
                ScoreThisRoundWidth = SV.X;

                RoundsPlayedFormat = RoundsPlayed.ToString();
                SV = mFont.MeasureString(RoundsPlayedFormat);
                RoundsPlayedWidth = SV.X;

                // Shows the letter count of the longest word; a seven-letter word shows "7".
                WordLongestCharactersFormat = WordLongest.Length.ToString();
                SV = mFont.MeasureString(WordLongestCharactersFormat);
                WordLongestCharactersWidth = SV.X;

                SV = mFont.MeasureString(WordLongest);
                WordLongestFormat = WordLongest;
                // The longest word itself is fitted to 183 pixels, and its width is re-measured
                // after cutting.
                if (SV.X > 183)
                {
                    WordLongestFormat = GameEngine.cGameEngine.FixStringWidth(mFont, WordLongest, 183, "...");
                    SV = mFont.MeasureString(WordLongestFormat);
                }
                WordLongestWidth = SV.X;

                WordsValidFormat = WordsValid.ToString();
                SV = mFont.MeasureString(WordsValidFormat);
                WordsValidWidth = SV.X;

                WordsInvalidFormat = WordsInvalid.ToString();
                SV = mFont.MeasureString(WordsInvalidFormat);
                WordsInvalidWidth = SV.X;

                // Valid Words %
                if (WordsValid > 0 || WordsInvalid > 0)
                {
                    // The guard avoids 0/0 for a player with no words. Example: 3 valid and 1
                    // invalid gives 3 / 4 * 100 = 75, shown as "75.000%".
                    ValidWordsPercent = (WordsValid * 1.0f / ((1.0f * WordsInvalid) + (1.0f * WordsValid))) * 100;
                    ValidWordsPercentFormat = ValidWordsPercent.ToString("F3") + "%";
                }
                else
                {
                    ValidWordsPercent = 0;
                    ValidWordsPercentFormat = ValidWordsPercent.ToString("F3") + "%";
                }
                SV = mFont.MeasureString(ValidWordsPercentFormat);
                ValidWordsPercentWidth = SV.X;

                // Avg Pts per Gm
                if (ScoreOverall > 0 && RoundsPlayed > 0)
                {
                    // Both values must be positive, so a player with no rounds shows 0.00.
                    // Example: 900 points over 6 rounds gives 150.00.
                    AverageScorePerGame = (1.0f * ScoreOverall) / RoundsPlayed;
                    AverageScorePerGameFormat = AverageScorePerGame.ToString("F2");
                }
                else
                {
                    AverageScorePerGame = 0;
                    AverageScorePerGameFormat = AverageScorePerGame.ToString("F2");
                }
                SV = mFont.MeasureString(AverageScorePerGameFormat);
                AverageScorePerGameWidth = SV.X;

                // Avg Word Len
                if (CharactersValidWords > 0 && WordsValid > 0)
                {
                    // Example: 50 letters across 10 valid words gives 5.000.
                    AverageWordLength = (1.0f * CharactersValidWords) / WordsValid;
                    AverageWordLengthFormat = AverageWordLength.ToString("F3");
                }
                else
                {
                    AverageWordLength = 0;
                    AverageWordLengthFormat = AverageWordLength.ToString("F3");
                }
                SV = mFont.MeasureString(AverageWordLengthFormat);
                AverageWordLengthWidth = SV.X;

                // Avg Pts per Word
                AveragePointsPerWord = (1.0f * AverageWordLength) * (1.0f * AverageWordLength);
                // Points per word is the square of the average word length, so an average of 5.0
                // shows 25.000. It comes from that average alone, not from recorded word scores.
                AveragePointsPerWordFormat = AveragePointsPerWord.ToString("F3");
                SV = mFont.MeasureString(AveragePointsPerWordFormat);
                AveragePointsPerWordWidth = SV.X;

                // Valid Words Length
                if (WordsValidList.Count() > 0)
                {
                    // Round average uses this round's list. For example, "cat" and "house" give 8
                    // letters / 2 = 4.00; an empty list gives 0.
                    RoundAverageWordLength = (1.0f * WordsValidList.Sum(W => W.Length));
                    RoundAverageWordLength = RoundAverageWordLength / WordsValidList.Count();
                }
                else
                {
                    RoundAverageWordLength = 0;
                }
                RoundAverageWordLengthFormat = RoundAverageWordLength.ToString("F2");
                SV = mFont.MeasureString(RoundAverageWordLengthFormat);
                RoundAverageWordLengthWidth = SV.X;

                // Valid Words %
                if (WordsInvalidList.Count > 0 || WordsValidList.Count > 0)
                {
                    // Round percent uses list counts. Two valid and two invalid words give 50.00%,
                    // and no words give 0.00%.
                    RoundValidWordsPercent = (WordsValidList.Count * 1.0f / ((1.0f * WordsInvalidList.Count) + (1.0f * WordsValidList.Count))) * 100;
                    RoundValidWordsPercentFormat = RoundValidWordsPercent.ToString("F2") + "%";
                }
                else
                {
                    RoundValidWordsPercent = 0;
                    RoundValidWordsPercentFormat = RoundValidWordsPercent.ToString("F2") + "%";
                }
                SV = mFont.MeasureString(RoundValidWordsPercentFormat);
                RoundValidWordsPercentWidth = SV.X;

                RoundInvalidWords = WordsInvalidList.Count;
                RoundInvalidWordsFormat = RoundInvalidWords.ToString();
                SV = mFont.MeasureString(RoundInvalidWordsFormat);
                RoundInvalidWordsWidth = SV.X;

                RoundValidWords = WordsValidList.Count;
                RoundValidWordsFormat = RoundValidWords.ToString();
                SV = mFont.MeasureString(RoundValidWordsFormat);
                RoundValidWordsWidth = SV.X;

                if (WordsValidList.Count > 0)
                {
                    // Longest word this round, with ties broken alphabetically: "stone" and
                    // "house" both have five letters, so "house" wins.
                    RoundLongestWord = WordsValidList.OrderByDescending(W => W.Length).ThenBy(W => W).ElementAt(0);
                }
                else
                {
                    RoundLongestWord = "";
                }
                // Fitted to 183 pixels like the all-time word. No width is stored for this string.
                RoundLongestWordFormat = GameEngine.cGameEngine.FixStringWidth(mFont, RoundLongestWord, 183, "...");

                // Cleared only after every field is rebuilt, so any later change causes a full
                // rebuild on the next call.
                mPlayerScoreChanged = false;
            }
        }
        #endregion

        #region Player Scores loaded and saved from and to profile
        /// <summary>
        /// Reads HighScores.dat record by record and merges each record into mPlayerScores. It then
        /// compares the sum of decoded bytes against the number stored in HighScoresExtra.dat. It
        /// does nothing without a connected storage device. Any exception, including the ones
        /// thrown for a bad length, is logged by the outer catch and ends the load, and records
        /// already merged stay in the table.
        /// </summary>
        public static void ScoresLoad()
        {
            if (Global.StorageDev != null && Global.StorageDev.IsConnected)
            {
                // ** open existing saved scores file **
                try
                {
                    using (StorageContainer Container = Global.StorageDev.OpenContainer(Global.GameName + " Data"))
                    {
                        // Get the path of the save game.
                        string filename = Path.Combine(Container.Path, "HighScores.dat");
                        // OpenOrCreate turns a missing file into an empty one, so a first run
                        // reads no records, SomeNumber stays 0 and the sum check below is skipped.
                        FileStream File = System.IO.File.Open(filename, FileMode.OpenOrCreate);
                        BinaryReader BR = new BinaryReader(File);

                        string GamerTagTemp = "";
                        int ScoreOverallTemp = 0;
                        int ScoreSingleRoundTemp = 0;
                        int RoundsPlayedTemp = 0;
                        string WordLongestTemp = "";
                        int WordsValidTemp = 0;
                        int WordsInvalidTemp = 0;
                        int CharactersValidWordsTemp = 0;

                        // Must start at 0, as in ScoresSave, and carries on unchanged into the
                        // extra file.
                        int TexturePositionIndex = 0;
                        int Length = 0;
                        byte[] Bytes;
                        ASCIIEncoding AE = new ASCIIEncoding();

                        // final check is to ensure the file contents weren't changed
                        long SomeNumber = 0;
                        // Counts records read. Nothing below uses the count for the checks.
                        int NumberCount = 0;
                        
                        // Every byte read is decoded by subtracting the next entry of
                        // TexturePositionOffsets, and the table position keeps running across all
                        // fields and records, so decoding only lines up if each record is read
                        // whole and in the same field order as ScoresSave writes it. The reader is
                        // closed however the read ends.
                        using (BR)
                        lock (mCriticalSection)
                        {
                            // Each pass reads one whole record in this field order: tag length and
                            // bytes, ScoreOverall, ScoreSingleRound, RoundsPlayed, longest-word
                            // length and bytes, WordsValid, WordsInvalid, CharactersValidWords.
                            while (BR.BaseStream.Position < BR.BaseStream.Length)
                            {
                                // GamerTag
                                Bytes = BR.ReadBytes(4);                // get integer size first
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    // Adds the decoded byte, which equals the raw byte ScoresSave
                                    // added to its sum before encoding.
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Count()) TexturePositionIndex = 0;
                                }
                                // If the file ends inside a field, ReadBytes returns fewer than
                                // four bytes. ToInt32 then throws, and the outer catch stops the
                                // load.
                                Length = BitConverter.ToInt32(Bytes, 0);
                                // A tag length over 15 bytes, or a negative one, is treated as
                                // corruption. The code shows a message, empties the whole table,
                                // deletes both files (ignoring errors), and throws so the outer
                                // catch ends the load.
                                if (Length > 15 || Length < 0)
                                {
                                    GameEngine.cGameEngine.MessageBoxOk("Corruption", "Your local High scores have been corrupted, all data has been lost.", MessageBoxIcon.Alert);
                                    BR.Close();
                                    try
                                    {
                                        mPlayerScores.Clear();
                                        filename = Path.Combine(Container.Path, "HighScores.dat");
                                        System.IO.File.Delete(filename);
                                        filename = Path.Combine(Container.Path, "HighScoresExtra.dat");
                                        System.IO.File.Delete(filename);
                                    }
                                    catch { }
                                    throw new Exception("Local High score file is corrupted.");
                                }
                                // At the end of the stream, ReadBytes returns only what remains,
                                // so a cut-off string comes back shorter rather than failing.
                                Bytes = BR.ReadBytes(Length);           // size indicates bytes in string
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                // Decodes as ASCII, matching the encoding ScoresSave uses to write
                                // tags.
                                GamerTagTemp = AE.GetString(Bytes, 0, Bytes.Length);

                                // ScoreOverall
                                Bytes = BR.ReadBytes(4);                // get integer size
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                ScoreOverallTemp = BitConverter.ToInt32(Bytes, 0);

                                // ScoreSingleRound
                                Bytes = BR.ReadBytes(4);                // get integer size
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                ScoreSingleRoundTemp = BitConverter.ToInt32(Bytes, 0);

                                // RoundsPlayed
                                Bytes = BR.ReadBytes(4);                // get integer size
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                RoundsPlayedTemp = BitConverter.ToInt32(Bytes, 0);

                                // Longest Word
                                Bytes = BR.ReadBytes(4);                // get integer size first
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Count()) TexturePositionIndex = 0;
                                }
                                Length = BitConverter.ToInt32(Bytes, 0);
                                // The longest word gets the same corruption handling as the tag,
                                // with a limit of 25 bytes.
                                if (Length > 25 || Length < 0)
                                {
                                    GameEngine.cGameEngine.MessageBoxOk("Corruption", "Your local High scores have been corrupted, all data has been lost.", MessageBoxIcon.Alert);
                                    BR.Close();
                                    try
                                    {
                                        mPlayerScores.Clear();
                                        filename = Path.Combine(Container.Path, "HighScores.dat");
                                        System.IO.File.Delete(filename);
                                        filename = Path.Combine(Container.Path, "HighScoresExtra.dat");
                                        System.IO.File.Delete(filename);
                                    }
                                    catch { }
                                    throw new Exception("Local High score file is corrupted.");
                                }
                                Bytes = BR.ReadBytes(Length);           // size indicates bytes in string
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                WordLongestTemp = AE.GetString(Bytes, 0, Bytes.Length);

                                // WordsValid
                                Bytes = BR.ReadBytes(4);                // get integer size
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                WordsValidTemp = BitConverter.ToInt32(Bytes, 0);

                                // WordsInvalid
                                Bytes = BR.ReadBytes(4);                // get integer size
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                WordsInvalidTemp = BitConverter.ToInt32(Bytes, 0);

                                // CharactersValidWords
                                Bytes = BR.ReadBytes(4);                // get integer size
                                for (int i = 0; i < Bytes.Length; i++)
                                {
                                    Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];
                                    SomeNumber += Bytes[i];
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                CharactersValidWordsTemp = BitConverter.ToInt32(Bytes, 0);

                                // Merged with UpdateNow true, so it goes straight into
                                // mPlayerScores; the re-entrant lock is already held. A tag
                                // repeated later in the file merges into the existing record
                                // instead of adding a second one.
                                AddOrUpdate(ref GamerTagTemp, ScoreOverallTemp, ScoreSingleRoundTemp, RoundsPlayedTemp, 0, ref WordLongestTemp,
                                    WordsValidTemp, WordsInvalidTemp, CharactersValidWordsTemp, true, "");

                                NumberCount++;
                            }
                        }
                        BR.Close();


                        // ** open existing Extra saved scores file **
                        filename = Path.Combine(Container.Path, "HighScoresExtra.dat");
                        File = System.IO.File.Open(filename, FileMode.OpenOrCreate);
                        BR = new BinaryReader(File);

                        long NumberFromFile = 0;

                        // Fewer than 8 bytes means no sum was stored, so NumberFromFile stays 0
                        // and any loaded data fails the check below.
                        if (File.Length >= 8)                       // if 8, then a number was stored in the file
                        {
                            // Number from file
                            Bytes = BR.ReadBytes(8);                // get number
                            for (int i = 0; i < Bytes.Length; i++)
                            {
                                // Decoding continues the table index from where the scores file
                                // left off, matching ScoresSave, which encodes the sum right after
                                // the last record. The sum's own bytes are not added to
                                // SomeNumber.
                                Bytes[i] -= TexturePositionOffsets[TexturePositionIndex];                       // decode
                                TexturePositionIndex++;
                                if (TexturePositionIndex >= TexturePositionOffsets.Count()) TexturePositionIndex = 0;
                            }
                            NumberFromFile = BitConverter.ToInt64(Bytes, 0);
                        }
                        BR.Close();

                        // Checked only when records gave a positive sum. If one stored byte
                        // changed from 10 to 11, the decoded sum grows by 1 and no longer matches.
                        // On a mismatch, the whole table is emptied and both files are deleted,
                        // including records that came from elsewhere.
                        if (SomeNumber > 0)
                        {
                            if (NumberFromFile == 0 || SomeNumber != NumberFromFile)
                            {
                                GameEngine.cGameEngine.MessageBoxOk("Corruption", "High scores have been corrupted, all data has been lost.", MessageBoxIcon.Alert);
                                mPlayerScores.Clear();
                                filename = Path.Combine(Container.Path, "HighScores.dat");
                                System.IO.File.Delete(filename);
                                filename = Path.Combine(Container.Path, "HighScoresExtra.dat");
                                System.IO.File.Delete(filename);
                            }
                        }


                        Container.Dispose();
                    }                    
                }
                catch (Exception E)
                {
                    // Failures are only logged, and the caller sees a normal return.
                    Global.OutputDebug("EXCEPTION **** " + E.Message);
                    return;
                }

            }
        }
        /// <summary>
        /// Writes a snapshot of mPlayerScores to two temporary files, then swaps them in for the
        /// live files. PlayersCalculateScoresAndSave runs it on its own thread. It does nothing
        /// without a connected storage device.
        /// </summary>
        public static void ScoresSave()
        {
            if (Global.StorageDev != null && Global.StorageDev.IsConnected)
            {
                // Open storage
                try
                {
                    using (StorageContainer Container = Global.StorageDev.OpenContainer(Global.GameName + " Data"))
                    {
                        // save high scores
                        string filename = Path.Combine(Container.Path, "HighScoresTemp.dat");

                        byte[] ReadyToSaveBytes;
                        int TexturePositionIndex = 0;
                        // used to ensure file contents were not changed
                        long SomeNumber = 0;

                        // Writing under a temporary name leaves the live files as they were until
                        // both new files are complete.
                        using (FileStream FSQ = File.Open(filename, FileMode.OpenOrCreate))
                        {
                            using (BinaryWriter BW = new BinaryWriter(FSQ))
                            {
                                List<cPlayerScore> PSList;
                                lock (mCriticalSection)
                                {
                                    // Snapshots the records under the lock and then releases it,
                                    // so merges are not blocked while writing. Changes made after
                                    // this point wait for the next save.
                                    PSList = mPlayerScores.Select(LPS => LPS.Value).ToList();
                                }
                                cPlayerScore PlayerScore = null;
                                ASCIIEncoding AE = new ASCIIEncoding();
                                byte[] Bytes;

                                for (int i = 0; i < PSList.Count(); i++)
                                {
                                    PlayerScore = PSList.ElementAt(i);

                                    // write string gamertag
                                    Bytes = AE.GetBytes(PlayerScore.GamerTag);
                                    // Writes the ASCII byte count as a four-byte prefix.
                                    // ScoresLoad rejects tags over 15 bytes and words over 25
                                    // bytes, so saving a longer value makes the next load treat
                                    // the file as corrupted.
                                    ReadyToSaveBytes = BitConverter.GetBytes(Bytes.Length);            // size of the string
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        // Sums the raw bytes before the offset is added, so the
                                        // sum counts bytes, not values. For ScoreOverall 300,
                                        // stored little-endian as 44, 1, 0, 0, the sum grows by
                                        // 45.
                                        SomeNumber += ReadyToSaveBytes[j];
                                        // The byte addition wraps past 255. ScoresLoad's
                                        // subtraction wraps back the same way, so every byte
                                        // round-trips.
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);
                                    for (int j = 0; j < Bytes.Length; j++)
                                    {
                                        SomeNumber += Bytes[j];
                                        Bytes[j] += TexturePositionOffsets[TexturePositionIndex];                       // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(Bytes);

                                    // write int 
                                    ReadyToSaveBytes = BitConverter.GetBytes(PlayerScore.ScoreOverall);
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);

                                    // write int 
                                    ReadyToSaveBytes = BitConverter.GetBytes(PlayerScore.ScoreSingleRound);
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);

                                    // write int 
                                    ReadyToSaveBytes = BitConverter.GetBytes(PlayerScore.RoundsPlayed);
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);

                                    // write string 
                                    Bytes = AE.GetBytes(PlayerScore.WordLongest);
                                    ReadyToSaveBytes = BitConverter.GetBytes(Bytes.Length);            // size of the string
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);
                                    for (int j = 0; j < Bytes.Length; j++)
                                    {
                                        SomeNumber += Bytes[j];
                                        Bytes[j] += TexturePositionOffsets[TexturePositionIndex];                       // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(Bytes);

                                    // write int 
                                    ReadyToSaveBytes = BitConverter.GetBytes(PlayerScore.WordsValid);
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);

                                    // write int 
                                    ReadyToSaveBytes = BitConverter.GetBytes(PlayerScore.WordsInvalid);
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);

                                    // write int 
                                    ReadyToSaveBytes = BitConverter.GetBytes(PlayerScore.CharactersValidWords);
                                    for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                    {
                                        SomeNumber += ReadyToSaveBytes[j];
                                        ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                        TexturePositionIndex++;
                                        if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                    }
                                    BW.Write(ReadyToSaveBytes);
                                }
                            }

                        }

                        // save high scores Extra file
                        string filenameExtra = Path.Combine(Container.Path, "HighScoresExtraTemp.dat");
                        using (FileStream F1 = File.Open(filenameExtra, FileMode.OpenOrCreate))
                        {
                            using (BinaryWriter BW = new BinaryWriter(F1))
                            {
                                // save checksum, if checksum doesn't match, high scores probably corrupted
                                ReadyToSaveBytes = BitConverter.GetBytes(SomeNumber);
                                for (int j = 0; j < ReadyToSaveBytes.Length; j++)
                                {
                                    ReadyToSaveBytes[j] += TexturePositionOffsets[TexturePositionIndex];   // encode it so file datas in different even if same values
                                    TexturePositionIndex++;
                                    if (TexturePositionIndex >= TexturePositionOffsets.Length) TexturePositionIndex = 0;
                                }
                                BW.Write(ReadyToSaveBytes);
                            }
                        }

                        // delete original files & replace with temp files
                        string P1 = Path.Combine(Container.Path, "HighScores.dat");
                        string P2 = Path.Combine(Container.Path, "HighScoresExtra.dat");
                        // Deletes and moves under Global.CriticalSectionHighScoreFile, so code
                        // holding that lock sees either the old pair or the new pair. Errors in
                        // either step are swallowed and not reported.
                        lock (Global.CriticalSectionHighScoreFile)
                        {
                            try
                            {
                                File.Delete(P1);      // original high score file
                                File.Delete(P2);      // original high score extra file
                            }
                            catch { }
                            try
                            {
                                File.Move(filename, P1);
                                File.Move(filenameExtra, P2);
                            }
                            catch { }
                        }

                        Container.Dispose();
                    }
                }
                catch (Exception E)
                {
                    Global.OutputDebug("EXCEPTION **** " + E.Message);
                    return;
                }
            }
        }
        #endregion
        #region Player Scores Main Dictionary maintenance
        /// <summary>
        /// Merges up to ten queued records per call, so 25 queued records need three calls (10, 10,
        /// 5). A tag not yet known gets the queued object itself. A known tag is merged through
        /// Copy under the table lock.
        /// </summary>
        public static void Update()
        {
            // add scores received from other players to the list, some are updates that already exist in the list
            // others are new players in the list, we can only process 10 at a time to allow processing to continue 
            for (int i = 0; TempPlayerScores.Count > 0 && i < 10; i++)    
            {
                cPlayerScore PS = TempPlayerScores.Dequeue();           // add the high scores a person sent
                cPlayerScore PS1;
                String GamerTagLower = PS.GamerTag.ToLower();

                // new player score or existing?
                lock (mCriticalSection)
                {
                    if (!mPlayerScores.TryGetValue(GamerTagLower, out PS1))     // if true, PSI stored in PS1
                    {
                        // Profile does not exist in scores. Add it.
                        mPlayerScores[GamerTagLower] = PS;            // save player score values in local storage list
                    }
                    else
                    {
                        // Profile exists. Update scores.
                        Copy(ref PS1, PS);
                    }
                }
            }
        }
        /// <summary>
        /// Merges a received record into a stored one. Each counter is taken when the received
        /// value is larger, or when GamerTagThatSentScoreUpdate equals the tag. Example: stored
        /// RoundsPlayed 12 and received 9 from another sender keeps 12, while the player's own
        /// update sets 9. The tag is overwritten first, so the comparison uses the received casing.
        /// </summary>
        public static void Copy(ref cPlayerScore PS_ToBeUpdated, cPlayerScore PS_ToCopyFrom)
        {
            PS_ToBeUpdated.GamerTag = PS_ToCopyFrom.GamerTag;
            // Always marks the record changed, even when no counter moved, so its display strings
            // are rebuilt on the next FormatScores.
            PS_ToBeUpdated.mPlayerScoreChanged = true;                          // force recalc
            // since we get highscores from everyone (player, host and everyone else) we will keep the higher of the either local or the
            // highscores received, with the ups being from the sender or highest score received
            if (PS_ToCopyFrom.ScoreOverall > PS_ToBeUpdated.ScoreOverall || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.ScoreOverall = PS_ToCopyFrom.ScoreOverall;                                   // Overall    
            }
            if (PS_ToCopyFrom.ScoreSingleRound > PS_ToBeUpdated.ScoreSingleRound || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.ScoreSingleRound = PS_ToCopyFrom.ScoreSingleRound;                           // Single round best score
            }
            if (PS_ToCopyFrom.RoundsPlayed > PS_ToBeUpdated.RoundsPlayed || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.RoundsPlayed = PS_ToCopyFrom.RoundsPlayed;                                   // Games Played
            }
            // Only length counts here, so an equal-length word from another sender does not
            // replace the stored one.
            if (PS_ToCopyFrom.WordLongest.Length > PS_ToBeUpdated.WordLongest.Length || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.WordLongest = PS_ToCopyFrom.WordLongest;                                     // Largest Word Length
            }
            if (PS_ToCopyFrom.WordsValid > PS_ToBeUpdated.WordsValid || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.WordsValid = PS_ToCopyFrom.WordsValid;                                       // Total WordsValid
            }
            if (PS_ToCopyFrom.WordsInvalid > PS_ToBeUpdated.WordsInvalid || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.WordsInvalid = PS_ToCopyFrom.WordsInvalid;                                   // Total WordsInvalid
            }
            if (PS_ToCopyFrom.CharactersValidWords > PS_ToBeUpdated.CharactersValidWords || (PS_ToBeUpdated.GamerTag == PS_ToCopyFrom.GamerTagThatSentScoreUpdate))
            {
                PS_ToBeUpdated.CharactersValidWords = PS_ToCopyFrom.CharactersValidWords;                   // Characters in all WordsValid 
            }

            // Valid Words %
            if (PS_ToBeUpdated.WordsValid > 0 || PS_ToBeUpdated.WordsInvalid > 0)
            {
                PS_ToBeUpdated.ValidWordsPercent = (PS_ToBeUpdated.WordsValid * 1.0f / ((1.0f * PS_ToBeUpdated.WordsInvalid) + (1.0f * PS_ToBeUpdated.WordsValid))) * 100;
            }
            else
            {
                PS_ToBeUpdated.ValidWordsPercent = 0;
            }
            // Avg Pts per Gm
            if (PS_ToBeUpdated.ScoreOverall > 0 && PS_ToBeUpdated.RoundsPlayed > 0)
            {
                PS_ToBeUpdated.AverageScorePerGame = (1.0f * PS_ToBeUpdated.ScoreOverall) / PS_ToBeUpdated.RoundsPlayed;
            }
            else
            {
                PS_ToBeUpdated.AverageScorePerGame = 0;
            }
            // Avg Word Len
            if (PS_ToBeUpdated.CharactersValidWords > 0 && PS_ToBeUpdated.WordsValid > 0)
            {
                PS_ToBeUpdated.AverageWordLength = (1.0f * PS_ToBeUpdated.CharactersValidWords) / PS_ToBeUpdated.WordsValid;
            }
            else
            {
                PS_ToBeUpdated.AverageWordLength = 0;
            }

            // Avg Pts per Word
            PS_ToBeUpdated.AveragePointsPerWord = (1.0f * PS_ToBeUpdated.AverageWordLength) * (1.0f * PS_ToBeUpdated.AverageWordLength);
        }
        /// <summary>
        /// Overwrites every counter, including the round fields. The word lists are copied with
        /// ToList, so clearing the source lists later leaves the copy intact. Display strings and
        /// round percentages are not copied; FormatScores rebuilds them from the copied lists.
        /// </summary>
        public static void CopyEverything(ref cPlayerScore PS_ToBeUpdated, cPlayerScore PS_ToCopyFrom)
        {
            PS_ToBeUpdated.GamerTag = PS_ToCopyFrom.GamerTag;
            PS_ToBeUpdated.ScoreOverall = PS_ToCopyFrom.ScoreOverall;
            PS_ToBeUpdated.ScoreSingleRound = PS_ToCopyFrom.ScoreSingleRound;
            PS_ToBeUpdated.RoundsPlayed = PS_ToCopyFrom.RoundsPlayed;
            PS_ToBeUpdated.ScoreThisRound = PS_ToCopyFrom.ScoreThisRound;
            PS_ToBeUpdated.WordLongest = PS_ToCopyFrom.WordLongest;
            PS_ToBeUpdated.WordsValid = PS_ToCopyFrom.WordsValid;
            PS_ToBeUpdated.WordsInvalid = PS_ToCopyFrom.WordsInvalid;
            PS_ToBeUpdated.CharactersValidWords = PS_ToCopyFrom.CharactersValidWords;
            PS_ToBeUpdated.RoundValidWords = PS_ToCopyFrom.RoundValidWords;
            PS_ToBeUpdated.RoundInvalidWords = PS_ToCopyFrom.RoundInvalidWords;
            PS_ToBeUpdated.RoundLongestWord = PS_ToCopyFrom.RoundLongestWord;
            PS_ToBeUpdated.RoundCharactersValidWords = PS_ToCopyFrom.RoundCharactersValidWords;

            // copy lists, make sure we don't change original lists
            PS_ToBeUpdated.WordsValidList = PS_ToCopyFrom.WordsValidList.ToList();
            PS_ToBeUpdated.WordsInvalidList = PS_ToCopyFrom.WordsInvalidList.ToList();

            // Valid Words %
            if (PS_ToBeUpdated.WordsValid > 0 || PS_ToBeUpdated.WordsInvalid > 0)
            {
                PS_ToBeUpdated.ValidWordsPercent = (PS_ToBeUpdated.WordsValid * 1.0f / ((1.0f * PS_ToBeUpdated.WordsInvalid) + (1.0f * PS_ToBeUpdated.WordsValid))) * 100;
            }
            else
            {
                PS_ToBeUpdated.ValidWordsPercent = 0;
            }
            // Avg Pts per Gm
            if (PS_ToBeUpdated.ScoreOverall > 0 && PS_ToBeUpdated.RoundsPlayed > 0)
            {
                PS_ToBeUpdated.AverageScorePerGame = (1.0f * PS_ToBeUpdated.ScoreOverall) / PS_ToBeUpdated.RoundsPlayed;
            }
            else
            {
                PS_ToBeUpdated.AverageScorePerGame = 0;
            }
            // Avg Word Len
            if (PS_ToBeUpdated.CharactersValidWords > 0 && PS_ToBeUpdated.WordsValid > 0)
            {
                PS_ToBeUpdated.AverageWordLength = (1.0f * PS_ToBeUpdated.CharactersValidWords) / PS_ToBeUpdated.WordsValid;
            }
            else
            {
                PS_ToBeUpdated.AverageWordLength = 0;
            }

            // Avg Pts per Word
            PS_ToBeUpdated.AveragePointsPerWord = (1.0f * PS_ToBeUpdated.AverageWordLength) * (1.0f * PS_ToBeUpdated.AverageWordLength);
        }
        /// <summary>
        /// Applies one incoming set of values from the file or the network. With UpdateNow true, it
        /// finds or creates the record in mPlayerScores and changes it directly. With UpdateNow
        /// false, it fills a fresh record and queues it for Update. In both cases, each value is
        /// taken if larger or if SenderGamerTag equals the tag, as in Copy.
        /// </summary>
        public static void AddOrUpdate(ref String TempGamerTag, int TempScoreOverall, int TempScoreSingleRound, int TempRoundsPlayed,
            int TempScoreThisRound, ref String TempWordLongest, int TempWordsValid, int TempWordsInvalid, int TempCharactersValidWords,
            Boolean UpdateNow, String SenderGamerTag)
        {
            cPlayerScore PS = null;
            // The key is lower-cased so every casing of a tag reaches the same record.
            String GamerTagLower = TempGamerTag.ToLower();

            // Warning, make sure all variables are locked
            if (UpdateNow == true)
            {
                // new player score or existing?
                lock (mCriticalSection)
                {
                    if (!mPlayerScores.TryGetValue(GamerTagLower, out PS))
                    {
                        // if player does not exist, create one
                        PS = new cPlayerScore();
                        mPlayerScores[GamerTagLower] = PS;            // save player score values in local storage list
                    }
                }
            }
            else
            {
                // this cannot be updated right now, clone a playerscore in a temporary queue
                PS = new cPlayerScore();
                PS.GamerTagThatSentScoreUpdate = SenderGamerTag;
                TempPlayerScores.Enqueue(PS);
            }

            // Set before the comparisons, so the sender check below compares SenderGamerTag with
            // the incoming casing.
            PS.GamerTag = TempGamerTag;

            // since we get highscores from everyone (player, host and everyone else) we will keep the higher of the either local or the
            // highscores received, with the ups being from the sender or highest score received
            if (TempScoreOverall > PS.ScoreOverall || (PS.GamerTag == SenderGamerTag))
            {
                PS.ScoreOverall = TempScoreOverall;                                   // Overall    
                PS.mPlayerScoreChanged = true;
            }
            if (TempScoreSingleRound > PS.ScoreSingleRound || (PS.GamerTag == SenderGamerTag))
            {
                PS.ScoreSingleRound = TempScoreSingleRound;                           // Single round best score
                PS.mPlayerScoreChanged = true;
            }
            if (TempRoundsPlayed > PS.RoundsPlayed || (PS.GamerTag == SenderGamerTag))
            {
                PS.RoundsPlayed = TempRoundsPlayed;                                   // Games Played
                PS.mPlayerScoreChanged = true;
            }
            // Like Copy, compares word length only.
            if (TempWordLongest.Length > PS.WordLongest.Length || (PS.GamerTag == SenderGamerTag))
            {
                PS.WordLongest = TempWordLongest;                                     // Largest Word Length
                PS.mPlayerScoreChanged = true;
            }
            if (TempWordsValid > PS.WordsValid || (PS.GamerTag == SenderGamerTag))
            {
                PS.WordsValid = TempWordsValid;                                       // Total WordsValid
                PS.mPlayerScoreChanged = true;
            }
            if (TempWordsInvalid > PS.WordsInvalid || (PS.GamerTag == SenderGamerTag))
            {
                PS.WordsInvalid = TempWordsInvalid;                                   // Total WordsInvalid
                PS.mPlayerScoreChanged = true;
            }
            if (TempCharactersValidWords > PS.CharactersValidWords || (PS.GamerTag == SenderGamerTag))
            {
                PS.CharactersValidWords = TempCharactersValidWords;                   // Characters in all WordsValid
                PS.mPlayerScoreChanged = true;
            }

            // pre calc for screens
            if (PS.mPlayerScoreChanged)
            {
                // Valid Words %
                if (PS.WordsValid > 0 || PS.WordsInvalid > 0)
                {
                    PS.ValidWordsPercent = (PS.WordsValid * 1.0f / ((1.0f * PS.WordsInvalid) + (1.0f * PS.WordsValid))) * 100;
                }
                else
                {
                    PS.ValidWordsPercent = 0;
                }
                // Avg Pts per Gm
                if (PS.ScoreOverall > 0 && PS.RoundsPlayed > 0)
                {
                    PS.AverageScorePerGame = (1.0f * PS.ScoreOverall) / PS.RoundsPlayed;
                }
                else
                {
                    PS.AverageScorePerGame = 0;
                }
                // Avg Word Len
                if (PS.CharactersValidWords > 0 && PS.WordsValid > 0)
                {
                    PS.AverageWordLength = (1.0f * PS.CharactersValidWords) / PS.WordsValid;
                }
                else
                {
                    PS.AverageWordLength = 0;
                }

                // Avg Pts per Word
                PS.AveragePointsPerWord = (1.0f * PS.AverageWordLength) * (1.0f * PS.AverageWordLength);
            }

        }
        #endregion
        #region PLAYERS IN GAME only maintenance functions
        /// <summary>
        /// Marks a player's review copy ready. An unknown tag is ignored, and the live in-game
        /// record is not touched.
        /// </summary>
        public static void PlayerInGameRoundReviewReady(String GamerTag)
        {
            cPlayerScore P = null;
            lock (mCriticalSection)
            {
                if (mPlayerScoresInGameRoundReview.TryGetValue(GamerTag.ToLower(), out P))
                    P.PlayerReadyForNextRound = true;
            }
        }
        /// <summary>
        /// Rebuilds the review table from scratch, with a formatted, not-ready copy of each in-game
        /// record. Later round clearing on the live records does not change what the review screens
        /// show. It needs SetFont to have run, and it does not take mCriticalSection.
        /// </summary>
        public static void RoundReviewCopyPlayers()
        {
            mPlayerScoresInGameRoundReview.Clear();

            cPlayerScore SourcePS;
            cPlayerScore PS2;
            foreach (KeyValuePair<String, cPlayerScore> KV in mPlayerScoresInGame)
            {
                SourcePS = KV.Value;
                PS2 = new cPlayerScore();
                CopyEverything(ref PS2, SourcePS);
                PS2.PlayerReadyForNextRound = false;
                PS2.mPlayerScoreChanged = true;                               // force recalc
                PS2.FormatScores();
                mPlayerScoresInGameRoundReview.Add(KV.Key, PS2);
            }
        }
        /// <summary>
        /// Clears every review copy's ready flag, so PlayersInGameAllReady stays false until each
        /// remaining player reports ready or leaves.
        /// </summary>
        public static void PlayersInGameSetAllNotReady()
        {
            cPlayerScore P = null;
            lock (mCriticalSection)
            {
                for (int i = 0; i < mPlayerScoresInGameRoundReview.Count; i++)
                {
                    P = mPlayerScoresInGameRoundReview.ElementAt(i).Value;
                    P.PlayerReadyForNextRound = false;
                }
            }
        }
        /// <summary>
        /// Returns the live record for the signed-in gamer, or null when nobody is signed in or the
        /// gamer has no record yet.
        /// </summary>
        public static cPlayerScore GetSignedInPlayerScore()
        {
            cPlayerScore PS = null;
            if (Global.SIG != null)
            {
                lock (mCriticalSection)
                {
                    mPlayerScores.TryGetValue(Global.SIG.Gamertag.ToLower(), out PS);
                }
            }
            return PS;
        }
        /// <summary>
        /// Joins a player to the game, reusing or creating the persistent record, so both tables
        /// hold the same object. Round fields reset on every call, even for a player already in the
        /// game, which discards that player's current round words. A non-local gamer is queued once
        /// for the full score table.
        /// </summary>
        public static void PlayerAddToCurrentGame(String GamerTag, NetworkGamer NG)
        {
            cPlayerScore PS = null;
            String GamerTagLower = GamerTag.ToLower();

            if (!mPlayerScoresInGame.TryGetValue(GamerTagLower, out PS))
            {
                // not in list
                lock (mCriticalSection)
                {
                    if (!mPlayerScores.TryGetValue(GamerTagLower, out PS))
                    {
                        // Profile does not exist, create profile
                        PS = new cPlayerScore();
                        PS.GamerTag = GamerTag;
                        mPlayerScores[GamerTagLower] = PS;            // save player score values in local storage list
                    }
                }

                // The game-board ordering must re-sort to include the newcomer.
                mResortPlayersInGameScores = true;
                mPlayerScoresInGame[GamerTagLower] = PS;              // keep track of players currently in game
            }

            // remote player? send scores to player
            if (NG != null && !NG.IsLocal) lock (mCriticalSectionSendScoresTo) if (!mSendScoresTo.Contains(NG)) mSendScoresTo.Add(NG);

            // The reset is not reflected in the round-review copies, which keep the last round's
            // values until RoundReviewCopyPlayers runs again.
            if (PS != null)
            {
                PS.PlayerReadyForNextRound = false;
                PS.ScoreThisRound = 0;
                PS.RoundCharactersValidWords = 0;
                PS.WordsValidList.Clear();
                PS.WordsInvalidList.Clear();
                PS.mPlayerScoreChanged = true;      // force recalc
            }
        }
        /// <summary>
        /// Clears the leaving player's round data and marks the player ready again; the ready flag
        /// is set after ClearSinglePlayersData because that call sets it false. The review copy is
        /// also marked ready, so PlayersInGameAllReady does not wait on someone who left. The
        /// persistent record stays in mPlayerScores.
        /// </summary>
        public static void PlayerRemoveFromCurrentGame(String GamerTag, NetworkGamer NG)
        {
            lock (mCriticalSection)
            {
                cPlayerScore PS = null;
                if (mPlayerScoresInGame.TryGetValue(GamerTag.ToLower(), out PS))
                {
                    ClearSinglePlayersData(PS);
                    PS.PlayerReadyForNextRound = true;
                }
                PlayerInGameRoundReviewReady(GamerTag);
                mPlayerScoresInGame.Remove(GamerTag.ToLower());
                mResortPlayersInGameScores = true;
            }

            lock (mCriticalSectionSendScoresTo)
            {
                mSendScoresTo.Remove(NG);
            }
        }
        /// <summary>
        /// Records a rejected word for a player in the game; other tags are ignored. A repeat of
        /// the same word is ignored. The word counts toward WordsInvalid only when
        /// PlayersCalculateScoresAndSave runs.
        /// </summary>
        public static void PlayerAddWordInvalid(String GamerTag, ref String Word)
        {
            cPlayerScore PS = null;
            Boolean TryGet = false;

            lock (mCriticalSection)
            {
                TryGet = mPlayerScoresInGame.TryGetValue(GamerTag.ToLower(), out PS);
            }

            if (TryGet && !PS.WordsInvalidList.Contains(Word))
            {
                PS.mPlayerScoreChanged = true;
                PS.WordsInvalidList.Add(Word);
            }
        }
        /// <summary>
        /// Adds a word's score once per word per player, so submitting the same word twice scores
        /// once. The finder map below is updated even when the tag is not in the game or the word
        /// repeats; its Contains check keeps each tag once per word.
        /// </summary>
        public static void PlayerAddWordValid(String GamerTag, ref String Word, int Score)
        {
            cPlayerScore PS = null;
            Boolean TryGet = false;

            lock (mCriticalSection)
            {
                TryGet = mPlayerScoresInGame.TryGetValue(GamerTag.ToLower(), out PS);
            }

            if (TryGet && !PS.WordsValidList.Contains(Word))
            {
                PS.mPlayerScoreChanged = true;
                PS.ScoreThisRound += Score;
                PS.WordsValidList.Add(Word);
                PS.RoundCharactersValidWords += Word.Length;
                mResortPlayersInGameScores = true;
            }

            List<String> SL;                                                    // string list
            // Example: "stone" found by A and then by B gives ["A", "B"]; a second find by A
            // leaves the list unchanged.
            if (mWordsFound.TryGetValue(Word, out SL))
            {
                TryGet = SL.Contains(GamerTag);
                if (!TryGet)
                    SL.Add(GamerTag);
            }
            else
            {
                SL = new List<String>();
                SL.Add(GamerTag);
                mWordsFound.Add(Word, SL);
            }
        }
        /// <summary>
        /// Builds a lazy ordering over mWordsFound: longest words first, ties alphabetical, so
        /// "house", "stone", "cat". It is not materialised, so each Count and ElementAt below
        /// re-sorts the current map. It must run before GetFirstWord or GetNextWord, because
        /// mQueryWords starts null.
        /// </summary>
        public static void WordsOrderedByLength()
        {
            mQueryWords = mWordsFound.OrderByDescending(P => P.Key.Length).ThenBy(P => P.Key);
            mWordIndex = 0;
        }
        /// <summary>
        /// Positions the word cursor at StartIndex. Past the end, it returns "" with null tags. The
        /// tag list returned is the live list from mWordsFound, not a copy.
        /// </summary>
        public static String GetFirstWord(out List<String> GamerTags, int StartIndex)
        {
            String W = "";
            GamerTags = null;
            mWordIndex = StartIndex;
            if (mWordIndex < mQueryWords.Count())
            {
                KeyValuePair<String, List<String>> KV = mQueryWords.ElementAt(mWordIndex);
                W = KV.Key;
                GamerTags = mQueryWords.ElementAt(mWordIndex).Value;
            }
            return W;
        }
        
        /// <summary>
        /// Set only by WordsOrderedByLength.
        /// </summary>
        private static IOrderedEnumerable<KeyValuePair<String, List<String>>> mQueryWords;

        /// <summary>
        /// Advances the word cursor. An empty string with null tags marks the end.
        /// </summary>
        public static String GetNextWord(out List<String> GamerTags)
        {
            String W = "";
            GamerTags = null;
            mWordIndex++;
            if (mWordIndex < mQueryWords.Count())
            {
                KeyValuePair<String, List<String>> KV = mQueryWords.ElementAt(mWordIndex);
                W = KV.Key;
                GamerTags = mQueryWords.ElementAt(mWordIndex).Value;
            }

            return W;
        }
        /// <summary>
        /// Clears round words and round scores on the live records, then empties the in-game table,
        /// the word map and the send queue. mScoresAlreadySentTo is kept, so gamers already served
        /// are not sent the table again.
        /// </summary>
        public static void PlayersRemoveAllFromGame()
        {
            lock (mCriticalSection)
            {
                foreach (KeyValuePair<String, cPlayerScore> KV in mPlayerScoresInGame)
                {
                    KV.Value.WordsValidList.Clear();
                    KV.Value.WordsInvalidList.Clear();
                    KV.Value.ScoreThisRound = 0;
                }
                mPlayerScoresInGame.Clear();
                mWordsFound.Clear();
                mResortPlayersInGameScores = true;
            }

            lock (mCriticalSectionSendScoresTo)
            {
                mSendScoresTo.Clear();
            }
        }
        /// <summary>
        /// Folds each in-game player's round into the totals, formats the record, and saves on a
        /// new thread. Nothing here clears the round data, so a second call before clearing adds
        /// the same round again and counts one more round played.
        /// </summary>
        public static void PlayersCalculateScoresAndSave()
        {
            cPlayerScore P = null;
            List<cPlayerScore> PSList;

            lock (mCriticalSection)
            {
                PSList = mPlayerScoresInGame.Select(LPS => LPS.Value).ToList();
            }
            for (int i = 0; i < PSList.Count; i++)
            {
                P = PSList.ElementAt(i);

                P.mPlayerScoreChanged = true;

                // Example: ScoreThisRound 40 against a best of 30 makes the best 40; ScoreOverall
                // also grows by 40 on the next line.
                if (P.ScoreThisRound > P.ScoreSingleRound)
                    P.ScoreSingleRound = P.ScoreThisRound;
                P.ScoreOverall += P.ScoreThisRound;
                P.RoundsPlayed++;

                if (P.WordsValidList.Count > 0)
                {
                    // The stored word is replaced only by a strictly longer one. Among equally
                    // long words this round, the first in list order wins, because
                    // OrderByDescending keeps input order for ties.
                    int CharCount = P.WordsValidList.Max(W => W.Length);
                    if (CharCount > P.WordLongest.Length)
                    {
                        String LongestWord = P.WordsValidList.OrderByDescending(W => W.Length).First();
                        P.WordLongest = LongestWord;
                    }
                }
                P.CharactersValidWords += P.RoundCharactersValidWords;
                P.WordsValid += P.WordsValidList.Count;
                P.WordsInvalid += P.WordsInvalidList.Count;

                P.FormatScores();
            }

            // Returns at once. The save thread takes its own snapshot under the lock, so the
            // totals folded in above are included.
            new Thread(ScoresSave).Start();
        }
        /// <summary>
        /// True when every review copy is ready, and also when the review table is empty.
        /// </summary>
        public static Boolean PlayersInGameAllReady()
        {
            cPlayerScore P = null;
            Boolean Ready = true;
            lock (mCriticalSection)
            {
                for (int i = 0; i < mPlayerScoresInGameRoundReview.Count; i++)
                {
                    P = mPlayerScoresInGameRoundReview.ElementAt(i).Value;
                    if (!P.PlayerReadyForNextRound)
                    {
                        Ready = false;
                        break;
                    }
                }
            }
            return Ready;
        }
        /// <summary>
        /// Starts a fresh round: every in-game player's round data is cleared and set not ready,
        /// and the found-words map is emptied. Persistent totals are untouched.
        /// </summary>
        public static void PlayersInGameClearWords()
        {
            cPlayerScore PS = null;
            lock (mCriticalSection)
            {
                for (int i = 0; i < mPlayerScoresInGame.Count; i++)
                {
                    PS = mPlayerScoresInGame.ElementAt(i).Value;
                    ClearSinglePlayersData(PS);
                }
            }
            mWordsFound.Clear();
            mResortPlayersInGameScores = true;
        }
        /// <summary>
        /// Also clears the ready flag, so a caller that wants the player ready must set it
        /// afterwards.
        /// </summary>
        private static void ClearSinglePlayersData(cPlayerScore PS)
        {
            PS.mPlayerScoreChanged = true;
            PS.ScoreThisRound = 0;
            PS.RoundCharactersValidWords = 0;
            PS.WordsValidList.Clear();
            PS.WordsInvalidList.Clear();
            PS.PlayerReadyForNextRound = false;
        }
        #endregion
        #region SEND RECEIVE player scores via network
        /// <summary>
        /// Each call starts another sender thread, which runs until Global.ExitingGame becomes
        /// non-zero.
        /// </summary>
        public static void SendAllPlayerScores()
        {
            Thread StartSendScores = new Thread(SendAllPlayerScoresThread);
            StartSendScores.Start();
        }
        /// <summary>
        /// The sender thread reads the mode before taking each gamer and between records.
        /// </summary>
        public static void SendHighscoresMode(SEND_HIGHSCORES_MODE SendMode)
        {
            mSendMode = SendMode;
        }

        /// <summary>
        /// Loops until Global.ExitingGame is non-zero. It waits for a queued remote gamer not yet
        /// served, then sends every record in the table to that gamer, one packet per record, 25 ms
        /// apart.
        /// </summary>
        private static void SendAllPlayerScoresThread()
        {
            while (Global.ExitingGame == 0)
            {
                NetworkGamer NG = null;
                // wait until players in game to send to as sent flag is true
                while (NG == null)
                {
                    // An exit value of 1 ends the wait, and the check after the loop then returns.
                    if (Global.ExitingGame == 1) break;
                    lock (mCriticalSectionSendScoresTo)
                    {
                        // While paused, the queue is left intact, so waiting gamers are served
                        // after Send mode returns.
                        if (mSendScoresTo.Count > 0 && mSendMode == SEND_HIGHSCORES_MODE.Send)
                        {
                            NG = mSendScoresTo[0];
                            // A gamer already in mScoresAlreadySentTo is dropped here and the wait
                            // continues. Otherwise the tag is recorded before sending.
                            mSendScoresTo.RemoveAt(0);

                            // flag that we sent scores to this player, don't sent to same player again
                            if (mScoresAlreadySentTo.Contains(NG.Gamertag))
                                NG = null;
                            else
                                mScoresAlreadySentTo.Add(NG.Gamertag);
                        }
                    }
                    // Polls once a second, including right after taking a gamer, so each send
                    // starts at least a second after the gamer was taken.
                    Thread.Sleep(1000);
                }

                if (Global.ExitingGame == 1) return;


                List<cPlayerScore> PSList;
                lock (mCriticalSection)
                {
                    // Snapshots the list under the lock. The records themselves stay live objects
                    // and may change while they are being sent.
                    PSList = mPlayerScores.Select(PS => PS.Value).ToList();
                }

                // send this players scores to each player
                Boolean SendCompleted = true;
                for (int j = 0; j < PSList.Count(); j++)
                {
                    cPlayerScore PlayerScore = PSList[j];
                    // A false result stops this gamer's send. The failure is handled after the
                    // loop.
                    SendCompleted = cPacketSender.SendPlayerScore(PlayerScore, false, NG);

                    // pause during earned achieved screen display
                    while (mSendMode == SEND_HIGHSCORES_MODE.Pause && Global.ExitingGame == 0)
                    {
                        // Holds in 25 ms steps while paused, and stops holding when the game is
                        // exiting.
                        Thread.Sleep(25);
                    }

                    if (Global.ExitingGame == 1 || !SendCompleted)
                    {
                        break;
                    }
                    // pause
                    Thread.Sleep(25);
                }

                if (!SendCompleted)
                {
                    // Forgets the tag so the gamer can be served again. Nothing re-queues the
                    // gamer here; that happens only if PlayerAddToCurrentGame adds it again.
                    mScoresAlreadySentTo.Remove(NG.Gamertag);
                }
            }
        }
        #endregion
        #region Modify Queries
        /// <summary>
        /// Creates eleven fresh slots when there are fewer than eleven, which includes the first
        /// call; otherwise it resets each slot. It also empties the friends subset and clears the
        /// reset flag. mQuery keeps pointing at its old list until an ordering method runs.
        /// </summary>
        public static void ClearQueryList()
        {
            lock (mCriticalSectionQuery)
            {
                if (mQueryList.Count < 11)
                {
                    mQueryList.Clear();
                    for (int i = 0; i < 11; i++)
                    {
                        cQueryListInUse QL = new cQueryListInUse();
                        mQueryList.Add(QL);
                    }
                }
                else
                {
                    mQueryList.ForEach(QL => QL.Reset());
                }
                mFriendsOnly.Clear();
                mResetQueries = false;
            }
        }
        /// <summary>
        /// Selects the review table sorted by tag, cached in slot 0. The in-game orderings share
        /// this pattern: build the sorted list once from the review table, reuse it until
        /// ClearQueryList resets the slot, point mQuery at it, and reset the cursor.
        /// </summary>
        public static void OrderPlayerInGameByGamerTag()
        {
            const int N = 0;

            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by round valid-word count, descending, then by tag. Slot 1 holds the same ordering
        /// as OrderPlayerInGameByValidWords in slot 6.
        /// </summary>
        public static void OrderPlayerInGameByWordsFound()
        {
            const int N = 1;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.RoundValidWords descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by round points, descending, with ties ordered by tag; cached in slot 2.
        /// </summary>
        public static void OrderPlayerInGameByScoreThisRound()
        {
            const int N = 2;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.ScoreThisRound descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by round average word length, which FormatScores computed on each review copy;
        /// cached in slot 3.
        /// </summary>
        public static void OrderPlayerInGameByAverageWordLength()
        {
            const int N = 3;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.RoundAverageWordLength descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by the overall total copied at review time, descending, then by tag; cached in
        /// slot 4.
        /// </summary>
        public static void OrderPlayerInGameByOverallScore()
        {
            const int N = 4;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.ScoreOverall descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
       }
        /// <summary>
        /// Sorts by the length of the round's longest word, then by the word itself, not by tag.
        /// Players with no words have an empty word of length 0 and come last. Cached in slot 5.
        /// </summary>
        public static void OrderPlayerInGameByRoundWordLongest()
        {
            const int N = 5;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.RoundLongestWord.Length descending, P.Value.RoundLongestWord
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by round valid-word count, descending, then by tag; cached in slot 6.
        /// </summary>
        public static void OrderPlayerInGameByValidWords()
        {
            const int N = 6;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.RoundValidWords descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by round invalid-word count, descending, then by tag; cached in slot 7.
        /// </summary>
        public static void OrderPlayerInGameByInvalidWords()
        {
            const int N = 7;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.RoundInvalidWords descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Sorts by round valid-word percentage, descending, then by tag; cached in slot 8.
        /// </summary>
        public static void OrderPlayerInGameByValidWordPercent()
        {
            const int N = 8;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGameRoundReview
                         orderby P.Value.RoundValidWordsPercent descending, P.Value.GamerTag
                         select P).ToList();
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }
        /// <summary>
        /// Unlike the other in-game orderings, this one sorts the live mPlayerScoresInGame table.
        /// It re-sorts whenever mResortPlayersInGameScores is set, so a valid word that lifts a
        /// player's round score moves that player on the next call.
        /// </summary>
        public static void OrderPlayerInGameByScoreThisRoundGameBoardScreen()
        {
            const int N = 9;
            if (mResetQueries)
                ClearQueryList();

            // done at end of games, resort
            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse || mResortPlayersInGameScores)     
            {
                lock (mCriticalSection)
                {
                    QLIU.QueryList =
                        (from P in mPlayerScoresInGame
                         orderby P.Value.ScoreThisRound descending, P.Value.GamerTag
                         select P).ToList();
                    mResortPlayersInGameScores = false;
                }
                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
            mIndex = 0;
        }




        // use with query lists ALL
        private static void FriendsOnly()
        {
            // Builds the friends subset once and reuses it while it is non-empty; if nothing
            // matched, the next call tries again. Tags match exactly, including case. Any
            // exception, such as no signed-in gamer, is swallowed and leaves whatever was added so
            // far.
            if (mFriendsOnly.Count() > 0) return;
            try
            {
                KeyValuePair<String, cPlayerScore> KV;					// friends or gamertag
                lock (mCriticalSection)
                {
                    for (int i = 0; i < mFC.Count; i++)
                    {
                        // Searches the whole table once per friend, so the cost grows with friends
                        // times records. Friends without a record are skipped.
                        KV = mPlayerScores.FirstOrDefault(P => P.Value.GamerTag == mFC[i].Gamertag);
                        if (KV.Value != null) mFriendsOnly.Add(KV);
                    }
                    KV = mPlayerScores.FirstOrDefault(P => P.Value.GamerTag == Global.SIG.Gamertag);
                    if (KV.Value != null) mFriendsOnly.Add(KV);
                }
            }
            catch { }
        }
        /// <summary>
        /// All-player orderings follow one pattern: sort the full table under its lock, or the
        /// friends subset when a filter is set, cache the result in the slot, and point mQuery at
        /// it. Unlike the in-game orderings, they do not reset the cursor, so callers start with
        /// GetFirstPlayer. This one sorts by tag into slot 0.
        /// </summary>
        public static void OrderPlayerAllByGamerTag()
        {
            const int N = 0;      
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by total points, descending, then by tag; cached in slot 1.
        /// </summary>
        public static void OrderPlayerAllByScoreOverall()
        {
            const int N = 1;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.ScoreOverall descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.ScoreOverall descending, P.Value.GamerTag select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by longest-word length, descending, then by the word, then by tag; cached in slot
        /// 2.
        /// </summary>
        public static void OrderPlayerAllByLongestWord()
        {                
            const int N = 2; 
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.WordLongest.Length descending, P.Value.WordLongest, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.WordLongest.Length descending, P.Value.WordLongest, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by best single round, descending, then by tag; cached in slot 3.
        /// </summary>
        public static void OrderPlayerAllByRoundScore()
        {
            const int N = 3;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.ScoreSingleRound descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.ScoreSingleRound descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by rounds played, descending, then by tag; cached in slot 4.
        /// </summary>
        public static void OrderPlayerAllByRoundsPlayed()
        {
            const int N = 4;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.RoundsPlayed descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.RoundsPlayed descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by total valid words, descending, then by tag; cached in slot 5.
        /// </summary>
        public static void OrderPlayerAllByValidWords()
        {
            const int N = 5;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.WordsValid descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.WordsValid descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by total invalid words, descending, then by tag; cached in slot 6.
        /// </summary>
        public static void OrderPlayerAllByInvalidWords()
        {
            const int N = 6; 
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.WordsInvalid descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.WordsInvalid descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts on the stored ValidWordsPercent. A record created by PlayerAddToCurrentGame holds
        /// 0 here until a merge, load or FormatScores fills it. Cached in slot 7.
        /// </summary>
        public static void OrderPlayerAllByValidWordsPercent()
        {
            const int N = 7;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.ValidWordsPercent descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.ValidWordsPercent descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by average points per round, descending, then by tag; cached in slot 8.
        /// </summary>
        public static void OrderPlayerAllByAverageScorePerGame()
        {
            const int N = 8; 
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.AverageScorePerGame descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.AverageScorePerGame descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by average valid-word length, descending, then by tag; cached in slot 9.
        /// </summary>
        public static void OrderPlayerAllByAverageWordLength()
        {
            const int N = 9;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.AverageWordLength descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.AverageWordLength descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        /// <summary>
        /// Sorts by the squared average word length, descending. The order matches the
        /// average-word-length order because squaring keeps the order of non-negative values.
        /// Cached in slot 10.
        /// </summary>
        public static void OrderPlayerAllByAveragePointsPerWord()
        {
            const int N = 10;
            if (mResetQueries)
                ClearQueryList();

            cQueryListInUse QLIU = mQueryList[N];
            if (!QLIU.InUse)
            {
                if (mFC == null)
                {
                    lock (mCriticalSection)
                    {
                        QLIU.QueryList =
                            (from P in mPlayerScores
                             orderby P.Value.AveragePointsPerWord descending, P.Value.GamerTag
                             select P).ToList();
                    }
                }
                else
                {
                    FriendsOnly();
                    QLIU.QueryList =
                            (from P in mFriendsOnly
                             orderby P.Value.AveragePointsPerWord descending, P.Value.GamerTag
                             select P).ToList();
                }

                QLIU.InUse = true;
            }

            lock (mCriticalSectionQuery)
            {
                mQuery = QLIU.QueryList;
            }
        }
        #endregion
        #region Read Current Query Lists
        /// <summary>
        /// Starts a walk from the first entry of the current query.
        /// </summary>
        public static cPlayerScore GetFirstPlayer()
        {
            return GetFirstPlayer(0);
        }
        /// <summary>
        /// Returns 0 before any ordering has run, because mQuery is still null.
        /// </summary>
        public static int GetQueryCount()
        {
            int Count = 0;
            lock (mCriticalSectionQuery)
            {
                if (mQuery != null)
                    Count = mQuery.Count();
            }
            return Count;
        }
        /// <summary>
        /// Hands out the query lock object so a caller can hold it across a whole GetFirstPlayer
        /// and GetNextPlayer walk.
        /// </summary>
        public static void GetCriticalSectionQueryObject(ref Object CriticalSection)
        {
            CriticalSection = mCriticalSectionQuery;
        }
        /// <summary>
        /// Sets the shared cursor and returns the record there, or null when there is no query or
        /// the index is out of range. The cursor keeps the requested value either way. Typical
        /// walk: call GetFirstPlayer, then GetNextPlayer until it returns null.
        /// </summary>
        public static cPlayerScore GetFirstPlayer(int StartingIndex)
        {
            cPlayerScore PS = null;
            mIndex = StartingIndex;
            if (mQuery != null && mIndex < mQuery.Count() && mIndex >= 0)
            {
                PS = mQuery.ElementAt(mIndex).Value;
            }
            return PS;
        }
        /// <summary>
        /// Advances the shared cursor and returns null past the end, which ends the walk.
        /// </summary>
        public static cPlayerScore GetNextPlayer()
        {
            cPlayerScore PS = null;
            mIndex++;
            if (mQuery != null && mIndex < mQuery.Count() && mIndex >= 0)
            {
                PS = mQuery.ElementAt(mIndex).Value;
            }
            return PS;
        }
        /// <summary>
        /// Counts the live in-game table, which includes local and remote players.
        /// </summary>
        public static int GetPlayersInGameCount()
        {
            return mPlayerScoresInGame.Count;
        }
        #endregion
    }
}
