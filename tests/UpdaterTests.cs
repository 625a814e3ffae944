/*
 * Runs the updater as a separate mono process against a local HTTP listener and checks what it
 * leaves on disk. RunUpdater prepares a folder with a copy of the updater, an FW-SCRPT.exe
 * containing "old", and a config whose UpdateUrl points at a free loopback port. Each test
 * inspects that folder after the process exits. One test serves a zip holding a new FW-SCRPT.exe;
 * the other serves nothing, so the download fails.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// Runs UpdaterFwTool.exe under mono in a folder holding an old FW-SCRPT.exe, with its
        /// UpdateUrl pointing at 127.0.0.1; a listener serves the zip when one is given.
        /// </summary>
        private static string RunUpdater(byte[] zip)
        {
            string folder = StandIn.NewFolder();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdaterFwTool.exe"), Path.Combine(folder, "UpdaterFwTool.exe"));
            File.WriteAllText(Path.Combine(folder, "FW-SCRPT.exe"), "old");
            // Binding port 0 lets the OS pick a free port, which is read and then released so the
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            File.WriteAllText(Path.Combine(folder, "UpdaterFwTool.exe.config"),
                $"<configuration><appSettings><add key=\"UpdateUrl\" value=\"http://127.0.0.1:{port}/fw-tool.zip\" /></appSettings></configuration>");

            using var listener = new HttpListener();
            // With a null zip nothing listens on the port, so the updater's request cannot
            // connect.
            if (zip != null)
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                // BeginGetContext is called once, so exactly one request is served, and its body
                // is the raw zip bytes.
                listener.BeginGetContext(ar =>
                {
                    var context = listener.EndGetContext(ar);
                    context.Response.OutputStream.Write(zip, 0, zip.Length);
                    context.Response.Close();
                }, null);
            }
            var start = new ProcessStartInfo("mono", "UpdaterFwTool.exe") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true };
            using (var process = Process.Start(start))
            {
                // Input is redirected and closed at once, so any console read by the updater meets
                // end of input instead of waiting.
                process.StandardInput.Close();
                // WaitForExit returns false if the process is still running after 60 seconds,
                // which fails the test.
                Assert.True(process.WaitForExit(60000));
            }
            return folder;
        }

        [Fact]
        public void Update_ReplacesFwScrptAndKeepsTheOldOne()
        {
            using var zipStream = new MemoryStream();
            // leaveOpen true keeps zipStream usable after the archive is disposed; disposing
            // writes the zip's central directory, so ToArray must come after this block.
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("FW-SCRPT.exe").Open()))
                writer.Write("new");

            string folder = RunUpdater(zipStream.ToArray());

            Assert.Equal("new", File.ReadAllText(Path.Combine(folder, "FW-SCRPT.exe")));
            // The replaced file must sit in old_version with its content intact, and no tmp folder
            // may remain.
            string old = Assert.Single(Directory.GetFiles(Path.Combine(folder, "old_version")));
            Assert.Equal("old", File.ReadAllText(old));
            Assert.False(Directory.Exists(Path.Combine(folder, "tmp")));
        }

        [Fact]
        public void Update_FailedDownloadLeavesFwScrptInPlace()
        {
            string folder = RunUpdater(null);

            Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "FW-SCRPT.exe")));
            // With no old_version folder, the updater moved nothing aside when the download
            // failed.
            Assert.False(Directory.Exists(Path.Combine(folder, "old_version")));
        }
    }
}
