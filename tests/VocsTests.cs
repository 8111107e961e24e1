using System;
using System.IO;
using System.Linq;
using Xunit;

namespace VocaTest.Tests
{
    public class VocsTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(this.dir, true);
        }

        // Writes a Vocs file in the saved format: one pair per ID, all with the given counters.
        private string WriteFile(string name, bool lastResult, params int[] ids)
        {
            string path = Path.Combine(this.dir, name);
            File.WriteAllText(path, "<VocFileDS>" + string.Concat(ids.Select(id =>
                "<Vocs><ID>" + id + "</ID><Language1>" + name + id + "</Language1><Language2>x" + id
                + "</Language2><LastResult>" + (lastResult ? "true" : "false")
                + "</LastResult><TimesRun>3</TimesRun><TimesPassed>2</TimesPassed></Vocs>"))
                + "<Statistics><NumTotalVocs>4</NumTotalVocs><NumPassedVocs>1</NumPassedVocs>"
                + "<RunDateTime>2026-01-02T03:04:05</RunDateTime></Statistics></VocFileDS>");
            return path;
        }

        private static int Count(Vocs vocs, Action<Vocs> edit)
        {
            int changed = 0;
            vocs.Changed += (sender, e) => changed++;
            edit(vocs);
            return changed;
        }

        [Fact]
        public void NewVocabularyNumbersPairsAndTurnsDirty()
        {
            Vocs vocs = new Vocs();
            Assert.Empty(vocs.GetVocs(false, false));
            Assert.False(vocs.IsDirty);

            Assert.Equal(2, Count(vocs, v =>
            {
                Assert.Equal(1, v.DataSet.Vocs.AddVocsRow("a", "b", false, 0, 0).ID);
                Assert.Equal(2, v.DataSet.Vocs.AddVocsRow("c", "d", false, 0, 0).ID);
            }));
            Assert.True(vocs.IsDirty);
        }

        [Fact]
        public void OpenOneFileKeepsIdsCountersAndStatistics()
        {
            string path = this.WriteFile("a", true, 5, 7);
            Vocs vocs = new Vocs(new[] { path });

            Assert.Equal(path, vocs.FileName);
            Assert.False(vocs.IsDirty);
            Assert.Equal(new[] { 5, 7 }, vocs.GetVocs(false, false).Select(v => v.ID));
            VocFileDS.VocsRow row = vocs.DataSet.Vocs.FindByID(7);
            Assert.Equal(new object[] { "a7", "x7", true, 3, 2 },
                new object[] { row.Language1, row.Language2, row.LastResult, row.TimesRun, row.TimesPassed });
            VocFileDS.StatisticsRow stats = vocs.DataSet.Statistics.Single();
            Assert.Equal(new object[] { 4, 1, new DateTime(2026, 1, 2, 3, 4, 5) },
                new object[] { stats.NumTotalVocs, stats.NumPassedVocs, stats.RunDateTime });
        }

        [Fact]
        public void UnreadableFilesAreSkippedOrGiveAnEmptyVocs()
        {
            string missing = Path.Combine(this.dir, "missing.xml");
            string broken = Path.Combine(this.dir, "broken.xml");
            File.WriteAllText(broken, "<VocFileDS><Vocs>");

            foreach (string path in new[] { missing, broken })
            {
                Vocs single = new Vocs(new[] { path });
                Assert.Empty(single.GetVocs(false, false));
                Assert.Null(single.FileName);
            }

            Vocs merged = new Vocs(new[] { this.WriteFile("a", false, 5), missing, broken,
                this.WriteFile("b", true, 1, 2) });
            Assert.Equal(new[] { "a5", "b1", "b2" }, merged.GetVocs(false, false).Select(v => v.Language1));
        }

        [Fact]
        public void MergeGivesNewIdsAndDropsStatistics()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", false, 5), this.WriteFile("b", true, 1, 2) });
            vocs.AppendVocs(new[] { this.WriteFile("c", true, 9) });

            Assert.Null(vocs.FileName);
            Assert.Empty(vocs.DataSet.Statistics);
            Assert.Equal(new[] { 1, 2, 3, 4 }, vocs.GetVocs(false, false).Select(v => v.ID));
            VocFileDS.VocsRow row = vocs.DataSet.Vocs.FindByID(4);
            Assert.Equal(new object[] { "c9", true, 3, 2 },
                new object[] { row.Language1, row.LastResult, row.TimesRun, row.TimesPassed });
        }

        [Fact]
        public void SaveWritesAFileThatOpensAgain()
        {
            string path = Path.Combine(this.dir, "saved.xml");
            Vocs vocs = new Vocs();
            vocs.DataSet.Vocs.AddVocsRow("Hund", "dog", false, 0, 0);
            vocs.SaveStats(1, 0);

            Assert.NotEqual(0, Count(vocs, v => v.WriteToFile(path)));
            Assert.Equal(path, vocs.FileName);
            Assert.False(vocs.IsDirty);

            vocs.NotifyResult(1, true);
            vocs.WriteToFile();
            Vocs opened = new Vocs(new[] { path });
            VocFileDS.VocsRow row = opened.DataSet.Vocs.FindByID(1);
            Assert.Equal(new object[] { "Hund", "dog", true, 1, 1 },
                new object[] { row.Language1, row.Language2, row.LastResult, row.TimesRun, row.TimesPassed });
            Assert.Equal(vocs.DataSet.Statistics.Single().RunDateTime, opened.DataSet.Statistics.Single().RunDateTime);
        }

        [Fact]
        public void GetVocsPicksAllOrOnlyFailedPairs()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", true, 1, 2, 3, 4) });
            Assert.Empty(vocs.GetVocs(true, false));

            vocs.NotifyResult(2, false);
            vocs.NotifyResult(4, false);
            Assert.Equal(new[] { 2, 4 }, vocs.GetVocs(true, false).Select(v => v.ID));
            Assert.Equal(new[] { 2, 4 }, vocs.GetVocs(true, true).Select(v => v.ID).OrderBy(id => id));
            Assert.Equal(new[] { 1, 2, 3, 4 }, vocs.GetVocs(false, true).Select(v => v.ID).OrderBy(id => id));
        }

        [Fact]
        public void NotifyResultCountsTheAnswerAndIgnoresUnknownIds()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", true, 1) });
            VocFileDS.VocsRow row = vocs.DataSet.Vocs.FindByID(1);

            vocs.NotifyResult(9, false);
            Assert.False(vocs.IsDirty);

            vocs.NotifyResult(1, false);
            Assert.Equal(new object[] { false, 4, 2 }, new object[] { row.LastResult, row.TimesRun, row.TimesPassed });
            vocs.NotifyResult(1, true);
            Assert.Equal(new object[] { true, 5, 3 }, new object[] { row.LastResult, row.TimesRun, row.TimesPassed });
        }

        [Fact]
        public void SaveStatsRecordsRunsWithWords()
        {
            Vocs vocs = new Vocs();
            DateTime before = DateTime.Now;

            vocs.SaveStats(0, 0);
            Assert.False(vocs.IsDirty);

            Assert.Equal(1, Count(vocs, v => v.SaveStats(10, 7)));
            VocFileDS.StatisticsRow stats = vocs.DataSet.Statistics.Single();
            Assert.Equal(new[] { 10, 7 }, new[] { stats.NumTotalVocs, stats.NumPassedVocs });
            Assert.InRange(stats.RunDateTime, before, DateTime.Now);
            Assert.True(vocs.IsDirty);
        }

        [Fact]
        public void AnswersMakeTheOpenedFileDirtyUntilSaved()
        {
            Vocs vocs = new Vocs(new[] { this.WriteFile("a", true, 1) });

            Assert.NotEqual(0, Count(vocs, v => v.NotifyResult(1, true)));
            Assert.True(vocs.IsDirty);
            vocs.WriteToFile();
            Assert.False(vocs.IsDirty);
        }
    }
}
