/*
 * Static helpers shared across the connector: network lookups (the local IPv4 address, a MAC
 * address via ARP, the machine serial via WMI), settings read through one lazily created Config
 * instance, a random delay value, per-API endpoint URIs with a fallback, and an encrypted log
 * file. Log, LogStart and LogEnd take a mutex and, when logging is enabled and SetLogPath has set
 * a directory, pass the line to ExportEncLogFile. ExportEncLogFile decrypts the whole existing
 * log, appends the line and writes everything back re-encrypted. Encryption and decryption derive
 * the AES key and IV from the same constant passphrase and salt, so DecryptFile can read back any
 * log written here.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Management;
using System.Runtime.Serialization.Json;

namespace ServerAPIConnector
{
    /// <summary>
    /// Keeps an HttpWebRequest together with the API type it was issued for, so both travel as one
    /// object.
    /// </summary>
    public class RequestState
    {        
        public HttpWebRequest request = null;
        public TypeApi type;
    }
    public static class Utility
    {
        /// <summary>
        /// The passphrase and salt (logs) are the only inputs to GenerateKey, so changing either
        /// makes existing log files undecryptable.
        /// </summary>
        private const string logp = "<LOG_PASSPHRASE>";
        private const string logs = "<LOG_SALT>";

        /// <summary>
        /// Sends an ARP request to the remote device.
        /// </summary>
        /// <param name="destIp">The destination IP.</param>
        /// <param name="srcIP">The source IP.</param>
        /// <param name="macAddr">The physical (MAC) address.</param>
        /// <param name="physicalAddrLen">Length of the physical address.</param>
        /// <returns>Zero on success, otherwise an error code.</returns>
        [DllImport("iphlpapi.dll", EntryPoint = "SendARP", ExactSpelling = true)]
        public static extern int SendARP(int destIp, int srcIP, byte[] macAddr, ref uint physicalAddrLen);


        /// <summary>
        /// Gets the mac address of device with IP address
        /// </summary>
        /// <param name="sIPAddress">The IP address provided as string</param>
        /// <returns>The MAC address as colon-separated hexadecimal bytes</returns>
        public static string GetMacAddress(string sIPAddress)
        {
            //Parse the IP address from string
            IPAddress ipAdr = IPAddress.Parse(sIPAddress);

            //Create the array for MAC address
            byte[] macAddr = new byte[6];

            //Length of the physical MAC
            uint macAddrLen = (uint)macAddr.Length;

            // SendARP takes the IPv4 address as an int built from the address bytes in their
            // stored order. Any non-zero result returns this message text instead of a MAC, so
            // callers get a string either way.
            if (SendARP(BitConverter.ToInt32(ipAdr.GetAddressBytes(), 0), 0, macAddr, ref macAddrLen) != 0)
                return "Can not retreive MAC address ";

            //convert the Mac bytes to hexadecimal strings and join them with colons
            string[] str = new string[macAddrLen];
            // SendARP updates macAddrLen to the number of bytes it actually wrote, and the loop
            // formats only those. With X2, a byte of 10 becomes "0A".
            for (int i = 0; i < macAddrLen; i++)
            {
                str[i] = macAddr[i].ToString("X2");
            }
            return string.Join(":", str);
        }
        public static string LocalMacAddress()
        {
            // If the host has no IPv4 address, LocalIPAddress returns an empty string, and
            // IPAddress.Parse in GetMacAddress throws on it.
            string strLocalIp = Utility.LocalIPAddress();
            return Utility.GetMacAddress(strLocalIp);
        }
        public static string LocalIPAddress()
        {
            IPHostEntry host;
            string localIP = "";
            host = Dns.GetHostEntry(Dns.GetHostName());
            // Only the first InterNetwork (IPv4) address in the host's list is used. IPv6 entries
            // are skipped.
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                    break;
                }
            }
            return localIP;
        }

        private static DebugData m_debugData;

        /// <summary>
        /// Debug Data object
        /// </summary>
        /// <returns>DebugData object </returns>
        public static DebugData GetDebugData()
        {
            // Loading is lazy. A failed load leaves the cache null, so callers get null and the
            // next call tries to load again.
            if (m_debugData == null)
            {
                m_debugData = new DebugData();
                if (m_debugData.load() == false)
                {
                    m_debugData = null;
                }
            }
            return m_debugData;
        }
        #region ApplicationSetting

        /// <summary>
        /// A single Config instance, created on first use by any getter below, serves all the
        /// setting lookups in this class.
        /// </summary>
        private static Config iniFile;

        /// <summary>
        /// Functionality for retrieving value from LogEnable in the INI-file.
        /// </summary>
        /// <returns>string LogEnable in INI-file</returns>
        public static string GetLogEnable()
        {
            if (iniFile == null)
            {
                iniFile = new Config();
            }
            return iniFile.GetLogEnable();
        }

        public static string GetDebugModeValue()
        {
            if (iniFile == null)
            {
                iniFile = new Config();
            }
            return iniFile.GetDebugModeValue();
        }

        /// <summary>
        /// Functionality for retrieving value from DebugFileName in the INI-file.
        /// </summary>
        /// <returns>string DebugFileName in INI-file</returns>
        public static string GetDebugDataFile()
        {
            if (iniFile == null)
            {
                iniFile = new Config();
            }
            return iniFile.GetDebugDataFile();
        }

        #endregion
        #region LogFunction

        /// <summary>
        /// Stays null until SetLogPath is called. Until then the logging methods write nothing.
        /// </summary>
        private static string LogPath = null;
        /// <summary>
        /// The mutex serializes the read, decrypt, append and rewrite cycle, so concurrent log
        /// calls in this process cannot interleave and drop each other's lines.
        /// </summary>
        private static Mutex mut = new Mutex();
        /// <summary>
        /// Functionality for logging variable.
        /// </summary>
        public static void Log(string logMessage)
        {

            mut.WaitOne();
            try
            {
                // Logging is off only when the setting is exactly "FALSE". Any other value,
                // including "false" or an empty string, counts as enabled.
                if (GetLogEnable() != "FALSE" && !String.IsNullOrEmpty(LogPath))
                {
                    // The timestamp format keeps "{0}" as literal text, and string.Format then
                    // fills it in. At 9:05:07 the message "X" becomes "[09:05:07],<<==>> X".
                    ExportEncLogFile(string.Format(DateTime.Now.ToString("[hh:mm:ss],<<==>> {0}"), logMessage));
                }
            }
            finally
            {
                mut.ReleaseMutex();
            }
        }

        public static void LogStart(string logMessage)
        {
            mut.WaitOne();
            try
            {
                if (GetLogEnable() != "FALSE" && !String.IsNullOrEmpty(LogPath))
                {
                    // Same as Log, but the "<<==" marker tags the line as a start entry.
                    ExportEncLogFile(string.Format(DateTime.Now.ToString("[hh:mm:ss],<<== {0}"), logMessage));
                }
            }
            finally
            {
                mut.ReleaseMutex();
            }
        }

        public static void LogEnd(string logMessage)
        {
            mut.WaitOne();
            try
            {
                if (GetLogEnable() != "FALSE" && !String.IsNullOrEmpty(LogPath))
                {
                    // The "==>>" marker tags the line as an end entry.
                    ExportEncLogFile(string.Format(DateTime.Now.ToString("[hh:mm:ss],==>> {0}"), logMessage));
                }
            }
            finally
            {
                mut.ReleaseMutex();
            }
        }

        public static void SetLogPath(string strlogPath)
        {
            LogPath = strlogPath;
            // The directory is created if it is missing, so later writes do not fail on a missing
            // folder.
            if (!Directory.Exists(LogPath))
                Directory.CreateDirectory(LogPath);
        }

        /// <summary>
        /// Encrypt and export enc-log file.
        /// </summary>
        /// <param name="logMessage">Message</param>
        private static void ExportEncLogFile(string logMessage)
        {
            StringBuilder sb = new StringBuilder();
            string pathLg = LogPath + "\\ServerAPIConnector.log";

            string strLastMessage;
            // If the file exists but cannot be decrypted, its old content is not carried over. The
            // file is rewritten holding only the new line.
            if (File.Exists(pathLg) == true && DecryptFile(pathLg, out strLastMessage) == true)
            {
                sb.Append(strLastMessage);
            }
            sb.AppendLine(logMessage);

            byte[] encByte;
            if (EncryptByte(sb.ToString(), out encByte) == true)
            {
                // FileMode.Create truncates the file, so each call replaces the whole log with the
                // newly encrypted full text. If encryption fails, the file is left untouched.
                using (System.IO.FileStream fs = new System.IO.FileStream(pathLg, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    fs.Write(encByte, 0, encByte.Length);
                }
            }
        }

        /// <summary>
        /// Decrypt .enc file information.
        /// </summary>
        /// <param name="encFilePath">Enc file path</param>
        /// <param name="decStr">Enc file information</param>
        /// <returns>True: Normal / False: Error</returns>
        private static bool DecryptFile(string encFilePath, out string decStr)
        {
            try
            {
                // The whole file is read in one call into a buffer sized to its length. Any I/O or
                // decryption exception ends in a false return.
                System.IO.FileStream fs = new System.IO.FileStream(encFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                byte[] encBytes = new byte[fs.Length];
                fs.Read(encBytes, 0, encBytes.Length);
                fs.Close();
                return DecryptByte(encBytes, out decStr);
            }
            catch (Exception)
            {
                decStr = null;
                return false;
            }
        }

        /// <summary>
        /// Decrypt information.
        /// </summary>
        /// <param name="encBytes">Encrypted information</param>
        /// <param name="decStr">Decrypted information</param>
        /// <returns>True: Normal / False: Error</returns>
        private static bool DecryptByte(byte[] encBytes, out string decStr)
        {
            try
            {
                AesManaged aes = new AesManaged();
                byte[] key;
                byte[] iv;
                GenerateKey(aes.KeySize, aes.BlockSize, out key, out iv);
                aes.Key = key;
                aes.IV = iv;

                ICryptoTransform dec = aes.CreateDecryptor();
                // TransformFinalBlock decrypts the whole buffer and removes the padding in one
                // step. Wrong data or a wrong key throws, which becomes a false return here.
                byte[] decBytes = dec.TransformFinalBlock(encBytes, 0, encBytes.Length);
                dec.Dispose();

                decStr = System.Text.Encoding.UTF8.GetString(decBytes);
                return true;
            }
            catch (Exception)
            {
                decStr = null;
                return false;
            }
        }

        /// <summary>
        /// Encrypt information.
        /// </summary>
        /// <param name="sourceStr">Plain text</param>
        /// <param name="encByte">Enc Bytes</param>
        /// <returns>True: Normal / False: Error</returns>
        private static bool EncryptByte(string sourceStr, out byte[] encByte)
        {
            try
            {
                AesManaged aes = new AesManaged();
                byte[] key;
                byte[] iv;
                // The key and IV are derived the same way as in DecryptByte, which is what lets
                // DecryptByte reverse this output.
                GenerateKey(aes.KeySize, aes.BlockSize, out key, out iv);
                aes.Key = key;
                aes.IV = iv;
                byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(sourceStr);

                ICryptoTransform enc = aes.CreateEncryptor();
                encByte = enc.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                enc.Dispose();
                return true;
            }
            catch (Exception)
            {
                encByte = null;
                return false;
            }
        }

        /// <summary>
        /// Generates the key list encryption/decryption
        /// </summary>
        /// <param name="keySize">Key size</param>
        /// <param name="blockSize">Block size</param>
        /// <param name="key">Key</param>
        /// <param name="iv">iv</param>
        private static void GenerateKey(int keySize, int blockSize, out byte[] key, out byte[] iv)
        {
            byte[] saltBytes = System.Text.Encoding.UTF8.GetBytes(logs);
            // Rfc2898DeriveBytes is PBKDF2 with 1000 iterations. Each call with the same
            // passphrase and salt yields the same byte stream.
            Rfc2898DeriveBytes pass = new Rfc2898DeriveBytes(logp, saltBytes);
            pass.IterationCount = 1000;

            // The key and IV come from one continuous stream. With AesManaged's defaults (256-bit
            // key, 128-bit block), the key is the first 32 bytes and the IV the next 16.
            key = pass.GetBytes(keySize / 8);
            iv = pass.GetBytes(blockSize / 8);
        }
        #endregion
        public static string GetPCSerialID()
        {
            ManagementObjectCollection managementObjCol = null;
            var managementObjSearcher = new ManagementObjectSearcher("SELECT * From Win32_ComputerSystemProduct");
            managementObjCol = managementObjSearcher.Get();
            string serialID = "";
            // If the query returns several rows, the last row's IdentifyingNumber wins. If it
            // returns none, the result is an empty string.
            foreach (var managementObj in managementObjCol)
            {
                serialID = managementObj["IdentifyingNumber"].ToString();
            }
            return serialID;
        }
        public static int GetTimeout()
        {
            // 0x493E0 is 300000, the value the inline comments mark as 300 s. It is returned when
            // the setting is zero, negative or throws.
            const int defaultTimeout = 0x493E0;
            try
            {
                if (iniFile == null)
                {
                    iniFile = new Config();
                }
                if (iniFile.GetTimeoutValue() <= 0)
                {
                    return defaultTimeout;//300s
                }
                else
                {
                    return iniFile.GetTimeoutValue();
                }
            }
            catch
            {
                return defaultTimeout;//300s
            }
        }
        private static Random randFactor = null;
        public static int RandomTime()
        {
            if (randFactor == null)
            {
                // The seed uses only the low 16 bits of the current tick count. The Random
                // instance is then reused across calls.
                randFactor = new Random((int)DateTime.Now.Ticks & 0xFFFF);
            }
            // The upper bound is exclusive, so the result lies between 0 and 2999.
            return randFactor.Next(0, 3000);
        }
        /// <summary>
        /// Functionality for getting RestAPI URI from INI file.
        /// </summary>
        /// <returns></returns>
        public static string GetRestAPIURI(TypeApi typeApi)
        {
            const string defaultURI = @"https://sdr-portal.example/SDR/";
            string restApiURI = string.Empty;
            try
            {
                if (iniFile == null)
                {
                    iniFile = new Config();
                }
                // Each listed API type reads its own URI setting. Any other type leaves restApiURI
                // empty.
                switch (typeApi)
                {
                    case TypeApi.UC01:
                        restApiURI = iniFile.GetUC01URI();
                        break;
                    case TypeApi.UC02:
                        restApiURI = iniFile.GetUC02URI();
                        break;
                    case TypeApi.UC03:
                        restApiURI = iniFile.GetUC03URI();
                        break;
                    case TypeApi.UC04:
                        restApiURI = iniFile.GetUC04URI();
                        break;
                    case TypeApi.UC05:
                        restApiURI = iniFile.GetUC05URI();
                        break;
                    case TypeApi.UC19:
                        restApiURI = iniFile.GetUC19URI();
                        break;
                    case TypeApi.GetCodingData:
                        restApiURI = iniFile.GetGetCodingDataURI();
                        break;
                    case TypeApi.GetKey:
                        restApiURI = iniFile.GetGetKEYURI();
                        break;
                    case TypeApi.IMTAuthCheck:
                        restApiURI = iniFile.GetIMTAuthCheckURI();
                        break;
                    case TypeApi.TransactionResult:
                        restApiURI = iniFile.GetTransactionResultURI();
                        break;
                    default:
                        break;
                }
                // A missing or empty setting, an unlisted type or an exception while reading
                // Config all fall back to defaultURI.
                if (string.IsNullOrEmpty(restApiURI))
                {
                    return defaultURI;
                }
                return restApiURI;
            }
            catch
            {
                return defaultURI;
            }
        }
    }
}
