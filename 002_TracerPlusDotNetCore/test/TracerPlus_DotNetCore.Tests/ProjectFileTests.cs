/*
 * xUnit tests that drive a running engine over HTTP to read and upload project files. Put seeds a
 * file under the engine's project folder, and Upload sends one as a multipart form. Each test
 * creates its own Engine in a using block, so the engine is disposed when the test ends. The read
 * tests compare the exact answer text, while the refusal tests check only the status code.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// ProjectFile (a project file as text or as an image data URL, with the /system/ to /skins/
    /// fallback) and the upload of a project file through POST /Project, both kept inside the project folder.
    /// </summary>
    public class ProjectFileTests
    {
        /// <summary>
        /// Writes raw bytes at a path relative to engine.ProjectPath, for example "skins/site.css",
        /// so a test can place a file where the engine should find it.
        /// </summary>
        static void Put(Engine engine, string sRelative, byte[] aBytes)
        {
            string sPath = Path.Combine(engine.ProjectPath, sRelative);
            // File.WriteAllBytes throws when the folder is missing, so nested folders such as
            // skins or img are created first; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllBytes(sPath, aBytes);
        }

        /// <summary>
        /// Sends the text as the single form part named "file", and that part's file name carries
        /// the target path, such as "/www/new.html". The call blocks on Result, so the response is
        /// complete when it is returned.
        /// </summary>
        static HttpResponseMessage Upload(Engine engine, string sFileName, string sText)
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(sText)), "file", sFileName);
            return engine.Client.PostAsync("/Project", form).Result;
        }

        /// <summary>
        /// In the second case the file exists only under skins, so the request for /system/site.css
        /// can succeed only through the fallback.
        /// </summary>
        [Theory]
        [InlineData("/www/page.html", "www/page.html")]
        [InlineData("/system/site.css", "skins/site.css")]
        public void ProjectFile_ReadsTheFileAsText_FallingBackFromSystemToSkins(string sRequested, string sStored)
        {
            using (Engine engine = new Engine())
            {
                Put(engine, sStored, System.Text.Encoding.UTF8.GetBytes("body{}"));
                Assert.Equal("body{}", engine.Post("/ProjectFile", "{\"filename\":\"" + sRequested + "\"}"));
            }
        }

        [Theory]
        [InlineData("/img/logo.png", "img/logo.png")]
        [InlineData("/system/logo.png", "skins/logo.png")]
        public void ProjectFileImage_AnswersADataUrlForTheControl_FallingBackFromSystemToSkins(string sRequested, string sStored)
        {
            using (Engine engine = new Engine())
            {
                Put(engine, sStored, new byte[] { 1, 2, 3 });
                // The bytes 1, 2, 3 encode in base64 as "AQID", and the answer echoes the
                // controlid sent in the request. Both cases use a .png file and expect image/png.
                Assert.Equal("{\"controlid\":\"logo1\",\"data\":\"data:image/png;base64,AQID\"}",
                    engine.Post("/ProjectFile/image", "{\"filename\":\"" + sRequested + "\",\"controlid\":\"logo1\"}"));
            }
        }

        [Theory]
        [InlineData("/ProjectFile", "/../secret.txt")]
        [InlineData("/ProjectFile", "/../project2/secret.txt")]
        [InlineData("/ProjectFile/image", "/system/../../secret.txt")]
        [InlineData("/ProjectFile", "/missing.txt")]
        public void ProjectFile_OutsideTheProjectFolderOrMissing_IsNotFound(string sEndpoint, string sRequested)
        {
            using (Engine engine = new Engine())
            {
                // Real files sit outside the project folder, so a NotFound shows that the path was
                // refused and not merely that nothing exists there.
                File.WriteAllText(Path.Combine(engine.Root, "secret.txt"), "secret");
                Directory.CreateDirectory(Path.Combine(engine.Root, "project2"));
                File.WriteAllText(Path.Combine(engine.Root, "project2", "secret.txt"), "secret");

                // Send returns the whole response so its status can be checked. The same body,
                // with a controlid, serves both endpoints.
                Assert.Equal(HttpStatusCode.NotFound, engine.Send(sEndpoint, "{\"filename\":\"" + sRequested + "\",\"controlid\":\"c\"}").StatusCode);
            }
        }

        [Fact]
        public void Project_Upload_WritesTheFileIntoTheProjectFolder()
        {
            using (Engine engine = new Engine())
            {
                HttpResponseMessage pResponse = Upload(engine, "/www/new.html", "<p>hi</p>");

                Assert.Equal(HttpStatusCode.OK, pResponse.StatusCode);
                Assert.Equal("<p>hi</p>", File.ReadAllText(Path.Combine(engine.ProjectPath, "www", "new.html")));
            }
        }

        [Fact]
        public void Project_UploadOutsideTheProjectFolder_IsRefused()
        {
            using (Engine engine = new Engine())
            {
                // The refusal is checked twice: by the BadRequest status, and by no evil.txt
                // appearing in engine.Root.
                Assert.Equal(HttpStatusCode.BadRequest, Upload(engine, "/../evil.txt", "x").StatusCode);
                Assert.False(File.Exists(Path.Combine(engine.Root, "evil.txt")));
            }
        }
    }
}
