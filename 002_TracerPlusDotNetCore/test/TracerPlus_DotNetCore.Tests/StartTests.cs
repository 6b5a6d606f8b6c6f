using System.IO;
using Microsoft.Data.Sqlite;
using System.Net.Http;
using System.Text;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_CreatesBothSchemasAndServesStartPage()
        {
            using (Engine engine = new Engine())
            {
                Assert.Contains("setEnginePath", engine.Get("/"));
                using (var conn = new SqliteConnection("Data Source=" + Path.Combine(engine.DataPath, "TracerPlus.db")))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name IN ('Users','Session32','Session32_DD','Session32_Blob')";
                    Assert.Equal(4L, (long)cmd.ExecuteScalar());
                }
                using (var conn = new SqliteConnection("Data Source=" + Path.Combine(engine.DataPath, "TracerPlusCore.db")))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name IN ('AppState','Registration')";
                    Assert.Equal(2L, (long)cmd.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void Version_AnswersTheEnginesVersionOrBuild()
        {
            using (Engine engine = new Engine())
            {
                string sVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                Assert.Equal(sVersion, engine.Get("/Version"));
                Assert.Equal(sVersion.Split('.')[3], engine.Get("/Version?type=build"));
            }
        }

        [Fact]
        public void SmallEndpoints_Beep_Rfid_Values_AndOptions()
        {
            using (Engine engine = new Engine())
            {
                Assert.Equal("", engine.Get("/Notification/Beep?count=2"));
                Assert.Equal("", engine.Post("/Post/rfid", "{\"epc\":\"E2001\",\"antenna\":\"1\"}"));
                Assert.Equal("[\"value1\",\"value2\"]", engine.Get("/api/values"));
                string sOptions = engine.Client.SendAsync(new HttpRequestMessage(HttpMethod.Options, "/Select")).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("\"result\":true", sOptions);
            }
        }

        [Theory]
        [InlineData("Login")]
        [InlineData("Post")]
        [InlineData("Update")]
        [InlineData("Delete")]
        [InlineData("Print")]
        [InlineData("Message")]
        [InlineData("ProjectFile")]
        [InlineData("Registration")]
        [InlineData("ImportData")]
        [InlineData("ExportData")]
        public void IndexPage_IsServedForEachController(string sController)
        {
            using (Engine engine = new Engine())
            {
                Assert.Contains("<h1>" + sController + "</h1>", engine.Get("/" + sController));
            }
        }
    }
}
