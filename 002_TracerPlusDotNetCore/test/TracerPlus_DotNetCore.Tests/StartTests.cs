using System.IO;
using Microsoft.Data.Sqlite;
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
    }
}
