using System;
using System.Data;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Typed data set for the SDF information block that is saved at the end of a configuration.
    /// </summary>
    public class SDFData : DataSet
    {
        private SDFInformationDataTable m_SDFInformation;

        /// <summary>
        /// Creates the data set with its SDFInformation table.
        /// </summary>
        public SDFData()
        {
            DataSetName = "SDFData";
            m_SDFInformation = new SDFInformationDataTable();
            Tables.Add(m_SDFInformation);
        }

        /// <summary>
        /// The SDFInformation table.
        /// </summary>
        public SDFInformationDataTable SDFInformation
        {
            get { return m_SDFInformation; }
        }

        /// <summary>
        /// Table of SDF information rows.
        /// </summary>
        public class SDFInformationDataTable : DataTable
        {
            /// <summary>
            /// Creates the table with its columns.
            /// </summary>
            public SDFInformationDataTable()
                : base("SDFInformation")
            {
                Columns.Add("File", typeof(string));
                Columns.Add("FileRelativePath", typeof(string));
                Columns.Add("Platform", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(SDFInformationRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SDFInformationRow(builder);
            }
        }

        /// <summary>
        /// One SDF information row; a missing element reads as an empty string.
        /// </summary>
        public class SDFInformationRow : DataRow
        {
            internal SDFInformationRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// Absolute path of the SDF file.
            /// </summary>
            public string File
            {
                get { return GetText("File"); }
            }

            /// <summary>
            /// Path of the SDF file relative to the configuration file.
            /// </summary>
            public string FileRelativePath
            {
                get { return GetText("FileRelativePath"); }
            }

            /// <summary>
            /// Platform the configuration was saved with.
            /// </summary>
            public string Platform
            {
                get { return GetText("Platform"); }
            }

            private string GetText(string column)
            {
                return IsNull(column) ? string.Empty : (string)this[column];
            }
        }
    }
}
