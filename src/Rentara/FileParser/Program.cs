/*
 * Command-line front end that either reads a data file and writes its contents to standard output
 * as XML, or writes into a data file through the same connection logic. Main picks one of three
 * paths from the options after the file name. Run loads tables via ImportManager and serializes
 * them as NBDataFile objects. InsertMode executes commands read line by line from standard input,
 * and InsertFromFile runs batches of SQL from a script file. InsertMode starts a watchdog thread,
 * SelfCheck, which shares the readerActive and lastRead fields with the reading loop and ends the
 * process if input stalls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Text;
using System.Data;
using Rentara.Domain.Data;
using System.Text.RegularExpressions;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.IO;
using System.Data.Common;

namespace Rentara.FileParser
{
    class Program
    {
        static void Main(string[] args)
        {
            // args[0] is always the data file and options are read from index 1 on. With no
            // arguments nothing runs.
            if (args.Length == 1)
            {
                new Program().Run(args[0], null, null, false);
            }
            else if (args.Length >= 2)
            {
                string delim = null;
                string settingsFileName = null;
                string inputFile = null;
                int mode = 0;
                // Every argument is inspected, option values included, so a value that looks like
                // a flag is taken as one too. When several mode flags appear, the last one wins.
                // -d, -s and -in are only honoured when a value follows them.
                for (int i = 1; i < args.Length; i++)
                {
                    if ((args[i] == "-d" || args[i] == "-D") &&
                        i < args.Length - 1)
                    {
                        delim = args[i + 1];
                    }
                    else if ((args[i] == "-s" || args[i] == "-S") &&
                        i < args.Length - 1)
                    {
                        settingsFileName = args[i + 1];
                    }
                    else if (args[i].ToLower() == "-m")
                    {
                        mode = 1;
                    }
                    else if (args[i].ToLower() == "-i")
                    {
                        mode = 2;
                    }
                    else if (args[i].ToLower() == "-in" && i < args.Length - 1)
                    {
                        mode = 3;
                        inputFile = args[i + 1];
                    }
                }
                // Modes 0 and 1 both go to Run; mode 1 serializes every table instead of only the
                // first.
                switch (mode)
                {
                    case 0:
                    case 1:
                        new Program().Run(args[0], delim, settingsFileName, mode == 1);
                        break;
                    case 2:
                        new Program().InsertMode(args[0], delim, settingsFileName);
                        break;
                    case 3:
                        new Program().InsertFromFile(args[0], delim, settingsFileName, inputFile);
                        break;
                }
            }
        }

        /// <summary>
        /// Load failures are not thrown to the caller. They become NBDataFile entries with Success
        /// false plus the exception type and message, so standard output receives a single XML
        /// document.
        /// </summary>
        private void Run(string filename, string colDelimiter, string settingsFileName, bool returnAllTables)
        {
            List<NBDataFile> resultFiles = new List<NBDataFile>();
            List<DataTable> tables = null;
            NBDataFile resultFile = null;
            try
            {
                // This constructor leaves ColDelimiter null, so BuildConnectionString falls back
                // to DefaultDelimiter unless -d supplied a value.
                ImportManager im = new ImportManager(filename);
                if (!String.IsNullOrEmpty(colDelimiter))
                {
                    im.ColDelimiter = colDelimiter;
                }
                if (!String.IsNullOrEmpty(settingsFileName))
                {
                    im.SettingsFileName = settingsFileName;
                }
                tables = im.LoadAsTable();
            foreach (var t in tables)
            {
                resultFile = new NBDataFile();
                // Holds the bracketed table name from LoadAsTable, such as "[a.txt]", not the path
                // given on the command line.
                resultFile.FileName = t.TableName;

                try
                {
                    
                        foreach (DataColumn c in t.Columns)
                        {
                            resultFile.ColumnNames.Add(c.ColumnName);
                        }

                        for (int i = 0; i < t.Rows.Count; i++)
                        {
                            DataRow row = t.Rows[i];

                            NBDataRow nbRow = new NBDataRow();
                            foreach (var item in row.ItemArray)
                            {
                                NBDataCol col = new NBDataCol();
                                // DBNull is mapped to null before it is stored in the column.
                                col.Value = item == DBNull.Value ? null : item;

                                nbRow.Columns.Add(col);
                            }
                            resultFile.Rows.Add(nbRow);
                        }
                    resultFile.Success = true;
                }
                catch (Exception ex)
                {
                    // A failure partway through leaves the columns and rows already added on the
                    // entry, next to Success false.
                    resultFile.Success = false;
                    resultFile.ParseException = new NBDataFileParseException();
                    resultFile.ParseException.ExceptionType = ex.GetType().ToString();
                    resultFile.ParseException.Message = ex.Message;
                }
                resultFiles.Add(resultFile);
            }
            }
            catch (Exception ex)
            {
                // Catches a missing file from the ImportManager constructor or a failed open or
                // load, and turns it into a single error entry.
                resultFile = new NBDataFile();
                resultFile.Success = false;
                resultFile.ParseException = new NBDataFileParseException();
                resultFile.ParseException.ExceptionType = ex.GetType().ToString();
                resultFile.ParseException.Message = ex.Message;
                resultFiles.Add(resultFile);
            }
            // Set before serializing, so the XML goes out in Encoding.Default.
            Console.OutputEncoding = Encoding.Default;
            if (returnAllTables)
            {
                XmlSerializer xs2 = new XmlSerializer(typeof(List<NBDataFile>));
                xs2.Serialize(Console.Out, resultFiles);
            }
            else
            {
                // If LoadAsTable skipped every table the list is empty, and an empty NBDataFile is
                // written.
                if (resultFiles.Count > 0)
                {
                    resultFile = resultFiles[0];
                }
                else
                {
                    resultFile = new NBDataFile();
                }
                XmlSerializer xs = new XmlSerializer(typeof(NBDataFile));
                xs.Serialize(Console.Out, resultFile);
            }
        }

        /// <summary>
        /// Shared with the SelfCheck thread. InsertMode clears it after its loop so the watchdog
        /// stops.
        /// </summary>
        private bool readerActive = true;

        private void InsertMode(string filename, string colDelimiter, string settingsFileName)
        {
            // This first line is read before the connection opens and before the watchdog starts,
            // so waiting for it has no time limit.
            string readLine = Console.ReadLine();
            // Create mode, so the target file need not exist yet.
            ImportManager im = new ImportManager(filename, null, true);
            if (!String.IsNullOrEmpty(colDelimiter))
            {
                im.ColDelimiter = colDelimiter;
            }
            if (!String.IsNullOrEmpty(settingsFileName))
            {
                im.SettingsFileName = settingsFileName;
            }
            // The connection string is echoed to standard output before any command runs.
            Console.WriteLine(im.GetConnection().ConnectionString);
            using (OleDbConnection conn = im.GetConnection())
            {
                conn.Open();

                // A command line is a word of one to three letters or digits, one space, then the
                // payload. Lines that do not match are skipped without a message.
                Regex regex = new Regex(@"^([a-z0-9]{1,3}) (.+)$", RegexOptions.IgnoreCase);
                using (OleDbCommand cmd = conn.CreateCommand())
                {
                    NBDataColList cols = new NBDataColList();
                    string insertCmd = "";
                    int insertColCount = -1;
                    string tablename = "";
                    // Set before the watchdog starts, so its first check compares against the
                    // current time instead of DateTime's default value.
                    lastRead = DateTime.Now;
                    new Thread(new ThreadStart(SelfCheck)).Start();
                    // COMMIT and EXIT in any case, and end of input, all simply end the loop. Each
                    // statement has already run as it arrived, and no transaction is opened here.
                    while (readLine != null && readLine.ToUpper() != "COMMIT" && readLine.ToUpper() != "EXIT")
                    {
                        Match match = regex.Match(readLine);
                        try
                        {
                            if (match.Success)
                            {
                                string cmdType = match.Groups[1].Value.ToLower();
                                string input = match.Groups[2].Value;
                                switch (cmdType)
                                {
                                    case "c":
                                    case "create":
                                        cmd.CommandText = input;
                                        cmd.ExecuteNonQuery();
                                        break;
                                    case "c64":
                                    case "create64":
                                        input = match.Groups[2].Value;
                                        try
                                        {
                                            // The payload is Base64 of UTF-16LE text. If it does
                                            // not decode, the raw payload is used as the command
                                            // text.
                                            input = Encoding.Unicode.GetString(Convert.FromBase64String(input));
                                        }
                                        catch { }
                                        cmd.CommandText = input;
                                        cmd.ExecuteNonQuery();
                                        break;
                                    case "u":
                                    case "use":
                                        tablename = match.Groups[2].Value;
                                        // Resetting the count forces the next insert to rebuild
                                        // its statement for the new table.
                                        insertColCount = -1;
                                        break;
                                    case "u64":
                                    case "use64":
                                        tablename = match.Groups[2].Value;
                                        try
                                        {
                                            tablename = Encoding.Unicode.GetString(Convert.FromBase64String(tablename));
                                        }
                                        catch { }
                                        insertColCount = -1;
                                        break;
                                    case "i":
                                    case "insert":
                                        cols.LoadFromSerializedString(match.Groups[2].Value);
                                        if (cols.Count <= 0)
                                        {
                                            break;
                                        }
                                        // The statement text is rebuilt only when the column count
                                        // differs from the last one. For example, three columns
                                        // for table T give INSERT INTO [T] VALUES (?,?,?).
                                        if (cols.Count != insertColCount)
                                        {
                                            insertColCount = cols.Count;
                                            insertCmd = string.Format("INSERT INTO [{0}] VALUES (?", tablename);
                                            for (int i = 1; i < insertColCount; i++)
                                            {
                                                insertCmd += ",?";
                                            }
                                            insertCmd += ")";
                                        }
                                        cmd.CommandText = insertCmd;
                                        cmd.Parameters.Clear();
                                        int coli = 1;
                                        foreach (var col in cols)
                                        {
                                            // OLE DB binds '?' placeholders by position, so
                                            // parameters follow the column order and their names
                                            // p1, p2… only label them. Null values are sent as
                                            // DBNull.
                                            cmd.Parameters.Add(new OleDbParameter("p" + coli++, col.Value ?? DBNull.Value));
                                        }
                                        cmd.ExecuteNonQuery();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing line is reported and the loop continues with the next. The
                            // message and command text go to standard error; the parameter list
                            // goes to standard output.
                            Console.Error.WriteLine(ex.Message);
                            Console.Error.WriteLine(cmd.CommandText);
                            foreach (OleDbParameter item in cmd.Parameters)
                            {
                                Console.WriteLine("{0} [{1}] - {2}", item.ParameterName, item.OleDbType.ToString(), item.Value);
                            }
                        }
                        readLine = Console.ReadLine();
                        // Refreshing the timestamp after every line keeps the watchdog from firing
                        // while input keeps arriving.
                        lastRead = DateTime.Now;
                    }
                    readerActive = false;
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Runs a script file in batches separated by lines reading &lt;%GO%&gt;, in any case and
        /// ignoring surrounding whitespace. For example, "CREATE…", "&lt;%GO%&gt;", "INSERT…"
        /// executes two commands. Any failure ends the run and propagates, but the finally block
        /// still closes the connection.
        /// </summary>
        private void InsertFromFile(string filename, string colDelimiter, string settingsFileName, string inputFile)
        {
            ImportManager im = new ImportManager(filename, null, true);
            if (!String.IsNullOrEmpty(colDelimiter))
            {
                im.ColDelimiter = colDelimiter;
            }
            if (!String.IsNullOrEmpty(settingsFileName))
            {
                im.SettingsFileName = settingsFileName;
            }
            Console.WriteLine(im.GetConnection().ConnectionString);
            System.Data.OleDb.OleDbConnection conn = im.GetConnection(); 
            conn.Open();
            try
            {
                using (StreamReader strRead = new StreamReader(inputFile))
                {
                    string readLine = strRead.ReadLine();
                    StringBuilder cmd = new StringBuilder();
                    System.Data.Common.DbCommand dbcmd;
                    dbcmd = conn.CreateCommand();
                    using (dbcmd)
                    {
                        while (readLine != null)
                        {
                            if (string.Compare(readLine.Trim(), "<%GO%>", true) == 0)
                            {
                                dbcmd.CommandText = cmd.ToString();

                                // Blank batches, such as two separators in a row, are skipped.
                                if (!string.IsNullOrEmpty(dbcmd.CommandText.Trim()))
                                {
                                    dbcmd.ExecuteNonQuery();
                                }
                                cmd = new StringBuilder();
                            }
                            else
                            {
                                cmd.AppendLine(readLine);
                            }
                            readLine = strRead.ReadLine();
                        }
                        // Text after the last separator, or a script with no separator, is run as
                        // the final batch.
                        dbcmd.CommandText = cmd.ToString();

                        if (!string.IsNullOrWhiteSpace(dbcmd.CommandText))
                        {
                            dbcmd.ExecuteNonQuery();
                        }
                    }
                    strRead.Close();

                }
            }
            finally
            {
                conn.Close();
            }

        }


        private DateTime lastRead;

        /// <summary>
        /// Polls once a second and kills the whole process when more than two minutes pass without
        /// an input line. It stops polling once readerActive is cleared.
        /// </summary>
        private void SelfCheck()
        {
            while (readerActive)
            {
                if (DateTime.Now - lastRead > new TimeSpan(0, 2, 0))
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                Thread.Sleep(1000);
            }
        }

        private NBDataColList ParseRow(string data)
        {
            XmlSerializer xs = new XmlSerializer(typeof(NBDataColList));
            NBDataColList rows;
            // Decodes the Base64 payload with Encoding.Default and deserializes the resulting text
            // as an XML NBDataColList.
            using (TextReader reader = new StringReader(Encoding.Default.GetString(Convert.FromBase64String(data))))
            {
                rows = (NBDataColList)xs.Deserialize(reader);
                reader.Close();
            }
            return rows;
        }
    }
}
