/*
 * Keeps a vocabulary list and its run statistics in a typed DataSet that is read from and written
 * to XML files. The constructors build the DataSet and hook both tables' row events, so adding or
 * editing any row raises Changed. Loading and saving call AcceptChanges, which makes IsDirty false
 * until the next edit. GetVocs hands out Voc wrappers over the stored rows, NotifyResult updates a
 * row's counters by its ID, and SaveStats adds one statistics row per run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace VocaTest
{
    public class Vocs
    {
        public class Voc
        {
            /// <summary>
            /// Holds the row itself rather than copies of its fields, so the properties always show
            /// the row's current values.
            /// </summary>
            private VocFileDS.VocsRow vocRow;

            public Voc(VocFileDS.VocsRow vocRow)
            {
                this.vocRow = vocRow;
            }

            public int ID
            {
                get
                {
                    return this.vocRow.ID;
                }
            }

            public string Language1
            {
                get
                {
                    return this.vocRow.Language1;
                }
            }

            public string Language2
            {
                get
                {
                    return this.vocRow.Language2;
                }
            }
        }

        private VocFileDS ds;

        public delegate void ChangedEventHandler(object sender, EventArgs e);
        public event ChangedEventHandler Changed;

        // create empty Vocs file
        public Vocs()
        {
            this.ds = new VocFileDS();

            // The Vocs and Statistics tables both route their RowChanged events here; this is how
            // edits made through NotifyResult, SaveStats or DataSet reach Changed listeners.
            this.ds.Vocs.RowChanged +=
                new DataRowChangeEventHandler(this.DsRow_Changed);
            this.ds.Statistics.RowChanged +=
                new DataRowChangeEventHandler(this.DsRow_Changed);

            this.ds.AcceptChanges(); // set dirty to false
        }

        // load single Vocs file or append several Vocs files
        public Vocs(string[] fileNames) : this()
        {
            try
            {
                // With exactly one file, its IDs and statistics are kept and it becomes FileName;
                // otherwise only vocabulary rows are merged, FileName stays null and the merged
                // rows remain pending changes, so IsDirty is true.
                if (fileNames.Length == 1)
                {
                    this.ds.ReadXml(fileNames[0], XmlReadMode.ReadSchema);
                    this.ds.AcceptChanges(); // set dirty to false

                    this.FileName = fileNames[0];
                }
                else
                    this.AppendVocs(fileNames);
            }
            catch (Exception)
            {
                // A file that breaks off midway leaves the pairs read so far; drop them.
                this.ds.Clear();
            }
        }

        // add Vocs from all Vocs files
        public void AppendVocs(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                // Each file is read into its own DataSet, so a file that cannot be read is skipped
                // without affecting rows already merged.
                VocFileDS ds = new VocFileDS();

                try
                {
                    ds.ReadXml(fileName, XmlReadMode.ReadSchema);
                }
                catch (Exception)
                {
                    continue; //skip
                }

                // Only the pair text and counters are copied; the ID is not passed, so each row
                // gets its ID from this table, and the source file's statistics rows are not
                // copied.
                foreach (VocFileDS.VocsRow row in ds.Vocs)
                    this.ds.Vocs.AddVocsRow(
                        row.Language1, row.Language2, row.LastResult,
                        row.TimesRun, row.TimesPassed);
            }
        }

        public void WriteToFile()
        {
            this.ds.WriteXml(this.FileName);
            this.ds.AcceptChanges(); // set dirty to false

            // Raised explicitly so listeners see the new FileName and the clean state.
            OnChanged(EventArgs.Empty); // raise for file name
        }

        public void WriteToFile(string fileName)
        {
            this.FileName = fileName;
            WriteToFile();
        }

        public void SaveStats(int numTotalVocs, int numPassed)
        {
            // A run with no vocs adds no statistics row.
            if (numTotalVocs > 0)
            {
                VocFileDS.StatisticsRow statsRow = this.ds.Statistics.NewStatisticsRow();

                statsRow.NumTotalVocs = numTotalVocs;
                statsRow.NumPassedVocs = numPassed;
                statsRow.RunDateTime = DateTime.Now;

                this.ds.Statistics.Rows.Add(statsRow);
            }
        }

        // get collection of Voc objects from Vocs, optionally in random order
        public List<Voc> GetVocs(bool onlyFailed, bool randomOrder)
        {
            // get Vocs
            List<Voc> vocs = new List<Voc>();

            // get all or only failed Vocs
            VocFileDS.VocsRow[] vocsRows = onlyFailed ?
                (VocFileDS.VocsRow[])this.ds.Vocs.Select(@"LastResult = 0") :
                this.ds.Vocs.ToArray();

            // Each row gets a random integer key, and Array.Sort reorders the rows by those keys;
            // for example, keys [5, 2, 9] on rows [a, b, c] give [b, a, c].
            if (randomOrder)
            {
                // set random order indices
                Random rand = new Random();
                int[] indices = new int[vocsRows.Length];
                for (int i = 0; i < indices.Length; i++)
                    indices[i] = rand.Next();

                Array.Sort(indices, vocsRows);
            }

            // create Voc objects and add to list
            foreach (VocFileDS.VocsRow vocRow in vocsRows)
                vocs.Add(new Voc(vocRow));

            return vocs;
        }

        /// <summary>
        /// An ID that is not found is ignored. Every call counts one run and only passes add to
        /// TimesPassed, so TimesPassed never exceeds TimesRun.
        /// </summary>
        public void NotifyResult(int vocID, bool result)
        {
            VocFileDS.VocsRow vocRow = this.ds.Vocs.FindByID(vocID);

            if (vocRow != null)
            {
                vocRow.TimesRun++;
                vocRow.LastResult = result;

                if (result)
                    vocRow.TimesPassed++;
            }
        }

        /// <summary>
        /// Returns the live DataSet, not a copy.
        /// </summary>
        public VocFileDS DataSet
        {
            get
            {
                return this.ds;
            }
        }

        /// <summary>
        /// True after any row is added, edited or deleted since the last load or save.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.ds.HasChanges();
            }
        }

        public string FileName { get; private set; }

        private void DsRow_Changed(object sender, DataRowChangeEventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }
    }
}
