/*
 * Describes one scripted install run and turns its options into a key=value config file.
 * FwInstaller bundles the SSH connection details, paths and flags with an FwAIOconfig. FwAIOconfig
 * holds a set of FwAIO entries, each a fixed key plus a text value that starts at a default.
 * WriteAioCfg writes those entries out by reflection. Yes/no options are stored as the strings "y"
 * and "n". ErrorMsg pairs a message with an error flag for callers to pass back.
 */
using System.IO;
using System.Reflection;
using Renci.SshNet;
using SP_MGMT_ExImp;
using SP_CMD;
using SP_DOCU;

namespace FW_Script
{
    public class FwInstaller
    {
        public ConnectionInfo ConnectionInfo { get; set; }
        public FwAIOconfig FwAIOconfig { get; set; }
        public bool UseOfflineFiles { get; set; }
        public string? SavePath { get; set; }
        public bool UseOwnCfgFile { get; set; }
        public string CsvPath { get; set; }
        public string LogFileName { get; set; }
        public string SshPassword { get; set; }

        /// <summary>
        /// Only the config and the offline flag are set here. ConnectionInfo, the paths, the log
        /// name and the password stay null until the caller assigns them.
        /// </summary>
        public FwInstaller()
        {
            FwAIOconfig = new FwAIOconfig();
            UseOfflineFiles = false;
        }
    }

    public class FwAIOconfig
    {
        public FwAIO StartScript { get; set; }
        public FwAIO Backup { get; set; }
        public FwAIO CreateDefaultRules { get; set; }
        public FwAIO CreateVpn { get; set; }
        public FwAIO CreateProxy { get; set; }
        public FwAIO CreateDataProtection { get; set; }
        public FwAIO RemoveDefaultRules { get; set; }
        public FwAIO CreateTerraCloudRules { get; set; }
        public FwAIO CreateWhatsAppRules { get; set; }
        public FwAIO CreateKonnektor { get; set; }
        public FwAIO KonnektorIpAddress { get; set; }
        public FwAIO AddTiRoute { get; set; }
        public FwAIO CreatePbxRule { get; set; }
        public FwAIO PbxIpAddress { get; set; }
        public FwAIO RebootAtEnd { get; set; }
        public FwAIO VpnPort { get; set; }
        public FwAIO VpnHost { get; set; }
        public FwAIO DnsServer1 { get; set; }
        public FwAIO DnsServer2 { get; set; }
        public FwAIO CreateDdns { get; set; }
        public FwAIO DdnsHost { get; set; }
        public FwAIO DdnsToken { get; set; }
        public FwAIO EnableDnsOverTLS { get; set; }


        /// <summary>
        /// Each entry gets its config key and a default. Toggles start as "n", VPN port, host and
        /// DNS servers get concrete values, and the Konnektor, PBX and DDNS address or token
        /// entries start empty.
        /// </summary>
        public FwAIOconfig()
        {
            Backup = new FwAIO("aio_backup", "n");
            StartScript = new FwAIO("aio_interface", "n");
            CreateDefaultRules = new FwAIO("aio_inputRules", "n");
            CreateVpn = new FwAIO("aio_inputVPN", "n");
            CreateProxy = new FwAIO("aio_inputProxy", "n");
            CreateDataProtection = new FwAIO("aio_inputDS", "n");
            RemoveDefaultRules = new FwAIO("aio_inputDelRules", "n");
            CreateTerraCloudRules = new FwAIO("aio_inputTerraCloud", "n");
            CreateWhatsAppRules = new FwAIO("aio_inputWhatsapp", "n");
            CreateKonnektor = new FwAIO("aio_input_konnektor", "n");
            AddTiRoute = new FwAIO("aio_tiRoute", "n");
            KonnektorIpAddress = new FwAIO("aio_konnektorIpAddress");
            CreatePbxRule = new FwAIO("aio_input_TK", "n");
            PbxIpAddress = new FwAIO("aio_tkIpAddress");
            RebootAtEnd = new FwAIO("aio_inputReboot", "n");
            VpnPort = new FwAIO("aio_VPN_Port", "1194");
            VpnHost = new FwAIO("aio_VPN_Host", "vpn-host.example");
            DnsServer1 = new FwAIO("aio_dnsServer1", "9.9.9.9");
            DnsServer2 = new FwAIO("aio_dnsServer2", "149.112.112.112");
            CreateDdns = new FwAIO("aio_ddns", "n");
            DdnsHost = new FwAIO("aio_ddnsHost");
            DdnsToken = new FwAIO("aio_ddnsToken");
            EnableDnsOverTLS = new FwAIO("aio_enableDoT", "n");
        }

        /// <summary>
        /// Creates the directory if needed and writes aio.cfg inside it, overwriting any existing
        /// file. For example, the default VpnPort becomes the line aio_VPN_Port="1194", and an
        /// unset DdnsHost becomes aio_ddnsHost="".
        /// </summary>
        public void WriteAioCfg(string path)
        {
            Directory.CreateDirectory(path);
            path = Path.Combine(path, "aio.cfg");
            using StreamWriter sw = new StreamWriter(path);
            // Forces LF line endings on every host OS, instead of the platform default.
            sw.NewLine = "\n";
            // Every public property of FwAIOconfig must be a non-null FwAIO. Any other property
            // type makes the cast throw, and a null entry fails when its name is read.
            foreach (PropertyInfo p in typeof(FwAIOconfig).GetProperties())
            {
                sw.WriteLine($"{((FwAIO)p.GetValue(this, null)).AioName}=\"{((FwAIO)p.GetValue(this, null)).Value}\"");
            }
        }
    }

    public class FwAIO
    {
        public string AioName;
        public string Value;

        public FwAIO(string aioName)
        {
            AioName = aioName;
            Value = string.Empty;
        }

        public FwAIO(string aioName, string value)
        {
            AioName = aioName;
            Value = value;
        }

        /// <summary>
        /// Maps true to "y" and false to "n", matching the string defaults used for toggles.
        /// </summary>
        public FwAIO(string aioName, bool value)
        {
            AioName = aioName;
            if (value)
            {
                Value = "y";
            }
            else
            {
                Value = "n";
            }
        }

        public void SetValue(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Same "y"/"n" mapping as the bool constructor, so values set later match the defaults.
        /// </summary>
        public void SetValue(bool value)
        {
            if (value)
            {
                Value = "y";
            }
            else
            {
                Value = "n";
            }
        }
    }

    public class ErrorMsg
    {
        public bool HasError;
        public string Message = string.Empty;
        /// <summary>
        /// A default instance means no error, with an empty message.
        /// </summary>
        public ErrorMsg()
        {
        }

        public ErrorMsg(string message, bool hasError)
        {
            this.Message = message;
            HasError = hasError;
        }
    }
}
