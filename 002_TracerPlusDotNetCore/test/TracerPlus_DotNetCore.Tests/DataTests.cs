/*
 * Drives the engine's local-data endpoints with posted JSON and checks the answers in xUnit facts.
 * Helpers build the request bodies: DBINIT sets up session 0 with an Item text field and a Qty
 * number field, PostJson adds one record, SelectJson and Where form queries, and Count asks
 * RecordCount. Most facts start from EngineWithRecords, which runs DBInit and posts three rows, so
 * each fact gets the same data in its own engine. Session 0 is addressed as table Session1 and
 * field index n as column Field(n+1), so names in the checks are one-based while indexes are
 * zero-based.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// The local-data jobs: DBInit, Login, Post, Select, Update, Delete, RecordCount, ExecuteSql.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// Session 0 has live mode off (enabled false) and two fields: Item at index 0 with General
        /// data and Qty at index 1 with Number data, which makes comparisons on Field2 numeric.
        /// Other tests edit this text with string.Replace, so its exact wording matters to them.
        /// </summary>
        public const string DBINIT = "[{\"deviceinfo\":{\"device_id\":\"dev1\"}},{\"tpchosts\":[]},{\"system\":{\"mode\":\"x\",\"systempath\":\"/system\"}},"
            + "{\"sessions\":[{\"session\":[{\"sessionindex\":0},{\"tpclive\":{\"enabled\":\"false\",\"hostid\":\"0\",\"profileid\":\"0\"}},"
            + "{\"fields\":[{\"name\":\"Item\",\"index\":0,\"fieldtype\":\"Text\",\"datatype\":\"General\"},{\"name\":\"Qty\",\"index\":1,\"fieldtype\":\"Text\",\"datatype\":\"Number\"}]}]}]}]";

        /// <summary>An engine with session 0 set up and apple/3, pear/10, plum/7 in it.</summary>
        public static Engine EngineWithRecords()
        {
            // The engine is returned undisposed; the caller owns it and wraps it in using so its
            // temp folder is removed.
            Engine engine = new Engine();
            engine.Post("/DBInit", DBINIT);
            foreach (string[] rec in new[] { new[] { "apple", "3" }, new[] { "pear", "10" }, new[] { "plum", "7" } })
            {
                engine.Post("/Post", PostJson(rec[0], rec[1]));
            }
            return engine;
        }

        /// <summary>
        /// Values are spliced in raw, so they must not hold a double quote or backslash. blob "0"
        /// marks a plain value, unlike blob "1", which sends a base64 value together with a
        /// field_index.
        /// </summary>
        public static string PostJson(string sItem, string sQty)
        {
            return "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"fields\":[{\"name\":\"Field1\",\"value\":\"" + sItem
                + "\",\"blob\":\"0\"},{\"name\":\"Field2\",\"value\":\"" + sQty + "\",\"blob\":\"0\"}]}]";
        }

        /// <summary>
        /// nType joins the filters: 0 needs all of them (AND) and 1 any of them (OR). An empty
        /// sWhere matches every row, sSort takes {field, order} objects with ASC or DESC, and
        /// nOffset rows are skipped before up to nLimit are returned.
        /// </summary>
        public static string SelectJson(string sTable, string sWhere, int nType, string sSort = "", int nOffset = 0, int nLimit = 50, string sFields = "{\"name\":\"Field1\"},{\"name\":\"Field2\"}")
        {
            return "[{\"table\":{\"sessionindex\":0,\"name\":\"" + sTable + "\"}},{\"fields\":[" + sFields + "]},{\"where\":[" + sWhere + "],\"type\":" + nType
                + "},{\"limits\":{\"offset\":" + nOffset + ",\"limit\":" + nLimit + "}},{\"sort\":[" + sSort + "]}]";
        }

        /// <summary>
        /// One filter object; f_idx is the zero-based index that goes with sField, so Field2 pairs
        /// with 1. The operators used here are =, &gt;, &lt; and LIKE with % wildcards.
        /// </summary>
        public static string Where(string sField, int nIndex, string sValue, string sOperator = "=")
        {
            return "{\"name\":\"" + sField + "\",\"f_idx\":" + nIndex + ",\"value\":\"" + sValue + "\",\"operator\":\"" + sOperator + "\"}";
        }

        /// <summary>
        /// Unlike SelectJson, the type sits in its own object after the where list. The engine
        /// answers with the bare count, e.g. "3" for all rows of EngineWithRecords.
        /// </summary>
        string Count(Engine engine, string sWhere, int nType)
        {
            return engine.Post("/RecordCount", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"where\":[" + sWhere + "]},{\"type\":" + nType + "}]");
        }

        [Fact]
        public void DBInit_LoadsProjectUsers_AndLoginChecksThem()
        {
            using (Engine engine = new Engine())
            {
                // users.tac is written under the project's system folder before DBInit runs,
                // because DBInit is the call that loads it in this fact.
                Directory.CreateDirectory(Path.Combine(engine.ProjectPath, "system"));
                File.WriteAllText(Path.Combine(engine.ProjectPath, "system", "users.tac"),
                    "<users><user name=\"alice\" password=\"pw1\" sessionmask=\"1,2\"/><user name=\"bob\" password=\"pw2\" sessionmask=\"1\"/></users>");
                engine.Post("/DBInit", DBINIT);

                // With projectloginsenabled, a matching name and password answer the user's
                // sessionmask from the file, while a wrong password answers 403 Forbidden.
                string sOk = engine.Post("/Login", "[{\"user\":{\"username\":\"alice\",\"password\":\"pw1\",\"projectloginsenabled\":true}}]");
                Assert.Contains("\"sessionmask\":\"1,2\"", sOk);
                HttpResponseMessage pBad = engine.Send("/Login", "[{\"user\":{\"username\":\"alice\",\"password\":\"bad\",\"projectloginsenabled\":true}}]");
                Assert.Equal(HttpStatusCode.Forbidden, pBad.StatusCode);
            }
        }

        [Fact]
        public void DBInit_HostEntryWithoutLiveFlag_AnswersAnError()
        {
            using (Engine engine = new Engine())
            {
                // The only change from DBINIT is a host entry that lacks the hostlive flag, and
                // DBInit then answers 500. LiveModeTests adds hostlive to the same entry.
                HttpResponseMessage pResponse = engine.Send("/DBInit", DBINIT.Replace("{\"tpchosts\":[]}", "{\"tpchosts\":[{\"hostid\":1,\"hostaddr\":\"127.0.0.1\",\"hostport\":7070}]}"));
                Assert.Equal(HttpStatusCode.InternalServerError, pResponse.StatusCode);
            }
        }

        [Fact]
        public void Login_AccountHostUnreachable_AnswersByWhetherLoginIsRequired()
        {
            using (Engine engine = new Engine())
            {
                // The login URL is expected to be unreachable. With tpcomloginrequired false the
                // login still succeeds and echoes the user name; with true it answers result
                // false.
                string sUser = "\"username\":\"carol\",\"logintotpcomaccount\":true,\"tpcomurl_login\":\"http://127.0.0.1:9/login\"";
                Assert.Equal("{\"result\":\"success\", \"username\":\"carol\"}",
                    engine.Post("/Login", "[{\"user\":{" + sUser + ",\"tpcomloginrequired\":false}}]"));
                Assert.Contains("\"result\":\"false\"", engine.Post("/Login", "[{\"user\":{" + sUser + ",\"tpcomloginrequired\":true}}]"));
            }
        }

        [Fact]
        public void Post_SessionRecordWithBlob_AndSelectReadsBoth()
        {
            using (Engine engine = new Engine())
            {
                engine.Post("/DBInit", DBINIT);
                // The first record in a fresh engine gets id 1. Field3 is sent as blob "1" with
                // field_index 2, so its base64 text goes to the blob table rather than into the
                // session row.
                string sId = engine.Post("/Post", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"fields\":[{\"name\":\"Field1\",\"value\":\"kiwi\",\"blob\":\"0\"},"
                    + "{\"name\":\"Field3\",\"value\":\"aGVsbG8=\",\"blob\":\"1\",\"field_index\":2}]}]");
                Assert.Equal("1", sId);

                string sRows = engine.Post("/Select", SelectJson("Session1", "", 0, sFields: "{\"name\":\"Field1\"},{\"name\":\"Field3\"}"));
                Assert.Contains("{\"name\":\"Field1\", \"value\":\"kiwi\"", sRows);
                // In Session1 the blob column holds the marker [*BLOB*]. The base64 text itself is
                // read from Session1_Blob, whose key_id is the session row's id (1 here) and whose
                // blob field comes back with returnfield 0.
                Assert.Contains("{\"name\":\"Field3\", \"value\":\"[*BLOB*]\"", sRows);
                string sBlobs = engine.Post("/Select", SelectJson("Session1_Blob", "", 0, sFields: "{\"name\":\"blob\"},{\"name\":\"key_id\"}"));
                Assert.Contains("{\"name\":\"blob\", \"value\":\"aGVsbG8=\", \"returnfield\":0},{\"name\":\"key_id\", \"value\":\"1\"", sBlobs);
            }
        }

        [Fact]
        public void Select_FiltersWithAndOr_SortsAndLimits()
        {
            using (Engine engine = EngineWithRecords())
            {
                // Qty is a Number field, so ">" compares numerically: 10 and 7, not "3".
                string sRows = engine.Post("/Select", SelectJson("Session1", Where("Field2", 1, "5", ">"), 0, "{\"field\":\"Field1\",\"order\":\"DESC\"}"));
                // Field2 > 5 keeps pear (10) and plum (7); sorting Field1 DESC puts plum before
                // pear.
                Assert.Matches("plum.*pear", sRows);
                Assert.DoesNotContain("apple", sRows);

                // OR on apple and plum gives apple, then plum, sorted ASC; offset 1 with limit 1
                // skips apple and returns plum alone.
                sRows = engine.Post("/Select", SelectJson("Session1", Where("Field1", 0, "apple") + "," + Where("Field1", 0, "plum"), 1,
                    "{\"field\":\"Field1\",\"order\":\"ASC\"}", 1, 1));
                Assert.Contains("plum", sRows);
                Assert.DoesNotContain("apple", sRows);
                Assert.DoesNotContain("pear", sRows);
            }
        }

        [Fact]
        public void Select_NothingFound_GivesNotFoundRowOnlyWhenAsked()
        {
            using (Engine engine = EngineWithRecords())
            {
                // With no match and no notfound option the rowset is empty. A field with notfound
                // yields one row holding that text, and staticfound replaces the value of a found
                // row, so pear comes back as yes.
                string sNone = engine.Post("/Select", SelectJson("Session1", Where("Field1", 0, "none"), 0));
                Assert.Contains("\"rowset\":[]", sNone);
                string sNotFound = engine.Post("/Select", SelectJson("Session1", Where("Field1", 0, "none"), 0, sFields: "{\"name\":\"Field1\",\"notfound\":\"n/a\"}"));
                Assert.Contains("{\"name\":\"Field1\", \"value\":\"n/a\"", sNotFound);
                string sStatic = engine.Post("/Select", SelectJson("Session1", Where("Field1", 0, "pear"), 0, sFields: "{\"name\":\"Field1\",\"staticfound\":\"yes\"}"));
                Assert.Contains("{\"name\":\"Field1\", \"value\":\"yes\"", sStatic);
            }
        }

        [Fact]
        public void Update_ChangesMatches_AndAppendsWhenNotFound()
        {
            using (Engine engine = EngineWithRecords())
            {
                // {0} is not a format placeholder: string.Replace swaps it into both the Field1
                // value and the where value. Pear is found and gets Qty 99; fig is not found, so
                // appendifnotfound adds it, giving two rows with 99 and four rows in all.
                string sUpdate = "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\",\"appendifnotfound\":\"true\"}},{\"fields\":[{\"name\":\"Field1\",\"value\":\"{0}\",\"blob\":\"0\"},"
                    + "{\"name\":\"Field2\",\"value\":\"99\",\"blob\":\"0\"}]},{\"where\":[" + Where("Field1", 0, "{0}") + "],\"type\":0}]";
                engine.Post("/Update", sUpdate.Replace("{0}", "pear"));
                engine.Post("/Update", sUpdate.Replace("{0}", "fig"));

                Assert.Equal("2", Count(engine, Where("Field2", 1, "99"), 0));
                Assert.Equal("4", Count(engine, "", 0));
            }
        }

        [Fact]
        public void Delete_RemovesOnlyFilteredRecords()
        {
            using (Engine engine = EngineWithRecords())
            {
                // The empty object fills the fields slot, which a Delete leaves unused. OR on
                // apple and plum deletes both, leaving pear as the only row.
                engine.Post("/Delete", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{},{\"where\":[" + Where("Field1", 0, "apple") + "," + Where("Field1", 0, "plum") + "],\"type\":1}]");
                Assert.Equal("1", Count(engine, "", 0));
                Assert.Equal("1", Count(engine, Where("Field1", 0, "pear"), 0));
            }
        }

        [Fact]
        public void RecordCount_JoinsFiltersByTheRequestedType()
        {
            using (Engine engine = EngineWithRecords())
            {
                // Field1 can't equal apple and pear at once, so AND (0) counts 0 and OR (1) counts
                // 2. In the last count p% matches pear and plum, and Qty < 8 keeps only plum (7).
                string sTwo = Where("Field1", 0, "apple") + "," + Where("Field1", 0, "pear");
                Assert.Equal("2", Count(engine, sTwo, 1));
                Assert.Equal("0", Count(engine, sTwo, 0));
                Assert.Equal("1", Count(engine, Where("Field1", 0, "p%", "LIKE") + "," + Where("Field2", 1, "8", "<"), 0));
            }
        }

        [Fact]
        public void AppState_PostSelectUpdateCountDelete()
        {
            using (Engine engine = new Engine())
            {
                // AppState is addressed with sessionindex -1 and its columns variable and value;
                // its filter carries no f_idx and no operator.
                string sWhere = ",{\"where\":[{\"name\":\"variable\",\"value\":\"v1\"}],\"type\":0}";
                engine.Post("/Post", "[{\"table\":{\"sessionindex\":-1,\"name\":\"AppState\"}},{\"fields\":[{\"name\":\"variable\",\"value\":\"v1\"},{\"name\":\"value\",\"value\":\"10\"}]}]");
                // The stored value contains double quotes and a backslash. JsonDocument.Parse
                // below throws unless the Select answer escapes them, and the check confirms the
                // text reads back unchanged.
                engine.Post("/Update", "[{\"table\":{\"sessionindex\":-1,\"name\":\"AppState\",\"appendifnotfound\":\"false\"}},{\"fields\":[{\"name\":\"value\",\"value\":\"11 \\\"in\\\" C:\\\\x\"}]}" + sWhere + "]");

                string sRows = engine.Post("/Select", "[{\"table\":{\"sessionindex\":-1,\"name\":\"AppState\"}},{\"fields\":[]}" + sWhere + ",{\"limits\":{\"offset\":0,\"limit\":10}},{\"sort\":[]}]");
                Assert.Equal("11 \"in\" C:\\x", System.Text.Json.JsonDocument.Parse(sRows).RootElement.GetProperty("rowset")[0][4].GetProperty("value").GetString());
                string sCount = "[{\"table\":{\"sessionindex\":-1,\"name\":\"AppState\"}}" + sWhere + ",{\"type\":0}]";
                // The same where object drives the count, the Delete and the second count, so
                // exactly the updated row is counted and then removed.
                Assert.Equal("1", engine.Post("/RecordCount", sCount));
                engine.Post("/Delete", "[{\"table\":{\"sessionindex\":-1,\"name\":\"AppState\"}},{}" + sWhere + "]");
                Assert.Equal("0", engine.Post("/RecordCount", sCount));
            }
        }

        [Fact]
        public void Select_DropDownValues_ComeBackAsJsonText()
        {
            using (Engine engine = new Engine())
            {
                engine.Post("/DBInit", DBINIT);
                // Session1_DD holds drop-down items for every field of the session, told apart by
                // FieldIndex, and Select reads field 0's items under the one-based name
                // Session1_DD1. The inserted texts carry a double quote and a backslash, which
                // must come back intact as JSON strings.
                engine.Post("/ExecuteSql", "[{\"sql\":\"INSERT INTO Session1_DD (FieldIndex, DisplayValue, FilterValue, DBValue) VALUES (0, '12\\\" pipe', 'C:\\\\p', 'p')\"}]");
                string sRows = engine.Post("/Select", SelectJson("Session1_DD1", "", 0, sFields: ""));
                System.Text.Json.JsonElement pRow = System.Text.Json.JsonDocument.Parse(sRows).RootElement.GetProperty("rowset")[0];
                Assert.Equal("12\" pipe", pRow[1].GetProperty("value").GetString());
                Assert.Equal("C:\\p", pRow[3].GetProperty("value").GetString());
            }
        }

        [Fact]
        public void ExecuteSql_RunsOnTheUserDatabase()
        {
            using (Engine engine = EngineWithRecords())
            {
                // ExecuteSql answers how many rows a change touched, here 1, and the lower-case
                // delete below also answers 1.
                Assert.Equal("1", engine.Post("/ExecuteSql", "[{\"sql\":\"UPDATE Session1 SET Field3 = 'ripe' WHERE Field1 = 'plum'\"}]"));
                // apple and pear have no Field3: their NULLs do not stop the read of the last row.
                Assert.Equal("ripe", engine.Post("/ExecuteSql", "[{\"sql\":\"SELECT Field3 FROM Session1 ORDER BY Field1\"}]"));
                engine.Post("/ExecuteSql", "[{\"sql\":\"DELETE FROM Session1 WHERE Field1 = 'pear'\"}]");
                Assert.Equal("2", Count(engine, "", 0));
                Assert.Equal("1", engine.Post("/ExecuteSql", "[{\"sql\":\"delete from Session1 where Field1 = 'apple'\"}]"));
            }
        }

        [Fact]
        public void HarmlessMistakes_AnswerWithoutChangingData()
        {
            using (Engine engine = EngineWithRecords())
            {
                // Session index 40 has no session, so Post answers -1 and adds nothing. An empty
                // Select body gets an answer without a rowset.
                Assert.Equal("-1", engine.Post("/Post", PostJson("x", "1").Replace("\"sessionindex\":0", "\"sessionindex\":40")));
                Assert.DoesNotContain("rowset", engine.Post("/Select", ""));
                // Qty is a Number field: a filter on it with no number fails the Delete instead of widening it.
                Assert.Equal("-1", engine.Post("/Delete", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{},{\"where\":[" + Where("Field2", 1, "lots", ">") + "],\"type\":0}]"));
                // All three rows survive the three bad requests.
                Assert.Equal("3", Count(engine, "", 0));
            }
        }
    }
}
