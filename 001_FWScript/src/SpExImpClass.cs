using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace SP_MGMT_ExImp
{
    /// <summary>
    /// One firewall entry of the SP-MGMT export file.
    /// </summary>
    public class SpExImpClass
    {
        public string Bezeichnung { get; set; }
        public string DynDNS { get; set; }
        public string SshUser { get; set; }
        public string SshPassword { get; set; }
        public string IsManaged { get; set; }
        public string IsEnabled { get; set; }
        public string SavePath { get; set; }
        public bool VpnConfigContainsCaInfo { get; set; }
        public string VpnConfig { get; set; }
        public string VpnUser { get; set; }
        public string VpnPassword { get; set; }

        /// <summary>
        /// Replaces the secret fields with Base64 of a random IV followed by their AES ciphertext;
        /// the AES key is the SHA-256 hash of key. Empty fields stay as they are.
        /// </summary>
        public static void Encrypt(SpExImpClass data, string key)
        {
            data.SshPassword = Encrypt(data.SshPassword, key);
            data.VpnPassword = Encrypt(data.VpnPassword, key);
            data.VpnConfig = Encrypt(data.VpnConfig, key);
        }

        private static string Encrypt(string value, string key)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            using Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            using ICryptoTransform encryptor = aes.CreateEncryptor();
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            byte[] result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }

        public static void WriteConfigToJson(string path, SpExImpClass data)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
