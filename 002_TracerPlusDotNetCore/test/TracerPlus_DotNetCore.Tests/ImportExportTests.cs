/*
 * Checks importing tab-delimited files from the project's ForImport folder and exporting a session
 * to its Exported folder, through the ImportData and ExportData endpoints. Each fact builds an
 * engine with EngineWith, places or expects files under engine.ProjectPath, and reads the result
 * back either from the written file or, through Rows, directly from the SQLite database. Requests
 * mark the device unregistered, which limits both imports and exports to five rows. Both endpoints
 * answer with empty text when nothing was imported or written.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// ImportData (tab-delimited session and drop-down files from the import folder) and
    /// ExportData (a session written to the export folder in one of six formats).
    /// </summary>
    public class ImportExportTests
    {
        /// <summary>
        /// Arguments come in item and quantity pairs, so their count must be even; each pair
        /// becomes one Session1 record.
        /// </summary>
        static Engine EngineWith(params string[] aItemQty)
        {
            Engine engine = new Engine();
            engine.Post("/DBInit", DataTests.DBINIT);
            for (int i = 0; i < aItemQty.Length; i += 2)
            {
                engine.Post("/Post", DataTests.PostJson(aItemQty[i], aItemQty[i + 1]));
            }
            return engine;
        }

        static List<string> Rows(Engine engine, string sSql)
        {
            var aRows = new List<string>();
            // Opens the engine's database file directly. Pooling=False releases the file when the
            // connection is disposed, so the engine folder can still be deleted afterwards.
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(engine.DataPath, "TracerPlus.db") + ";Pooling=False"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = sSql;
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Each row becomes its columns joined with |, with NULL as empty, e.g.
                        // pear|4.
                        aRows.Add(string.Join("|", Enumerable.Range(0, rdr.FieldCount).Select(i => rdr.IsDBNull(i) ? "" : rdr.GetValue(i).ToString())));
                    }
                }
            }
            return aRows;
        }

        static string ImportFile(Engine engine, string sName, string sText)
        {
            // The folder is created if missing so the file can be written before the first import.
            string sPath = Path.Combine(engine.ProjectPath, "ForImport", sName);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, sText);
            return sPath;
        }

        // The licence check always refuses, so requests say unregistered, as a caller does after getRegStatus.
        static string ImportJson(int nSession, int nField, bool bAuto, bool bArchive)
        {
            // fieldindex -1 selects the session file, while 0 or more selects the drop-down file
            // of that zero-based field. autoimport selects the _Auto file name, and archive
            // deletes the file after import.
            return "[{\"importdata\":{\"sessionindex\":" + nSession + ",\"fieldindex\":" + nField + ",\"autoimport\":\"" + bAuto.ToString().ToLower()
                + "\",\"archive\":\"" + bArchive.ToString().ToLower() + "\",\"registered\":false}}]";
        }

        // A null format leaves fileformat out of the request.
        static string ExportJson(string sFormat, string sOptions = "", string sWhere = "", string sItemName = "Item")
        {
            // sOptions is spliced right after registered, so it must begin with a comma. rec_id is
            // listed among the fields, but the expected output holds only Field1 and Field2.
            return "[{\"exportdata\":{\"sessionindex\":0," + (sFormat == null ? "" : "\"fileformat\":\"" + sFormat + "\",") + "\"registered\":false" + sOptions + "}},"
                + "{\"fields\":[{\"name\":\"rec_id\",\"displayname\":\"Id\",\"width\":5},{\"name\":\"Field1\",\"displayname\":\"" + sItemName + "\",\"width\":8},"
                + "{\"name\":\"Field2\",\"displayname\":\"Qty\",\"width\":4}]},{\"where\":[" + sWhere + "],\"type\":0}]";
        }

        static string Exported(Engine engine, string sName)
        {
            // Carriage returns are stripped so the expected text holds whatever line ending the
            // engine writes.
            return File.ReadAllText(Path.Combine(engine.ProjectPath, "Exported", sName)).Replace("\r", "");
        }

        [Fact]
        public void Import_SessionFile_ReplacesTheSessionRowsWithTheFileRows()
        {
            using (Engine engine = EngineWith("old", "1"))
            {
                // Session index 0 maps to Session1.txt. The old row is replaced by the two rows of
                // the file, and with archive false the file stays in place.
                string sFile = ImportFile(engine, "Session1.txt", "pear\t4\nplum\t5\n");

                Assert.Equal("{\"filename\":\"Session1.txt\"}", engine.Post("/ImportData", ImportJson(0, -1, false, false)));
                Assert.Equal(new[] { "pear|4", "plum|5" }, Rows(engine, "SELECT Field1, Field2 FROM Session1 ORDER BY rec_id"));
                Assert.True(File.Exists(sFile));
            }
        }

        [Fact]
        public void Import_Unregistered_TakesFiveRows_AndArchiveDeletesTheFile()
        {
            using (Engine engine = EngineWith())
            {
                // Seven lines, item1 to item7. Unregistered, only five are imported, and archive
                // true removes the file afterwards.
                string sFile = ImportFile(engine, "Session1.txt", string.Concat(Enumerable.Range(1, 7).Select(i => "item" + i + "\t" + i + "\n")));

                engine.Post("/ImportData", ImportJson(0, -1, false, true));

                Assert.Equal(5, Rows(engine, "SELECT Field1 FROM Session1").Count);
                Assert.False(File.Exists(sFile));
            }
        }

        [Fact]
        public void Import_DropDownFile_ReplacesOnlyThatFieldsItems_ColumnsDisplayFilterDb()
        {
            using (Engine engine = EngineWith())
            {
                // Field 0 gets one item from DD1 and field 1 one from DD2, then re-importing DD2
                // replaces field 1's items only. Each line holds the display, filter and database
                // values, stored in that order next to the field index.
                ImportFile(engine, "Session1_DD1.txt", "Keep\tk\tK\n");
                engine.Post("/ImportData", ImportJson(0, 0, false, false));
                ImportFile(engine, "Session1_DD2.txt", "Old\to\tO\n");
                engine.Post("/ImportData", ImportJson(0, 1, false, false));
                ImportFile(engine, "Session1_DD2.txt", "Red\tr\tRED\nBlue\tb\tBLUE\n");

                Assert.Equal("{\"filename\":\"Session1_DD2.txt\"}", engine.Post("/ImportData", ImportJson(0, 1, false, false)));
                Assert.Equal(new[] { "0|Keep|k|K", "1|Red|r|RED", "1|Blue|b|BLUE" },
                    Rows(engine, "SELECT FieldIndex, DisplayValue, FilterValue, DBValue FROM Session1_DD ORDER BY rec_id"));
            }
        }

        [Theory]
        [InlineData(-1, false, "Session2.txt")]
        [InlineData(-1, true, "Session2_Auto.txt")]
        [InlineData(2, false, "Session2_DD3.txt")]
        [InlineData(2, true, "Session2_DD3_Auto.txt")]
        public void Import_FileNameIsOneBased_WithDropDownAndAutoSuffixes(int nField, bool bAuto, string sExpected)
        {
            using (Engine engine = EngineWith())
            {
                ImportFile(engine, sExpected, "a\tb\tc\n");
                // Session index 1 gives Session2, field index 2 gives DD3, and autoimport adds
                // _Auto. The answer names the file that was read.
                Assert.Equal("{\"filename\":\"" + sExpected + "\"}", engine.Post("/ImportData", ImportJson(1, nField, bAuto, false)));
            }
        }

        [Fact]
        public void Import_FileThatFailsToParse_KeepsTheOldSessionAndDropDownRows()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                ImportFile(engine, "Session1_DD1.txt", "Red\tr\tRED\n");
                engine.Post("/ImportData", ImportJson(0, 0, false, false));
                // A stray double quote makes the parser throw partway through the file.
                ImportFile(engine, "Session1.txt", "pear\t4\n12\" ruler\t2\n");
                ImportFile(engine, "Session1_DD1.txt", "Blue\tb\tBLUE\n12\" ruler\tr\tR\n");

                // Both imports answer empty and leave the earlier apple and Red rows as they were,
                // so a file that fails partway leaves none of its rows behind.
                Assert.Equal("", engine.Post("/ImportData", ImportJson(0, -1, false, false)));
                Assert.Equal("", engine.Post("/ImportData", ImportJson(0, 0, false, false)));
                Assert.Equal(new[] { "apple|3" }, Rows(engine, "SELECT Field1, Field2 FROM Session1"));
                Assert.Equal(new[] { "Red" }, Rows(engine, "SELECT DisplayValue FROM Session1_DD"));
            }
        }

        [Fact]
        public void Import_NoFile_AnswersEmptyAndKeepsTheRows()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                // Without a file, even archive true changes nothing and the answer is empty.
                Assert.Equal("", engine.Post("/ImportData", ImportJson(0, -1, false, true)));
                Assert.Equal(new[] { "apple" }, Rows(engine, "SELECT Field1 FROM Session1"));
            }
        }

        [Fact]
        public void Export_Tab_WritesHeaderAndRowsToTheExportFolder()
        {
            using (Engine engine = EngineWith("apple", "3", "pear", "10"))
            {
                // fieldnamesinheader writes field names, not display names, as the first line.
                // Without deleteafterexport the exported rows stay in the table.
                Assert.Equal("{\"filename\":\"Session1.txt\"}", engine.Post("/ExportData", ExportJson("Tab", ",\"fieldnamesinheader\":true")));
                Assert.Equal("Field1\tField2\napple\t3\npear\t10\n", Exported(engine, "Session1.txt"));
                Assert.Equal(2, Rows(engine, "SELECT Field1 FROM Session1").Count);
            }
        }

        /// <summary>
        /// Comma with wrapinquotes quotes each value, and FixedWidth pads Item to its width of 8.
        /// Xml and Html get .xml and .html names and are checked by one fragment each, with Xml
        /// naming elements after the display names.
        /// </summary>
        [Theory]
        [InlineData("Comma", ",\"wrapinquotes\":true", "Session1.txt", "\"apple\",\"3\"\n")]
        [InlineData("CommaNoQuotes", "", "Session1.txt", "apple,3\n")]
        [InlineData("FixedWidth", "", "Session1.txt", "apple   3  \n")]
        [InlineData("Xml", "", "Session1.xml", "<Item>apple</Item>")]
        [InlineData("Html", "", "Session1.html", "<td bgcolor=\"#FFFFFF\">apple</td>")]
        public void Export_EachFormatWritesItsOwnLayout(string sFormat, string sOptions, string sFile, string sExpected)
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                Assert.Equal("{\"filename\":\"" + sFile + "\"}", engine.Post("/ExportData", ExportJson(sFormat, sOptions)));
                Assert.Contains(sExpected, Exported(engine, sFile));
            }
        }

        [Fact]
        public void Export_NoFormat_WritesDelimitedWithTheRequestDelimiter()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                // With no fileformat the request's delimiter is used, here |, and the file still
                // gets the .txt name.
                Assert.Equal("{\"filename\":\"Session1.txt\"}", engine.Post("/ExportData", ExportJson(null, ",\"delimiter\":\"|\"")));
                Assert.Equal("apple|3\n", Exported(engine, "Session1.txt"));
            }
        }

        [Fact]
        public void Export_Html_EncodesMarkupInValuesAndDisplayNames()
        {
            using (Engine engine = EngineWith("<b>pear</b>", "10"))
            {
                // Both the display name and the value contain markup, and the checks expect both
                // HTML-encoded, in the header cell and in the data cell.
                engine.Post("/ExportData", ExportJson("Html", "", "", "<i>Item</i>"));
                string sHtml = Exported(engine, "Session1.html");
                Assert.Contains("<td align=\"center\" bgcolor=\"#b0b0b0\">&lt;i&gt;Item&lt;/i&gt;</td>", sHtml);
                Assert.Contains("<td bgcolor=\"#FFFFFF\">&lt;b&gt;pear&lt;/b&gt;</td>", sHtml);
            }
        }

        [Fact]
        public void Export_Xml_DisplayNameWithSpace_GivesWellFormedXml()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                // A name with a space is not a valid element name. The check expects it encoded
                // the way XmlConvert.EncodeLocalName does it, inside a Record element under the
                // root.
                engine.Post("/ExportData", ExportJson("Xml", "", "", "Item Name"));
                XElement pRecord = XDocument.Load(Path.Combine(engine.ProjectPath, "Exported", "Session1.xml")).Root.Element("Record");
                Assert.Equal("apple", (string)pRecord.Element(System.Xml.XmlConvert.EncodeLocalName("Item Name")));
                Assert.Equal("3", (string)pRecord.Element("Qty"));
            }
        }

        [Fact]
        public void Export_FilenameOutsideTheExportFolder_WritesNothingAndDeletesNothing()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                // ../x.txt would land outside the Exported folder. The export answers empty,
                // writes no file there and deletes no rows despite deleteafterexport.
                Assert.Equal("", engine.Post("/ExportData", ExportJson("Tab", ",\"filename\":\"../x.txt\",\"deleteafterexport\":true")));
                Assert.False(File.Exists(Path.Combine(engine.ProjectPath, "x.txt")));
                Assert.Equal(new[] { "apple" }, Rows(engine, "SELECT Field1 FROM Session1"));
            }
        }

        [Fact]
        public void Export_DeleteAfterExport_RespectingTheFilter_DeletesOnlyTheExportedRows()
        {
            using (Engine engine = EngineWith("apple", "3", "pear", "10"))
            {
                // With respectfilterfordelete, deleteafterexport removes only the rows the where
                // filter exported: apple goes and pear stays.
                engine.Post("/ExportData", ExportJson("CommaNoQuotes", ",\"deleteafterexport\":true,\"respectfilterfordelete\":true", DataTests.Where("Field1", 0, "apple")));

                Assert.Equal("apple,3\n", Exported(engine, "Session1.txt"));
                Assert.Equal(new[] { "pear" }, Rows(engine, "SELECT Field1 FROM Session1"));
            }
        }

        [Fact]
        public void Export_Unregistered_WritesFiveRows()
        {
            using (Engine engine = EngineWith("a", "1", "b", "2", "c", "3", "d", "4", "e", "5", "f", "6", "g", "7"))
            {
                // Seven rows exist. Unregistered, only the first five in insert order, a to e, are
                // written.
                engine.Post("/ExportData", ExportJson("CommaNoQuotes"));
                Assert.Equal("a,1\nb,2\nc,3\nd,4\ne,5\n", Exported(engine, "Session1.txt"));
            }
        }

        [Fact]
        public void Export_NoMatchingRows_AnswersEmptyAndWritesNoFile()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                // A filter that matches no row answers empty, and no Session1.txt is created.
                Assert.Equal("", engine.Post("/ExportData", ExportJson("Tab", "", DataTests.Where("Field1", 0, "none"))));
                Assert.False(File.Exists(Path.Combine(engine.ProjectPath, "Exported", "Session1.txt")));
            }
        }

        [Fact]
        public void Export_FailedWrite_AnswersEmptyAndDeletesNothing()
        {
            using (Engine engine = EngineWith("apple", "3"))
            {
                // A folder in the way of the export file makes the write fail.
                Directory.CreateDirectory(Path.Combine(engine.ProjectPath, "Exported", "Session1.txt"));
                // The write fails on the folder, so the answer is empty and deleteafterexport
                // deletes nothing.
                Assert.Equal("", engine.Post("/ExportData", ExportJson("Tab", ",\"deleteafterexport\":true")));
                Assert.Equal(new[] { "apple" }, Rows(engine, "SELECT Field1 FROM Session1"));
            }
        }
    }
}
