/*
 * Tests Vocs by opening, merging, changing and saving vocabulary files in a temporary directory
 * that each test creates and deletes. WriteFile writes the saved XML by hand, so the tests do not
 * depend on the writer they are checking. Fields and CountChanged read a pair's values by ID and
 * count Changed events, and the tests combine them with IsDirty to check when a change marks the
 * vocabulary as unsaved.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace VocaTest.Tests
{
    public class VocsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own random
        /// directory.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            // Deletes recursively, because the tests leave their written and saved files behind.
            Directory.Delete(this.dir, true);
        }

        // Writes a file in the saved format: a pair per ID, all with the same counters, and a run.
        private string WriteFile(string name, bool lastResult, params int[] ids)
        {
            // The name is also the Language1 prefix, so pair 7 in file "a" reads "a7".
            string path = Path.Combine(this.dir, name);
            File.WriteAllText(path, "<VocFileDS>" + string.Concat(ids.Select(id => "<Vocs><ID>" + id
                + "</ID><Language1>" + name + id + "</Language1><Language2>x</Language2><LastResult>"
                + lastResult.ToString().ToLower() + "</LastResult><TimesRun>3</TimesRun><TimesPassed>2</TimesPassed></Vocs>"))
                + "<Statistics><NumTotalVocs>4</NumTotalVocs><NumPassedVocs>1</NumPassedVocs>"
                + "<RunDateTime>2026-01-02T03:04:05</RunDateTime></Statistics></VocFileDS>");
            return path;
        }

        /// <summary>
        /// FindByID gives null for an unknown ID, so this throws when the pair is missing.
        /// </summary>
        private static object[] Fields(Vocs vocs, int id)
        {
            VocFileDS.VocsRow row = vocs.DataSet.Vocs.FindByID(id);
            return new object[] { row.Language1, row.Language2, row.LastResult, row.TimesRun, row.TimesPassed };
        }

        /// <summary>
        /// The handler stays attached, but only events raised while edit runs are counted in the
        /// returned value.
        /// </summary>
        private static int CountChanged(Vocs vocs, Action edit)
        {
            int changed = 0;
            vocs.Changed += (sender, e) => changed++;
            edit();
            return changed;
        }

        [Fact]
        public void NewVocabularyNumbersPairsAndTurnsDirty()
        {
            Vocs vocs = new Vocs();
            Assert.Empty(vocs.GetVocs(false, false));
            Assert.False(vocs.IsDirty);

            Assert.Equal(2, CountChanged(vocs, () =>
            {
                Assert.Equal(1, vocs.DataSet.Vocs.AddVocsRow("a", "b", false, 0, 0).ID);
                Assert.Equal(2, vocs.DataSet.Vocs.AddVocsRow("c", "d", false, 0, 0).ID);
            }));
            Assert.True(vocs.IsDirty);
        }

        [Fact]
        public void OpenOneFileKeepsIdsCountersAndStatistics()
        {
            string broken = this.WriteFile("broken", true, 1);
            // The full file runs 206 characters up to the end of NumTotalVocs. Cutting it at 180
            // keeps the whole Vocs element but leaves the root unclosed, so the file must be
            // rejected as a whole, not loaded in part.
            File.WriteAllText(broken, File.ReadAllText(broken).Substring(0, 180));
            Vocs unreadable = new Vocs(new[] { broken });
            Assert.Empty(unreadable.GetVocs(false, false));
            Assert.Null(unreadable.FileName);

            string path = this.WriteFile("a", true, 5, 7);
            Vocs vocs = new Vocs(new[] { path });
            Assert.Equal(path, vocs.FileName);
            Assert.False(vocs.IsDirty);
            Assert.Equal(new[] { 5, 7 }, vocs.GetVocs(false, false).Select(v => v.ID));
            Assert.Equal(new object[] { "a7", "x", true, 3, 2 }, Fields(vocs, 7));
            VocFileDS.StatisticsRow stats = vocs.DataSet.Statistics.Single();
            Assert.Equal(new object[] { 4, 1, new DateTime(2026, 1, 2, 3, 4, 5) },
                new object[] { stats.NumTotalVocs, stats.NumPassedVocs, stats.RunDateTime });
        }

        [Fact]
        public void MergeSkipsUnreadableFilesAndGivesNewIdsWithoutStatistics()
        {
            string broken = Path.Combine(this.dir, "broken.xml");
            File.WriteAllText(broken, "<VocFileDS><Vocs>");
            // A merge of three files, the middle one unreadable, expects the readable pairs to be
            // renumbered 1, 2 and 3 in file order, so a5 becomes ID 1. The appended c9 then
            // becomes ID 4, and every pair keeps its counters.
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", false, 5), broken, this.WriteFile("b", true, 1, 2) });
            vocs.AppendVocs(new[] { this.WriteFile("c", true, 9) });

            // A merge is not tied to a file, so it has no FileName and copies no Statistics rows.
            Assert.Null(vocs.FileName);
            Assert.Empty(vocs.DataSet.Statistics);
            Assert.Equal(new[] { "a5", "b1", "b2", "c9" }, vocs.GetVocs(false, false).Select(v => v.Language1));
            Assert.Equal(new object[] { "a5", "x", false, 3, 2 }, Fields(vocs, 1));
            Assert.Equal(new object[] { "c9", "x", true, 3, 2 }, Fields(vocs, 4));
        }

        [Fact]
        public void SaveWritesAFileThatOpensAgain()
        {
            string path = Path.Combine(this.dir, "saved.xml");
            Vocs vocs = new Vocs();
            vocs.DataSet.Vocs.AddVocsRow("Hund", "dog", false, 0, 0);
            vocs.SaveStats(1, 0);

            // Saving must raise Changed at least once, since the dirty flag goes back to false.
            Assert.NotEqual(0, CountChanged(vocs, () => vocs.WriteToFile(path)));
            Assert.Equal(path, vocs.FileName);
            Assert.False(vocs.IsDirty);

            // Counters start at 0 and 0, so one right answer gives 1 and 1. WriteToFile without a
            // path then saves to the FileName set by the first save.
            vocs.NotifyResult(1, true);
            vocs.WriteToFile();
            Vocs opened = new Vocs(new[] { path });
            Assert.Equal(new object[] { "Hund", "dog", true, 1, 1 }, Fields(opened, 1));
            Assert.Equal(vocs.DataSet.Statistics.Single().RunDateTime, opened.DataSet.Statistics.Single().RunDateTime);
        }

        [Fact]
        public void GetVocsPicksAllOrOnlyFailedPairs()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", true, 1, 2, 3, 4) });
            // Every pair was last answered right, so asking for failed pairs only gives nothing.
            Assert.Empty(vocs.GetVocs(true, false));

            vocs.NotifyResult(2, false);
            vocs.NotifyResult(4, false);
            Assert.Equal(new[] { 2, 4 }, vocs.GetVocs(true, false).Select(v => v.ID));
            // Shuffled order differs between runs, so the IDs are sorted before they are compared.
            Assert.Equal(new[] { 2, 4 }, vocs.GetVocs(true, true).Select(v => v.ID).OrderBy(id => id));
            Assert.Equal(new[] { 1, 2, 3, 4 }, vocs.GetVocs(false, true).Select(v => v.ID).OrderBy(id => id));
        }

        [Fact]
        public void NotifyResultCountsTheAnswerAndIgnoresUnknownIds()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", true, 1) });
            // An ID that no pair has must change nothing and throw nothing.
            vocs.NotifyResult(9, false);
            Assert.False(vocs.IsDirty);

            vocs.NotifyResult(1, false);
            // Starting from TimesRun 3 and TimesPassed 2, a wrong answer gives 4 and 2, and a
            // right one then gives 5 and 3.
            Assert.Equal(new object[] { "a1", "x", false, 4, 2 }, Fields(vocs, 1));
            vocs.NotifyResult(1, true);
            Assert.Equal(new object[] { "a1", "x", true, 5, 3 }, Fields(vocs, 1));
        }

        [Fact]
        public void SaveStatsRecordsRunsWithWords()
        {
            Vocs vocs = new Vocs();
            DateTime before = DateTime.Now;
            // A run with no words records nothing and does not make the vocabulary dirty.
            vocs.SaveStats(0, 0);
            Assert.False(vocs.IsDirty);

            Assert.Equal(1, CountChanged(vocs, () => vocs.SaveStats(10, 7)));
            VocFileDS.StatisticsRow stats = vocs.DataSet.Statistics.Single();
            Assert.Equal(new[] { 10, 7 }, new[] { stats.NumTotalVocs, stats.NumPassedVocs });
            Assert.InRange(stats.RunDateTime, before, DateTime.Now);
            Assert.True(vocs.IsDirty);
        }

        [Fact]
        public void AnswersMakeTheOpenedFileDirtyUntilSaved()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", true, 1) });
            Assert.NotEqual(0, CountChanged(vocs, () => vocs.NotifyResult(1, true)));
            Assert.True(vocs.IsDirty);
            vocs.WriteToFile();
            Assert.False(vocs.IsDirty);
        }
    }
}
