/*
 * Combines single SpCmd commands into multi-step firewall operations, each returning one
 * FwQueryResult whose Success and HealthState callers check. Every step goes through the one SpCmd
 * built from the log path and debug flag. The multi-step operations stop at the first failed step,
 * except AcceptEulaAndPrivacy, which runs both steps and merges them. The firmware operation
 * chains the config export, the upgrade or rollback, the reboot wait and a version comparison; log
 * and VPN operations also write their results under a per-host folder or a VPN_Configs folder.
 */
using Renci.SshNet;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace SP_CMD
{
    /// <summary>
    /// Joins SpCmd's single commands into the operations that SpExecute offers, each ending in one
    /// FwQueryResult.
    /// </summary>
    public class SpWrap
    {
        private readonly SpCmd spCmd;

        /// <summary>
        /// Wait between reconnect attempts after a reboot; with the 10-minute timeout there are at
        /// most 120 sleeps, fewer when the connect attempts themselves take time.
        /// </summary>
        private static readonly TimeSpan RebootInterval = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan RebootTimeout = TimeSpan.FromMinutes(10);

        public SpWrap(string logPath, bool debug)
        {
            spCmd = new SpCmd(debug, logPath);
        }

        public FwQueryResult GetSysInfoQueryResult(SshClient client)
        {
            return spCmd.GetSysInfoFiltered(client);
        }

        /// <summary>
        /// Saves the current config as path\host\name.utm, the name being the config's name with
        /// colons made underscores.
        /// </summary>
        public FwQueryResult ExportCurrentConfigToLocalStorage(SshClient client, ConnectionInfo ci, string path)
        {
            // Read before the export, as it names the local subfolder and appears in error
            // results.
            string host = client.ConnectionInfo.Host;
            string configName = spCmd.GetCurrentConfigName(client);
            string exportName = spCmd.CorrectExportConfigName(configName);
            // The config is first exported on the firewall under exportName, then fetched; a
            // failed export is returned before any SFTP connection is made.
            FwQueryResult export = spCmd.ExportCurrentConfigToTmp(client, configName, exportName);
            if (!export.Success)
                return export;

            string localPath = Path.Combine(path, host, exportName + ".utm");
            using (SftpClient sftp = spCmd.CreateSftpClient(ci))
            {
                // A null client means the SFTP connection could not be made.
                if (sftp == null)
                    return spCmd.CreateErrorFwQueryResult($"Could not connect via SFTP to {host}", host, FwHealthState.Error);
                spCmd.DownloadConfigFromFw(sftp, exportName, localPath);
            }
            // Cleanup runs over the SSH client after the SFTP client is disposed; the returned
            // result comes from checking the local file, not from the download or cleanup calls.
            spCmd.CleanUpExportedFile(client, exportName);
            return spCmd.CheckExportedConfigFile(localPath, host);
        }

        public FwQueryResult RunSearchForNewFirmware(SshClient client)
        {
            return spCmd.UserRunSearchForNewFirmware(client);
        }

        public FwQueryResult CheckFirmwareCompatibility(SshClient client)
        {
            return spCmd.RunFirmwareUpgradeDryRun(client);
        }

        public FwQueryResult RunFirmwareFinalize(SshClient client)
        {
            return spCmd.RunFirmwareUpgradeFinalize(client);
        }

        public FwQueryResult ConfigSave(SshClient client)
        {
            return spCmd.ConfigSaveSsh(client);
        }

        public FwQueryResult RestartOpenVpnService(SshClient client)
        {
            return spCmd.RestartService(client, "openvpn");
        }

        public FwQueryResult RunCustomCommand(SshClient client, string command)
        {
            return spCmd.UserRunCustomCommand(client, command, false);
        }

        public FwQueryResult AcceptEulaAndPrivacy(SshClient client)
        {
            FwQueryResult eula = spCmd.RunAcceptEula(client);
            FwQueryResult privacy = spCmd.RunAcceptPrivacy(client);
            bool success = eula.Success && privacy.Success;
            // Both steps always run, even when the EULA step fails; commands are joined with "; ",
            // results are concatenated without a separator, and success needs both.
            return new FwQueryResult(success, eula.Command + "; " + privacy.Command, eula.Result + privacy.Result, success ? FwHealthState.Healthy : FwHealthState.Error);
        }

        /// <summary>
        /// Backs the config up first, then upgrades or rolls back, reboots and compares the firmware
        /// versions; it only succeeds when the version changed.
        /// </summary>
        public FwQueryResult RunFirmwareUpgradeOrRollbackComplete(SshClient client, ConnectionInfo ci, string path, FwQuery query)
        {
            string host = client.ConnectionInfo.Host;
            // The backup comes first, so a failed export stops the operation before the firmware
            // is touched.
            FwQueryResult backup = ExportCurrentConfigToLocalStorage(client, ci, path);
            if (!backup.Success)
                return backup;

            // Read before the change and compared with the version read after the reboot.
            string firmwareBefore = spCmd.GetCurrentFirmware(client);
            FwQueryResult prepare;
            // FirmwareUpdateComplete searches for new firmware and dry-runs the upgrade only if
            // the search succeeded; any other query value takes the rollback path.
            if (query == FwQuery.FirmwareUpdateComplete)
            {
                prepare = spCmd.UserRunSearchForNewFirmware(client);
                if (prepare.Success)
                    prepare = spCmd.RunFirmwareUpgradeDryRun(client);
            }
            else
                prepare = spCmd.RunFirmwareRollback(client);
            if (!prepare.Success)
                return prepare;

            // The reboot command's result is not checked; only WaitForReboot decides whether the
            // firewall came back.
            spCmd.UserRunCustomCommand(client, "reboot", false);
            FwQueryResult reboot = WaitForReboot(client);
            // An Offline result from the wait is returned as it is.
            if (reboot.HealthState != FwHealthState.Healthy)
                return reboot;

            string firmwareAfter = spCmd.GetCurrentFirmware(client);
            string msg = $"Firmware before: {firmwareBefore}, after: {firmwareAfter}";
            // An unchanged version counts as failure even when every step succeeded; the message
            // carries both versions.
            if (firmwareBefore == firmwareAfter)
                return spCmd.CreateErrorFwQueryResult(msg, host, FwHealthState.Error);
            spCmd.spLog.Log(host, msg, LogLevel.Info);
            // The Command field holds the query's name, such as FirmwareUpdateComplete.
            return new FwQueryResult(true, query.ToString(), msg, FwHealthState.Healthy);
        }

        /// <summary>
        /// Drops the connection and connects again every RebootInterval until the firewall answers
        /// or RebootTimeout has passed.
        /// </summary>
        public FwQueryResult WaitForReboot(SshClient client)
        {
            string host = client.ConnectionInfo.Host;
            // Disconnecting first makes each Connect below start a fresh session on the same
            // client.
            client.Disconnect();
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (stopwatch.Elapsed < RebootTimeout)
            {
                // The first attempt comes only after one full interval.
                Thread.Sleep(RebootInterval);
                try
                {
                    // A failed Connect throws; the exception is swallowed and the loop tries again
                    // until the timeout.
                    client.Connect();
                    // Elapsed seconds are truncated, so 37.8 s is reported as 37s.
                    return new FwQueryResult(true, "reboot", $"Firewall online after {(int)stopwatch.Elapsed.TotalSeconds}s", FwHealthState.Healthy);
                }
                catch (Exception)
                {
                }
            }
            // The Offline state marks a firewall that never answered within RebootTimeout.
            return spCmd.CreateErrorFwQueryResult($"Firewall not reachable after reboot ({host})", host, FwHealthState.Offline);
        }

        public FwQueryResult GetAppLogData(SshClient client, string path)
        {
            return WriteResultToFile(spCmd.GetSyslog(client), path, client.ConnectionInfo.Host, "AppLog");
        }

        public FwQueryResult GetFwLogData(SshClient client, string path)
        {
            return WriteResultToFile(spCmd.GetFwSyslog(client), path, client.ConnectionInfo.Host, "FwLog");
        }

        private FwQueryResult WriteResultToFile(FwQueryResult result, string path, string host, string name)
        {
            // Only a successful result is written; either way the result is returned unchanged.
            if (result.Success)
            {
                string folder = Path.Combine(path, host);
                Directory.CreateDirectory(folder);
                // One file per call, named by the given name and the local time from year down to
                // second, so calls in different seconds do not overwrite each other.
                File.WriteAllText(Path.Combine(folder, $"{name}_{DateTime.Now:yyyy_MM_dd_HH_mm_ss}.txt"), result.Result);
            }
            return result;
        }

        /// <summary>
        /// Writes the client profile of every OpenVPN connection to path\VPN_Configs\VPN_name.ovpn.
        /// </summary>
        public FwQueryResult GetVPNConfig(SshClient client, string path)
        {
            FwQueryResult connections = spCmd.GetConfigOpenVpn(client);
            if (!connections.Success)
                return connections;

            string folder = Path.Combine(path, "VPN_Configs");
            Directory.CreateDirectory(folder);
            List<string> files = new List<string>();
            // The listing is a pipe-separated table; splitting on \n alone leaves any \r at line
            // ends, which the Trim calls remove from header and name.
            string[] lines = connections.Result.Split('\n');
            // The name column is found by its header text; when there is none, nameIndex is -1,
            // every row is skipped and the result is success with no files.
            int nameIndex = Array.IndexOf(lines[0].Split('|').Select(x => x.Trim()).ToArray(), "name");
            // The first two lines are the header and its separator.
            foreach (string line in lines.Skip(2))
            {
                string[] fields = line.Split('|');
                // Also skips rows with too few fields and blank names, such as an empty trailing
                // line.
                if (nameIndex < 0 || fields.Length <= nameIndex || string.IsNullOrWhiteSpace(fields[nameIndex]))
                    continue;
                string name = fields[nameIndex].Trim();
                // The name is put in double quotes so a name with spaces stays one argument.
                FwQueryResult profile = spCmd.UserRunCustomCommand(client, $"spcli openvpn client export name \"{name}\"", false);
                // The first failed export ends the method; profiles already written stay on disk.
                if (!profile.Success)
                    return profile;
                string file = Path.Combine(folder, $"VPN_{name}.ovpn");
                File.WriteAllText(file, profile.Result);
                files.Add(file);
            }
            // Result lists the written file paths, one per line.
            return new FwQueryResult(true, connections.Command, string.Join("\n", files), FwHealthState.Healthy);
        }

        /// <summary>
        /// Rows found make a Warning holding them; grep's exit 1 with no output means none.
        /// </summary>
        public FwQueryResult GetAnyRules(SshClient client)
        {
            FwQueryResult result = spCmd.GetAnyRule(client);
            // Success means matching rows were found, so they are kept but marked Warning.
            if (result.Success)
                return new FwQueryResult(true, result.Command, result.Result, FwHealthState.Warning);
            if (string.IsNullOrWhiteSpace(result.Result))
                return new FwQueryResult(true, result.Command, string.Empty, FwHealthState.Healthy);
            // A failure that did produce output is returned unchanged.
            return result;
        }
    }
}
