/*
 * Reads a delimited text, CSV or Excel file through the Jet OLE DB provider and returns its
 * sheets, or its single text table, as DataTables. It can also hand out a connection for writing
 * into such a file. Callers set the delimiter, header flag and settings path first, because
 * LoadAsTable and GetConnection both build the connection string from that state when called.
 * BuildConnectionString checks an XML settings list, loaded on first use and cached, for a
 * matching entry. On a match it fills the entry's placeholders and writes a schema.ini beside the
 * data file; otherwise it assembles a built-in Jet string chosen by the file extension.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Rentara.FileParser
{
    public class ImportManager
    {
        /// <summary>
        /// Only an initial value: every constructor assigns ColDelimiter from its argument, so the
        /// comma is replaced by null when no delimiter is passed.
        /// </summary>
        private string m_colDelimiter = ",";
        /// <summary>
        /// Feeds HDR=YES/NO in the built connection strings and ColNameHeader in schema.ini. The
        /// built-in CSV string ignores it and always uses HDR=YES.
        /// </summary>
        private bool m_firstRowIsHeader = true;

        /// <summary>
        /// When null, the settings list falls back to ImportConnectionStrings.xml in the entry
        /// assembly's directory. It only takes effect if set before FileDefinitions is first read,
        /// because the list is cached after that.
        /// </summary>
        private string m_settingsFileName;

        private FileInfo m_srcFile;

        private SRFileConnectionsStringEntryList m_fileDefinitions;

        public ImportManager(string fileName) : this(fileName, null, false)
        {
        }

        public ImportManager(string fileName, string colDelimiter) : this(fileName, colDelimiter, false)
        {
        }

        /// <summary>
        /// With inCreateMode the file need not exist yet, as in Program's insert modes, which write
        /// into a possibly new file. Otherwise a missing file throws at once.
        /// </summary>
        public ImportManager(string fileName, string colDelimiter, bool inCreateMode)
        {
            SrcFile = new FileInfo(fileName);
            if (!inCreateMode && !SrcFile.Exists)
            {
                throw new FileNotFoundException("The file does not exist", fileName);
            }
            // Without a delimiter, BuildConnectionString takes the default of the settings (SettingsFileName may still be set)
            ColDelimiter = colDelimiter;
        }

        public SRFileConnectionsStringEntryList FileDefinitions
        {
            get
            {
                // Built once from SettingsFileName and reused afterwards, so the getter never
                // returns null. A missing or malformed settings file makes the list constructor
                // throw here, from whichever member first reads this property.
                if(m_fileDefinitions == null)
                {
                    m_fileDefinitions = new SRFileConnectionsStringEntryList(SettingsFileName);
                }
                return m_fileDefinitions;
            }
        }

        public string ColDelimiter
        {
            get
            {
                return m_colDelimiter;
            }
            set
            {
                m_colDelimiter = value;
            }
        }

        public string SettingsFileName
        {
            get
            {
                return m_settingsFileName;
            }
            set
            {
                m_settingsFileName = value;
            }
        }

        /// <summary>
        /// Looks up the entry whose extension exactly equals the source extension, dot included
        /// (e.g. ".txt"), and converts its Jet delimiter name into a character. For example,
        /// TabDelimited yields a tab. Falls back to a comma when no entry matches.
        /// </summary>
        public string DefaultDelimiter
        {
            get
            {
                string ret = ",";
                if (m_srcFile != null && FileDefinitions != null)
                {
                    string result = FileDefinitions.GetDelimiterValue(m_srcFile.Extension);
                    if (result != null)
                    {
                        ret = result;
                    }
                }
                return ret;
            }
        }

        public bool FirstRowIsHeader
        {
            get
            {
                return m_firstRowIsHeader;
            }
            set
            {
                m_firstRowIsHeader = value;
            }
        }

        public FileInfo SrcFile
        {
            get
            {
                return m_srcFile;
            }
            set
            {
                m_srcFile = value;
            }
        }

        public FileType GetFiletype()
        {
            return GetFiletype(SrcFile.Extension);
        }

        /// <summary>
        /// The switch is case-sensitive and needs the leading dot, so ".XLS", "xls" or an empty
        /// extension are all treated as TEXT.
        /// </summary>
        public FileType GetFiletype(string extension)
        {
            switch (extension)
            {
                case ".xls":
                case ".xlsx":
                    return FileType.EXCEL;
                case ".csv":
                    return FileType.CSV;
                default:
                    return FileType.TEXT;
            }
        }

        /// <summary>
        /// An empty ColDelimiter is replaced permanently with DefaultDelimiter here, so later calls
        /// and GetConnection see the resolved value. Reading DefaultDelimiter also loads the
        /// settings list.
        /// </summary>
        private string BuildConnectionString()
        {
            if (string.IsNullOrEmpty(ColDelimiter))
            {
                ColDelimiter = DefaultDelimiter;
            }

            // Maps the delimiter to a Jet FMT value: ',' gives CSVDelimited, 't' or a real tab
            // gives TabDelimited, and anything else gives Delimited(x). For example, ';' gives
            // Delimited(;).
            string format = "CSVDelimited";
            if (ColDelimiter == "t" || ColDelimiter == "\t")
            {
                format = "TabDelimited";
            }
            else if (ColDelimiter != ",")
            {
                format = "Delimited(" + ColDelimiter + ")";
            }

            string ret = "empty";
            // Try to find the connection string in the settings
            if(FileDefinitions != null)
            {
                foreach (var c in FileDefinitions)
                {
                    // Entries are tried in settings-file order and the first hit wins. Apart from
                    // '*', each extension is used as an unanchored, case-insensitive regex with
                    // pattern whitespace ignored. So ".txt" also matches ".txt2", and an empty
                    // extension matches every file. This differs from the exact comparison in
                    // GetDelimiter.
                    if (c.Extension == "*" || Regex.IsMatch(m_srcFile.Extension, c.Extension, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace))
                    {
                        ret = c.ConnectionFormatString;
                        ret = ret.Replace("%DATA_SOURCE_DIRECTORY%", SrcFile.DirectoryName);
                        ret = ret.Replace("%DATA_SOURCE_FILE_FULLNAME%", SrcFile.FullName);
                        ret = ret.Replace("%FIRST_ROW_IS_HEADER%", (FirstRowIsHeader == true) ? "YES" : "NO");
                        ret = ret.Replace("%FORMAT%", format);

                        // Overwrites schema.ini in the data file's directory on every matching
                        // build. The text driver reads the delimiter and header setting from a
                        // section named after the file. The built-in fallback below writes no
                        // schema.ini.
                        MakeSchemaFile(format);
                        return ret;
                    }
                }
            }
            // For text files the Jet driver takes a directory as its data source and treats each
            // file in it as a table. That is why TEXT and CSV end up with DirectoryName and
            // LoadAsTable selects from the file name.
            ret = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=%DATA_SOURCE%;";
            switch (GetFiletype())
            {
                case FileType.TEXT:
                    ret += "Extended Properties=\"text;HDR=%FIRST_ROW_IS_HEADER%;FMT=%FORMAT%\"";
                    break;
                case FileType.CSV:
                    // This string has no header or format placeholders, so the replacements below
                    // leave it unchanged and the chosen delimiter is not applied.
                    ret += "Extended Properties=\"text;HDR=YES;FMT=Delimited\"";
                    break;
                case FileType.EXCEL:
                    ret += "Extended Properties=\"Excel 8.0;IMEX=1;HDR=%FIRST_ROW_IS_HEADER%;\"";
                    // Excel's data source is the workbook itself. It is filled in here, so the
                    // DirectoryName replacement below finds no placeholder left.
                    ret = ret.Replace("%DATA_SOURCE%", SrcFile.FullName);
                    break;
                default:
                    break;
            }
            // For example, C:\data\a.txt with ';' and a header row yields Data Source=C:\data; and
            // Extended Properties="text;HDR=YES;FMT=Delimited(;)".
            ret = ret.Replace("%DATA_SOURCE%", SrcFile.DirectoryName);
            ret = ret.Replace("%FIRST_ROW_IS_HEADER%", (FirstRowIsHeader == true) ? "YES" : "NO");
            ret = ret.Replace("%FORMAT%", format);
            return ret;
        }

        /// <summary>
        /// ColNameHeader receives bool.ToString, so it is written as True or False. MaxScanRows=0
        /// makes the text driver scan all rows when it guesses column types.
        /// </summary>
        private void MakeSchemaFile(string format)
        {
            using (TextWriter tw = File.CreateText(Path.Combine(SrcFile.DirectoryName, "schema.ini")))
            {
                tw.WriteLine(string.Format("[{0}]", SrcFile.Name));
                tw.WriteLine(string.Format("ColNameHeader={0}", FirstRowIsHeader));
                tw.WriteLine("MaxScanRows=0");
                tw.WriteLine("CharacterSet=ANSI");
                tw.WriteLine("CurrencyThousandSymbol=,");
                tw.WriteLine("DecimalSymbol=.");
                tw.WriteLine(string.Format("Format={0}", format));

                tw.Close();
            }
        }

        /// <summary>
        /// Uses one connection for every table. An Excel file yields one table per entry in the
        /// provider's Tables schema; text and CSV yield the single table named after the file.
        /// </summary>
        public List<DataTable> LoadAsTable()
        {
            List<DataTable> ret = new List<DataTable>();
            DataTable t;
            using (OleDbConnection conn = new OleDbConnection(BuildConnectionString()))
            {
                conn.Open();
                List<string> tabs = new List<string>();
                switch (GetFiletype())
                {
                    case FileType.EXCEL:
                        t = conn.GetSchema("Tables");
                        for (int i = 0; i < t.Rows.Count; i++)
                        {
                            // Column 2 of the Tables schema rowset is TABLE_NAME. The brackets let
                            // names containing spaces or '$' be used in the SELECT.
                            tabs.Add("[" + t.Rows[i].ItemArray[2].ToString() + "]");
                        }
                        break;
                    case FileType.TEXT:
                    case FileType.CSV:
                        tabs.Add("[" + m_srcFile.Name + "]");
                        break;
                    default:
                        break;
                }

                foreach (string tableName in tabs)
                {
                    // A table whose SELECT or fill throws is left out with no trace, so the list
                    // can be shorter than tabs or empty.
                    try
                    {
                        String TableSelect = "SELECT * FROM " + tableName;
                        using (OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(TableSelect, conn))
                        {
                            using (DataSet ds = new DataSet())
                            {
                                myDataAdapter.Fill(ds, "respondent");
                                t = ds.Tables[0];
                                // Renamed from the fill placeholder "respondent" to the bracketed
                                // source name, such as "[a.txt]" or "[Sheet1$]". Run reports that
                                // name as the file name.
                                t.TableName = tableName;
                                ret.Add(t);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return ret;
        }

        public OleDbConnection GetConnection()
        {
            // Removes "IMEX=" plus one digit and an optional semicolon, so "Excel
            // 8.0;IMEX=1;HDR=YES;" becomes "Excel 8.0;HDR=YES;". Each call rebuilds the string and
            // may rewrite schema.ini.
            return new OleDbConnection(Regex.Replace(BuildConnectionString(), "IMEX=\\d[;]?", "", RegexOptions.IgnoreCase));
        }

        public enum FileType
        {
            TEXT,
            CSV,
            EXCEL
        }
    }


    /// <summary>
    /// One settings row: an extension pattern, a Jet delimiter name such as TabDelimited, and a
    /// connection template containing %...% placeholders.
    /// </summary>
    public class SRFileConnectionsStringEntry
    {
        public string Extension { get; set; }

        public string Delimiter { get; set; }

        public string ConnectionFormatString { get; set; }

        public SRFileConnectionsStringEntry() : this("", "", "")
        {
        }

        public SRFileConnectionsStringEntry(string extension, string delimiter, string connectionFormatString)
        {
            Extension = extension;
            Delimiter = delimiter;
            ConnectionFormatString = connectionFormatString;
        }
    }

    public class SRFileConnectionsStringEntryList : List<SRFileConnectionsStringEntry>
    {
        const string ImportConnectionStringsFileName = "ImportConnectionStrings.xml";

        public SRFileConnectionsStringEntryList()
            : this(null)
        {
        }

        public SRFileConnectionsStringEntryList(string settingsFileName)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities that the settings
            // file refers to.
            doc.XmlResolver = null;
            if (settingsFileName == null)
            {
                settingsFileName = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), ImportConnectionStringsFileName);
            }

            doc.Load(settingsFileName);
            /*
             *  Note that each xml node is defined such that the following mapping is defined:
             *      extension = file extension
             *      delimiter = Microsoft.Jet.OLEDB.4.0 compliant delimiter string
             *                  see http://msdn.microsoft.com/en-us/library/ms709353(VS.85).aspx
             *      value = MicrosoftJet compliant connection string
             *                  see http://connectionstrings.com/textfile
             */
            foreach (XmlNode node in doc.GetElementsByTagName("ConnectionString"))
            {
                // Each ConnectionString element, at any depth, becomes one entry in document
                // order. Unknown attributes are ignored and missing ones stay empty.
                string extension = "";
                string delimiter = "";
                string value = "";
                foreach (XmlAttribute att in node.Attributes)
                {
                    switch (att.Name)
                    {
                        case "extension":
                            extension = att.Value;
                            break;
                        case "delimiter":
                            delimiter = att.Value;
                            break;
                        case "value":
                            value = att.Value;
                            break;
                    }
                }

                Add(new SRFileConnectionsStringEntry(extension, delimiter, value));
            }
        }

        /// <summary>
        /// Returns extensions in file order, duplicates kept, without the '*' wildcard.
        /// </summary>
        public string[] DefinedExtensions
        {
            get
            {
                List<string> ret = new List<string>();
                foreach (var item in this)
                {
                    if (item.Extension != "*")
                    {
                        ret.Add(item.Extension);
                    }
                }
                return ret.ToArray();
            }
        }

        /// <summary>
        /// Uses an exact, case-sensitive comparison and the first match wins. Returns null when
        /// nothing matches, which DefaultDelimiter turns into a comma.
        /// </summary>
        public string GetDelimiter(string extension)
        {
            foreach (var item in this)
            {
                if (item.Extension == extension)
                {
                    return item.Delimiter;
                }
            }
            return null;
        }

        /// <summary>
        /// Delimited(;) gives ";", CSVDelimited gives ",", TabDelimited gives a tab. Any other name
        /// is returned unchanged, and null is returned when no entry matches.
        /// </summary>
        public string GetDelimiterValue(string extension)
        {
            string delimiter = GetDelimiter(extension);
            switch(delimiter)
            {
                case "CSVDelimited":
                    return ",";
                case "TabDelimited":
                    return "\t";
            }
            if(delimiter != null && delimiter.StartsWith("Delimited("))
            {
                return delimiter.Replace("Delimited(", "").Replace(")", "");
            }
            return delimiter;
        }
    }
}
