/*
 * xUnit tests of the Registration endpoints that check the store directly. Stored reads the
 * Registration table of TracerPlusCore.db in the engine's data folder, independent of what the
 * endpoints answer, and each test first seeds a code with an apply call.
 */
using System.IO;
using System.Net;
using Microsoft.Data.Sqlite;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// Registration: apply stores the code but the licence check refuses it, getRegStatus reports
    /// not registered, clear empties the store, status is not served.
    /// </summary>
    public class RegistrationTests
    {
        /// <summary>
        /// Builds a JSON array of one-key objects in the order DeviceId, OpMode, RegCode,
        /// CreatorID, SubscriptionID. The arguments are pasted in unescaped, so they must not
        /// contain quotes.
        /// </summary>
        static string RegJson(string sDevice, string sSubscription)
        {
            return "[{\"DeviceId\":\"" + sDevice + "\"},{\"OpMode\":\"x\"},{\"RegCode\":\"CODE1\"},{\"CreatorID\":\"c1\"},{\"SubscriptionID\":\"" + sSubscription + "\"}]";
        }

        static string Stored(Engine engine)
        {
            // Pooling=False makes disposing the connection close the database file, instead of
            // leaving it open in the pool.
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(engine.DataPath, "TracerPlusCore.db") + ";Pooling=False"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // One row dev1, x, CODE1 gives "dev1|x|CODE1", and several rows are joined by
                // commas. An empty table gives NULL, which arrives as DBNull and becomes "" below.
                cmd.CommandText = "SELECT group_concat(DeviceId || '|' || OpMode || '|' || RegCode) FROM Registration";
                object o = cmd.ExecuteScalar();
                return o is string s ? s : "";
            }
        }

        [Theory]
        [InlineData("", "dev1|x|CODE1")]
        [InlineData("sub9", "sub9|x|CODE1")]
        public void Apply_StoresTheCodeUnderDeviceOrSubscription_ButTheCheckRefusesIt(string sSubscription, string sExpected)
        {
            using (Engine engine = new Engine())
            {
                // A code is stored for device "old" first, so the expected single row shows that
                // the second apply replaced it; otherwise Stored would list two rows.
                engine.Post("/Registration/apply", RegJson("old", ""));

                // apply answers NotFound even though the code is stored. With a subscription id,
                // the expected row holds "sub9" in the DeviceId column.
                Assert.Equal(HttpStatusCode.NotFound, engine.Send("/Registration/apply", RegJson("dev1", sSubscription)).StatusCode);
                Assert.Equal(sExpected, Stored(engine));
            }
        }

        [Fact]
        public void GetRegStatus_WithAStoredCode_SaysNotRegistered()
        {
            using (Engine engine = new Engine())
            {
                engine.Post("/Registration/apply", RegJson("dev1", ""));
                Assert.Equal("{\"registered\":false,\"mode\":\"x\"}", engine.Post("/Registration/getRegStatus", RegJson("dev1", "")));
            }
        }

        [Fact]
        public void Clear_EmptiesTheStore_AndStatusIsNotServed()
        {
            using (Engine engine = new Engine())
            {
                engine.Post("/Registration/apply", RegJson("dev1", ""));

                Assert.Equal(HttpStatusCode.OK, engine.Send("/Registration/clear", RegJson("dev1", "")).StatusCode);
                Assert.Equal("", Stored(engine));
                Assert.Equal(HttpStatusCode.NotFound, engine.Send("/Registration/status", "{\"host\":\"h\"}").StatusCode);
            }
        }
    }
}
