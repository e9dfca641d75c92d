/*
 * Exercises the static Utility class, which reads its settings from ServerAPIConnector.ini beside
 * the DLL. The nested Ini helper swaps that file's text for a test and puts the shipped text back
 * on Dispose, also clearing the cached debug data, so each using block sees only its own settings.
 * The tests cover URI, timeout and flag lookups with their defaults, appending to the log, loading
 * debug data, and the host's IP, MAC and serial identity.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using ServerAPIConnector;
using Xunit;

namespace Tests
{
    /// <summary>
    /// ServerAPIConnector as its callers use it: Utility over the ini file beside the DLL, on the
    /// kernel32, iphlpapi and WMI stand-ins.
    /// </summary>
    public class ServerAPIConnectorTests
    {
        /// <summary>
        /// Utility returns this URI for any API whose key is blank or missing from the ini.
        /// </summary>
        private const string DefaultURI = "https://sdr-portal.example/SDR/";

        /// <summary>Puts an ini file beside ServerAPIConnector.dll and restores the shipped one.</summary>
        private sealed class Ini : IDisposable
        {
            private static readonly string IniFile = Path.Combine(Sandbox.AppFolder, "ServerAPIConnector.ini");
            /// <summary>
            /// The field initializer runs before the constructor body, so the shipped text is saved
            /// before it is overwritten.
            /// </summary>
            private readonly string shipped = File.ReadAllText(IniFile);

            public Ini(string text)
            {
                File.WriteAllText(IniFile, text);
            }

            public void Dispose()
            {
                File.WriteAllText(IniFile, shipped);
                // Clearing the cached debug data makes the next GetDebugData read the ini again;
                // without it, a later test would get an object loaded under earlier settings.
                Private.SetStatic(typeof(Utility), "m_debugData", null);
            }
        }

        private static long LogSize(string folder)
        {
            string log = Path.Combine(folder, "ServerAPIConnector.log");
            // A missing log counts as size 0, so "nothing written" and "file never created" look
            // the same to the checks.
            return File.Exists(log) ? new FileInfo(log).Length : 0;
        }

        [Fact]
        public void Settings_ComeFromTheIniWithDefaults()
        {
            using (new Ini("[restapiuri]\r\n uc01 = http://127.0.0.1:8080/one \r\nUC02=\r\nGetKEY=\"http://127.0.0.1:8080/key\"\r\n[TIMEOUT]\r\nVALUE=1500\r\n[Log]\r\nLOG_ENABLE=FALSE\r\n[DebugSettings]\r\nDEBUG=TRUE\r\nDEBUG_DATA=debug.dat\r\n"))
            {
                // The key " uc01 " matches UC01, so keys are matched ignoring case and surrounding
                // spaces, and the value is trimmed.
                Assert.Equal("http://127.0.0.1:8080/one", Utility.GetRestAPIURI(TypeApi.UC01));
                // Quotes around the value are stripped.
                Assert.Equal("http://127.0.0.1:8080/key", Utility.GetRestAPIURI(TypeApi.GetKey));
                // UC02 is present but empty, and UC19 is absent; both give DefaultURI.
                Assert.Equal(DefaultURI, Utility.GetRestAPIURI(TypeApi.UC02));
                Assert.Equal(DefaultURI, Utility.GetRestAPIURI(TypeApi.UC19));
                // The log and debug flags come back as the raw text, not as booleans.
                Assert.Equal(1500, Utility.GetTimeout());
                Assert.Equal("FALSE", Utility.GetLogEnable());
                Assert.Equal("TRUE", Utility.GetDebugModeValue());
                Assert.Equal("debug.dat", Utility.GetDebugDataFile());
            }
            foreach (string timeout in new[] { "", "VALUE=abc", "VALUE=0", "VALUE=-5" })
            {
                using (new Ini("[TIMEOUT]\r\n" + timeout + "\r\n"))
                {
                    // A missing, non-numeric, zero or negative VALUE all give the 300000 default.
                    Assert.Equal(300000, Utility.GetTimeout());
                }
            }
            // The shipped ini points every API at this machine.
            foreach (TypeApi api in Enum.GetValues(typeof(TypeApi)))
            {
                // By now each Ini has been disposed, so this reads the restored shipped file.
                Assert.StartsWith("http://127.0.0.1:", Utility.GetRestAPIURI(api));
            }
        }

        [Fact]
        public void Log_AddsEncryptedLinesOnlyWhenEnabledAndPlaced()
        {
            using (Sandbox box = new Sandbox())
            {
                string folder = Path.Combine(box.Folder, "log");
                string line = new string('x', 100);
                using (new Ini("[Log]\r\nLOG_ENABLE=TRUE\r\n"))
                {
                    Private.SetStatic(typeof(Utility), "LogPath", null);
                    // With no log path set, Log writes nothing; the size of 0 after SetLogPath
                    // shows no file was made.
                    Utility.Log(line);
                    Utility.SetLogPath(folder);
                    Assert.True(Directory.Exists(folder));
                    Assert.Equal(0, LogSize(folder));

                    Utility.LogStart(line);
                    long one = LogSize(folder);
                    Utility.Log(line);
                    long two = LogSize(folder);
                    Utility.LogEnd(line);
                    long three = LogSize(folder);
                    // Each call keeps what was there and adds its line of over 100 characters.
                    Assert.True(one > 100 && two > one + 100 && three > two + 100, one + " " + two + " " + three);
                    // The 100 'x' characters never appear in plain form in the file.
                    Assert.DoesNotContain("xxxx", File.ReadAllText(Path.Combine(folder, "ServerAPIConnector.log")));

                    // A log that cannot be written fails that call alone: other threads log on.
                    string blocked = Path.Combine(box.Folder, "blocked");
                    // A directory with the log file's name cannot be opened for writing, which
                    // makes the write throw.
                    Directory.CreateDirectory(Path.Combine(blocked, "ServerAPIConnector.log"));
                    Utility.SetLogPath(blocked);
                    Assert.Throws<UnauthorizedAccessException>(() => Utility.Log(line));
                    Utility.SetLogPath(folder);
                    // The 5000 ms wait turns a hang after the failed call into a test failure
                    // rather than a stalled run.
                    Assert.True(Task.Run(() => Utility.Log(line)).Wait(5000));
                    Assert.True(LogSize(folder) > three + 100);
                }
                using (new Ini("[Log]\r\nLOG_ENABLE=FALSE\r\n"))
                {
                    long before = LogSize(folder);
                    Utility.Log(line);
                    Utility.LogStart(line);
                    Utility.LogEnd(line);
                    // With LOG_ENABLE FALSE, none of the three calls changes the file size.
                    Assert.Equal(before, LogSize(folder));
                }
            }
        }

        [Fact]
        public void DebugData_LoadsOnlyAReadableNamedFile()
        {
            string data = Path.Combine(Sandbox.AppFolder, "debug-data.txt");
            File.WriteAllText(data, "debug");
            try
            {
                foreach (string name in new[] { "", "missing-debug-data.txt" })
                {
                    using (new Ini("[DebugSettings]\r\nDEBUG_DATA=" + name + "\r\n"))
                    {
                        // An empty name and a name with no file both give null.
                        Assert.Null(Utility.GetDebugData());
                    }
                }
                using (new Ini("[DebugSettings]\r\nDEBUG_DATA=debug-data.txt\r\n"))
                {
                    DebugData loaded = Utility.GetDebugData();
                    Assert.NotNull(loaded);
                    // The second call returns the same instance, so the loaded data is cached
                    // until Ini.Dispose clears it.
                    Assert.Same(loaded, Utility.GetDebugData());
                }
            }
            finally
            {
                // The data file is removed even when an assertion fails, so it cannot leak into
                // other tests.
                File.Delete(data);
            }
        }

        [Fact]
        public void HostIdentity_FromThisMachineAndWmi()
        {
            string ip = Utility.LocalIPAddress();
            // The local address is an IPv4 one.
            Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(ip).AddressFamily);
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                .Single(n => n.GetIPProperties().UnicastAddresses.Any(a => a.Address.ToString() == ip));
            // The expected MAC comes from the interface carrying that address, as uppercase
            // two-digit hex bytes joined by colons.
            string mac = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            // An interface with no physical address, such as loopback, maps to six zero bytes.
            Assert.Equal(mac == "" ? "00:00:00:00:00:00" : mac, Utility.LocalMacAddress());
            // An address with no known MAC gives this fixed text instead of an error.
            Assert.Equal("Can not retreive MAC address ", Utility.GetMacAddress("127.0.0.2"));

            using (Sandbox box = new Sandbox())
            {
                string wmi = Path.Combine(box.Folder, "Win32_ComputerSystemProduct.txt");
                // Before the WMI text file exists the serial ID is empty.
                Assert.Equal("", Utility.GetPCSerialID());
                File.WriteAllText(wmi, "IdentifyingNumber=PC-0001;Name=first\nIdentifyingNumber=PC-0002;Name=second\n");
                // With two records the second one's IdentifyingNumber is returned, so the last
                // record wins.
                Assert.Equal("PC-0002", Utility.GetPCSerialID());
            }
        }
    }
}
