/*
 * Runs the built SolriVex program as a child process through dotnet and reads its XML answer.
 * Delimited text and workbook sheets become data files, and rows come in from standard input or
 * from a file of SQL batches. A failed parse is reported in the output, not through the exit code.
 * Run requires exit code 0, Xml drops everything before the root element, and Rows turns each row
 * into its column values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using Rentara.Domain.Data;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The SolriVex program, run as built: dotnet SolriVex.dll file [options].
    /// </summary>
    public class SolriVexTests
    {
        /// <summary>
        /// Each test gets its own instance and so its own folder, which keeps a schema.ini the
        /// program writes there away from other tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "solrivex-" + Guid.NewGuid().ToString("N"));

        public SolriVexTests()
        {
            Directory.CreateDirectory(dir);
        }

        private static string Program
        {
            // The program is taken from the Debug build output of the source tree next to the site
            // folder, so it must be built before the tests run.
            get { return Path.Combine(Path.GetDirectoryName(TestDatabase.SiteFolder), "src", "Rentara", "FileParser", "bin", "Debug", "net10.0", "SolriVex.dll"); }
        }

        private static string Run(string stdin, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Program + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(stdin ?? "");
                // Closing standard input ends it, so the program does not wait for more; when
                // stdin is null, nothing is written first.
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit, so the child is not left blocked
                // on a full pipe while the test waits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        private static XElement Xml(string output)
        {
            return XElement.Parse(output.Substring(output.IndexOf("<", output.IndexOf("?>") + 2)));
        }

        private static string[][] Rows(XElement file)
        {
            // A column with no Value element reads as an empty string, and a null inserted value
            // compares as one.
            return file.Element("Rows").Elements("NBDataRow").Select(r => r.Descendants("NBDataCol").Select(c => (string)c.Element("Value") ?? "").ToArray()).ToArray();
        }

        /// <summary>
        /// The program's own NBDataColList (assembly SolriVex) as its -i input expects it: BinaryFormatter, base64.
        /// </summary>
        private static string Serialize(params object[] values)
        {
            NBDataColList cols = new NBDataColList();
            cols.AddRange(values.Select(v => new NBDataCol { Value = v }));
            BinaryFormatter formatter = new BinaryFormatter { Binder = new ToSolriVex() };
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, cols);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private sealed class ToSolriVex : SerializationBinder
        {
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                // Types from NBDataCol's assembly are written as assembly SolriVex, so the program
                // resolves them as its own types. For every other type, and for all type names,
                // null keeps the formatter's own name.
                assemblyName = serializedType.Assembly == typeof(NBDataCol).Assembly ? "SolriVex" : null;
                typeName = null;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                return null;
            }
        }

        [Fact]
        public void DelimitedFilesBecomeDataFiles()
        {
            // The header line becomes ColumnNames and not a row, so Rows(file)[1] is the quoted
            // line, whose comma stays inside one field.
            File.WriteAllText(Path.Combine(dir, "fruit.csv"), "Name,Qty,Price\r\nApple,3,1.5\r\n\"Pear, green\",10,2\r\n");
            XElement file = Xml(Run(null, Path.Combine(dir, "fruit.csv")));
            Assert.Equal("true", file.Element("Success").Value);
            Assert.Equal("[fruit.csv]", file.Element("FileName").Value);
            Assert.Equal(new[] { "Name", "Qty", "Price" }, file.Element("ColumnNames").Elements().Select(e => e.Value));
            Assert.Equal(new[] { "Pear, green", "10", "2" }, Rows(file)[1]);

            File.WriteAllText(Path.Combine(dir, "tab.txt"), "Name\tQty\nKiwi\t7\n");
            // With -d t the file is read as tab-delimited, and the program records that in a
            // schema.ini written beside it.
            file = Xml(Run(null, Path.Combine(dir, "tab.txt"), "-d", "t"));
            Assert.Equal(new[] { "Kiwi", "7" }, Rows(file).Single());
            Assert.Contains("Format=TabDelimited", File.ReadAllText(Path.Combine(dir, "schema.ini")));
        }

        [Fact]
        public void TheDelimiterOfTheFilesExtensionIsUsed()
        {
            string settings = Path.Combine(dir, "settings.xml");
            // The settings map file extensions to connection strings and delimiters. .txt gets a
            // semicolon delimiter, and * covers every other extension.
            File.WriteAllText(settings, "<ImportConnectionStrings>"
                + "<ConnectionString extension=\".xlsx\" delimiter=\"\" value=\"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=%DATA_SOURCE_FILE_FULLNAME%;Extended Properties=&quot;Excel 12.0 Xml;HDR=YES&quot;\" />"
                + "<ConnectionString extension=\".txt\" delimiter=\"Delimited(;)\" value=\"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=%DATA_SOURCE_DIRECTORY%;Extended Properties=&quot;text;HDR=%FIRST_ROW_IS_HEADER%;FMT=%FORMAT%&quot;\" />"
                + "<ConnectionString extension=\"*\" delimiter=\"CSVDelimited\" value=\"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=%DATA_SOURCE_DIRECTORY%;Extended Properties=&quot;text;HDR=%FIRST_ROW_IS_HEADER%;FMT=%FORMAT%&quot;\" /></ImportConnectionStrings>");
            File.WriteAllText(Path.Combine(dir, "semi.txt"), "Name;Qty\nFig;4\n");
            Assert.Equal(new[] { "Fig", "4" }, Rows(Xml(Run(null, Path.Combine(dir, "semi.txt"), "-s", settings))).Single());

        }

        [Fact]
        public void AllSheetsOfAWorkbook()
        {
            string workbook = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "two-sheets.xlsx");
            // With -m the answer holds one NBDataFile per sheet, named as the sheet in brackets
            // with a trailing $.
            XElement[] files = Xml(Run(null, workbook, "-m")).Elements("NBDataFile").ToArray();
            Assert.Equal(new[] { "[People$]", "[Orders$]" }, files.Select(f => f.Element("FileName").Value));
            Assert.Equal(new[] { "Anna", "34" }, Rows(files[0])[0]);
            Assert.Equal(new[] { "A-1", "99.5" }, Rows(files[1]).Single());
        }

        [Fact]
        public void RowsAreInsertedFromStandardInput()
        {
            string target = Path.Combine(dir, "out.csv");
            // The script on standard input has one command per line; each i line carries a row
            // from Serialize, and COMMIT ends it. The output starts with the connection string
            // used.
            string output = Run("c CREATE TABLE [out.csv] (Item TEXT, Count INTEGER)\nu out.csv\ni " + Serialize("Nails", 100) + "\ni " + Serialize("Screws", null) + "\nCOMMIT\n", target, "-i");
            Assert.StartsWith("Provider=", output);
            Assert.Equal(new[] { new[] { "Nails", "100" }, new[] { "Screws", "" } }, Rows(Xml(Run(null, target))));
        }

        [Fact]
        public void SqlBatchesAreRunFromAFile()
        {
            string batches = Path.Combine(dir, "batch.sql");
            // <%GO%> lines split the file into batches, and the comma in a quoted value survives
            // the write and the read back.
            File.WriteAllText(batches, "CREATE TABLE [stock.csv] (Item TEXT, Count INTEGER)\n<%GO%>\nINSERT INTO [stock.csv] VALUES ('Nails', 100)\n<%GO%>\nINSERT INTO [stock.csv] VALUES ('Screws, small', 250)\n");
            Run(null, Path.Combine(dir, "stock.csv"), "-in", batches);
            Assert.Equal(new[] { new[] { "Nails", "100" }, new[] { "Screws, small", "250" } }, Rows(Xml(Run(null, Path.Combine(dir, "stock.csv")))));
        }

        [Fact]
        public void AMissingFileGivesItsParseException()
        {
            // A missing file still exits with 0, as Run requires. The failure shows as Success
            // false, with the exception's type under ParseException.
            XElement file = Xml(Run(null, Path.Combine(dir, "missing.csv")));
            Assert.Equal("false", file.Element("Success").Value);
            Assert.Equal("System.IO.FileNotFoundException", file.Element("ParseException").Element("ExceptionType").Value);
        }
    }
}
