/*
 * Holds a vocabulary file in memory as two tables: Vocs, with one row per word pair and its answer
 * counters, and Statistics, with one row per test run. Each typed table overrides
 * NewRowFromBuilder and GetRowType, so NewRow hands out VocsRow or StatisticsRow objects that the
 * typed properties can be read from. Those properties cast the stored object, so reading a column
 * that holds DBNull throws instead of giving a default.
 */
using System;
using System.Data;

namespace VocaTest
{
    // Typed DataSet of a Vocs file; the table and column names are the element names of the
    // saved XML file.
    public class VocFileDS : DataSet
    {
        /// <summary>
        /// Created once in the constructor and exposed by the Vocs property.
        /// </summary>
        private VocsDataTable tableVocs;
        private StatisticsDataTable tableStatistics;

        /// <summary>
        /// Both tables must be in Tables for XML reading and writing to reach them.
        /// </summary>
        public VocFileDS()
        {
            this.DataSetName = "VocFileDS";
            this.tableVocs = new VocsDataTable();
            this.tableStatistics = new StatisticsDataTable();
            this.Tables.Add(this.tableVocs);
            this.Tables.Add(this.tableStatistics);
        }

        public VocsDataTable Vocs
        {
            get
            {
                return this.tableVocs;
            }
        }

        public StatisticsDataTable Statistics
        {
            get
            {
                return this.tableStatistics;
            }
        }

        public class VocsDataTable : TypedTableBase<VocsRow>
        {
            public VocsDataTable()
            {
                this.TableName = "Vocs";

                // IDs are given by the table; FindByID rests on the primary key.
                DataColumn id = this.Columns.Add("ID", typeof(int));
                // With the seed of 1 and the default step of 1, the first pair added gets ID 1 and
                // the second gets ID 2.
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                id.AllowDBNull = false;
                this.Columns.Add("Language1", typeof(string));
                this.Columns.Add("Language2", typeof(string));
                this.Columns.Add("LastResult", typeof(bool));
                this.Columns.Add("TimesRun", typeof(int));
                this.Columns.Add("TimesPassed", typeof(int));
                // The key also makes Rows.Add reject a second row with an ID that is already
                // present.
                this.PrimaryKey = new DataColumn[] { id };
            }

            /// <summary>
            /// The first ItemArray entry is null, so the ID keeps the auto-increment value that
            /// NewRow gave the row. Unlike NewStatisticsRow, this method adds the row to the table
            /// before returning it.
            /// </summary>
            public VocsRow AddVocsRow(string language1, string language2, bool lastResult,
                int timesRun, int timesPassed)
            {
                VocsRow row = (VocsRow)this.NewRow();
                row.ItemArray = new object[]
                    { null, language1, language2, lastResult, timesRun, timesPassed };
                this.Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Rows.Find gives null when no row has the ID, and the cast keeps it null, so callers
            /// must check the result.
            /// </summary>
            public VocsRow FindByID(int id)
            {
                return (VocsRow)this.Rows.Find(id);
            }

            /// <summary>
            /// DataTable calls this override for each new row, which is why the cast in AddVocsRow
            /// and FindByID succeeds.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new VocsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(VocsRow);
            }
        }

        public class VocsRow : DataRow
        {
            internal VocsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Has no setter because the table assigns the ID.
            /// </summary>
            public int ID
            {
                get { return (int)this["ID"]; }
            }

            public string Language1
            {
                get { return (string)this["Language1"]; }
            }

            public string Language2
            {
                get { return (string)this["Language2"]; }
            }

            public bool LastResult
            {
                get { return (bool)this["LastResult"]; }
                set { this["LastResult"] = value; }
            }

            public int TimesRun
            {
                get { return (int)this["TimesRun"]; }
                set { this["TimesRun"] = value; }
            }

            public int TimesPassed
            {
                get { return (int)this["TimesPassed"]; }
                set { this["TimesPassed"] = value; }
            }
        }

        /// <summary>
        /// Has no primary key, so several runs with equal values can be stored side by side.
        /// </summary>
        public class StatisticsDataTable : TypedTableBase<StatisticsRow>
        {
            public StatisticsDataTable()
            {
                this.TableName = "Statistics";
                this.Columns.Add("NumTotalVocs", typeof(int));
                this.Columns.Add("NumPassedVocs", typeof(int));
                this.Columns.Add("RunDateTime", typeof(DateTime));
            }

            /// <summary>
            /// The row is only created, not added; the caller sets the three fields and then adds
            /// it to Rows.
            /// </summary>
            public StatisticsRow NewStatisticsRow()
            {
                return (StatisticsRow)this.NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new StatisticsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(StatisticsRow);
            }
        }

        public class StatisticsRow : DataRow
        {
            internal StatisticsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int NumTotalVocs
            {
                get { return (int)this["NumTotalVocs"]; }
                set { this["NumTotalVocs"] = value; }
            }

            public int NumPassedVocs
            {
                get { return (int)this["NumPassedVocs"]; }
                set { this["NumPassedVocs"] = value; }
            }

            /// <summary>
            /// Stored as a DateTime column, so the value is written to XML and read back as a date.
            /// </summary>
            public DateTime RunDateTime
            {
                get { return (DateTime)this["RunDateTime"]; }
                set { this["RunDateTime"] = value; }
            }
        }
    }
}
