/*
 * Exercises the FwQuery families end to end. Run builds a ConnectionInfo from the StandIn login,
 * wraps the query in an SpQuery and an SpTask with a fresh folder, and blocks on the task that
 * SpExecute.CreateTask returns. Tests then check Success and HealthState on the FwQueryResult. For
 * queries that write files, they also inspect what landed under the given path, usually in a
 * subfolder named after the host. A few tests call SpCmd, SpTask.CreateConnectionInfo or SpQuery
 * directly, without going through Run.
 */
using SP_CMD;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each query family through SpExecute against the stand-in firewall.
    /// </summary>
    public class SpCmdTests
    {
        /// <summary>
        /// path and command default to null and are passed straight into SpTask, and the last
        /// SpTask argument is always false here; reading .Result blocks the test until the task
        /// finishes, so the queries in one test run strictly one after another.
        /// </summary>
        private static FwQueryResult Run(FwQuery query, string path = null, string command = null, string password = StandIn.Password)
        {
            // CreateConnectionInfo gives null for an empty field, and Run passes that result on
            // unchecked.
            var ci = SpTask.CreateConnectionInfo(StandIn.Host, StandIn.Port, StandIn.User, password);
            return SpExecute.CreateTask(new SpTask(new SpQuery(query), ci, StandIn.NewFolder(), path, command, false)).Result;
        }

        /// <summary>
        /// The assertion message carries the executed command and its output, so a failing query
        /// can be diagnosed from the test log alone.
        /// </summary>
        private static void AssertHealthy(FwQueryResult result)
        {
            Assert.True(result.Success, result.Command + "\n" + result.Result);
            Assert.Equal(FwHealthState.Healthy, result.HealthState);
        }

        [Fact]
        public void SysInfo_ListsTheFirmwareVersion()
        {
            var result = Run(FwQuery.SysInfo);
            AssertHealthy(result);
            Assert.Contains("version", result.Result);
        }

        [Fact]
        public void ConfigBackup_DownloadsTheCurrentConfigPerHost()
        {
            string path = StandIn.NewFolder();
            AssertHealthy(Run(FwQuery.ConfigBackup, path));
            // Assert.Single both demands exactly one .utm export in the per-host subfolder and
            // returns its path; a colon is not allowed in Windows file names.
            string file = Assert.Single(Directory.GetFiles(Path.Combine(path, StandIn.Host), "*.utm"));
            Assert.DoesNotContain(":", Path.GetFileName(file));
            long exportLength = new FileInfo(file).Length;
            // A real export must be larger than 1024 bytes.
            Assert.True(exportLength > 1024);
            // A longer earlier backup at the same path is replaced whole, not overwritten in front.
            File.AppendAllText(file, "tail of an earlier backup");
            AssertHealthy(Run(FwQuery.ConfigBackup, path));
            // An equal length proves the appended tail is gone; writing from offset zero without
            // truncating would keep the extra bytes.
            Assert.Equal(exportLength, new FileInfo(file).Length);
        }

        [Fact]
        public void CheckExportedConfigFile_RejectsMissingAndTooSmallFiles()
        {
            var spCmd = new SpCmd(false, StandIn.NewFolder());
            string file = Path.Combine(StandIn.NewFolder(), "small.utm");
            // Nothing has been written to the file yet, so this covers the missing-file case.
            Assert.Equal(FwHealthState.Error, spCmd.CheckExportedConfigFile(file, StandIn.Host).HealthState);
            // 1100 bytes, but the "data" and "----" lines are removed before the size check.
            File.WriteAllText(file, string.Concat(Enumerable.Repeat("data\n----\n", 110)));
            // Example: 110 repetitions of 10 bytes make 1100 bytes, more than the 1024 demanded of
            // a real export, yet nothing is left once both line kinds are stripped, so the check
            // must fail.
            var result = spCmd.CheckExportedConfigFile(file, StandIn.Host);
            Assert.False(result.Success);
            Assert.Equal(FwHealthState.Error, result.HealthState);
        }

        [Fact]
        public void FirmwareQueries_SearchCheckAndFinalize()
        {
            // These three only have to report Healthy; their output is not inspected.
            AssertHealthy(Run(FwQuery.SearchForUpdate));
            AssertHealthy(Run(FwQuery.CheckFirmwareCompatiblity));
            AssertHealthy(Run(FwQuery.FirmwareFinalize));
        }

        [Fact]
        public void FirmwareUpdateAndRollback_ChangeTheVersionAcrossAReboot()
        {
            string path = StandIn.NewFolder();
            var update = Run(FwQuery.FirmwareUpdateComplete, path);
            AssertHealthy(update);
            // The update leaves exactly one .utm config export in the host subfolder, just as
            // ConfigBackup does.
            Assert.Single(Directory.GetFiles(Path.Combine(path, StandIn.Host), "*.utm"));
            var rollback = Run(FwQuery.RollbackComplete, path);
            AssertHealthy(rollback);
            // "Firmware before: A, after: B" and back again.
            string[] Versions(FwQueryResult r) => r.Result.Split(new[] { "before: ", ", after: " }, StringSplitOptions.None).Skip(1).ToArray();
            // Versions splits on both markers and drops the leading text, so "Firmware before: A,
            // after: B" yields [A, B].
            Assert.NotEqual(Versions(update)[0], Versions(update)[1]);
            // Rollback must report [B, A], returning to exactly the version the update started
            // from; this relies on the rollback running right after the update.
            Assert.Equal(new[] { Versions(update)[1], Versions(update)[0] }, Versions(rollback));
        }

        [Fact]
        public void Reboot_WaitsUntilTheFirewallAnswersAgain()
        {
            AssertHealthy(Run(FwQuery.Reboot));
        }

        [Fact]
        public void HealthCheckAndLicenses_Succeed()
        {
            AssertHealthy(Run(FwQuery.CheckSystemHealth));
            AssertHealthy(Run(FwQuery.AcceptLicenses));
        }

        [Fact]
        public void OpenVpn_RestartAndProfilesPerConnection()
        {
            AssertHealthy(Run(FwQuery.RestartOpenVPN));
            string path = StandIn.NewFolder();
            var result = Run(FwQuery.GetAllVpnConfigs, path);
            AssertHealthy(result);
            // VPN profiles go to a VPN_Configs subfolder rather than the host subfolder; each
            // VPN_*.ovpn must hold a remote line.
            string[] files = Directory.GetFiles(Path.Combine(path, "VPN_Configs"), "VPN_*.ovpn");
            Assert.NotEmpty(files);
            Assert.All(files, f => Assert.Contains("remote ", File.ReadAllText(f)));
        }

        [Theory]
        [InlineData(FwQuery.GetAppLog)]
        [InlineData(FwQuery.GetFwLog)]
        public void Logs_AreWrittenUnderThePath(FwQuery query)
        {
            string path = StandIn.NewFolder();
            var result = Run(query, path);
            AssertHealthy(result);
            // The Theory runs once per log query; the host subfolder must hold a single file whose
            // text equals the returned Result exactly.
            string file = Assert.Single(Directory.GetFiles(Path.Combine(path, StandIn.Host)));
            Assert.Equal(result.Result, File.ReadAllText(file));
        }

        [Fact]
        public void CheckAnyRules_FoundRulesGiveAWarning()
        {
            var result = Run(FwQuery.CheckAnyRules);
            // Success stays true while HealthState is Warning, so found any-rules are flagged
            // without counting as a failed query.
            Assert.True(result.Success);
            Assert.Equal(FwHealthState.Warning, result.HealthState);
            Assert.Contains("any", result.Result);
        }

        [Fact]
        public void CustomCommand_ReportsOutputAndExitCode()
        {
            var result = Run(FwQuery.CustomCommand, command: "spcli rule get");
            AssertHealthy(result);
            Assert.Contains("|", result.Result);
            // An unknown spcli subcommand must come back as Success false with Error, so a failing
            // command is not reported as Healthy.
            var failed = Run(FwQuery.CustomCommand, command: "spcli no-such-command");
            Assert.False(failed.Success);
            Assert.Equal(FwHealthState.Error, failed.HealthState);
        }

        [Fact]
        public void WrongPassword_IsOffline()
        {
            var result = Run(FwQuery.SysInfo, password: "wrong");
            Assert.False(result.Success);
            // A rejected login maps to Offline rather than Error.
            Assert.Equal(FwHealthState.Offline, result.HealthState);
        }

        [Fact]
        public void CreateConnectionInfo_NullForAnEmptyField()
        {
            // An empty password alone is enough to yield null.
            Assert.Null(SpTask.CreateConnectionInfo(StandIn.Host, StandIn.Port, StandIn.User, ""));
        }

        [Fact]
        public void SpQuery_RequirementsAndDebugOnlyQueries()
        {
            // ToLookup groups every FwQuery value by its SpQuery Requirement; OrderBy sorts by
            // enum value, so the expected arrays are listed in declaration order.
            var requirements = Enum.GetValues(typeof(FwQuery)).Cast<FwQuery>().ToLookup(q => new SpQuery(q).Requirement);
            Assert.Equal(new[] { FwQuery.Test, FwQuery.CustomCommand }, requirements[FwQueryRequirement.Command].OrderBy(q => q).ToArray());
            Assert.Equal(new[] { FwQuery.ConfigBackup, FwQuery.FirmwareUpdateComplete, FwQuery.RollbackComplete, FwQuery.GetAllVpnConfigs, FwQuery.GetAppLog, FwQuery.GetFwLog },
                requirements[FwQueryRequirement.Path].OrderBy(q => q).ToArray());
            // There is no sort here; Where keeps the Enum.GetValues order, which is sorted by
            // value.
            Assert.Equal(new[] { FwQuery.Reboot, FwQuery.GetAppLog, FwQuery.GetFwLog, FwQuery.Test },
                Enum.GetValues(typeof(FwQuery)).Cast<FwQuery>().Where(q => new SpQuery(q).VisibleOnlyOnDebug).ToArray());
            // CustomCommand's display name is its enum name, while None gets a fixed label.
            Assert.Equal("Keine Auswahl", new SpQuery(FwQuery.None).DisplayName);
            Assert.Equal("CustomCommand", new SpQuery(FwQuery.CustomCommand).DisplayName);
        }
    }
}
