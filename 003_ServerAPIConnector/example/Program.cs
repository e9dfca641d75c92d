/*
 * Calls each ServerAPIConnector helper once and prints its result in six numbered sections, in a
 * fixed order: settings, log, debug data, host identity, data holders and a random time. The log
 * folder is set through SetLogPath before the first log call, so the byte counts printed before
 * and after show what LogStart, Log and LogEnd added to ServerAPIConnector.log there.
 */
using System;
using System.IO;
using ServerAPIConnector;

namespace ServerAPIConnectorExample
{
    /// <summary>
    /// Calls ServerAPIConnector as its callers do and prints what it gives: the settings from
    /// ServerAPIConnector.ini beside the DLL, the encrypted log (in the folder given as the first
    /// argument, default ./log), the debug data, this host's identity (the serial number from
    /// Win32_ComputerSystemProduct.txt in WMI_DIR), the COM data holders and a random time.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("[1] Settings");
            // Enum.GetValues covers every TypeApi member, so an API added to the enum gets its URI
            // line here with no change to this loop.
            foreach (TypeApi api in Enum.GetValues(typeof(TypeApi)))
            {
                Console.WriteLine("  URI {0,-17} {1}", api, Utility.GetRestAPIURI(api));
            }
            Console.WriteLine("  Timeout           {0}", Utility.GetTimeout());
            Console.WriteLine("  LOG_ENABLE        {0}", Utility.GetLogEnable());
            Console.WriteLine("  DEBUG             {0}", Utility.GetDebugModeValue());
            Console.WriteLine("  DEBUG_DATA        {0}", Utility.GetDebugDataFile());

            Console.WriteLine("[2] Encrypted log");
            // With no argument the folder is the relative "log", which Path.GetFullPath resolves
            // against the current directory, not the DLL's folder.
            string logFolder = args.Length > 0 ? args[0] : "log";
            string logFile = Path.Combine(logFolder, "ServerAPIConnector.log");
            Utility.SetLogPath(Path.GetFullPath(logFolder));
            // A missing file is printed as 0 bytes, because FileInfo.Length would throw for a file
            // that does not exist.
            Console.WriteLine("  {0}: {1} bytes", logFile, File.Exists(logFile) ? new FileInfo(logFile).Length : 0);
            Utility.LogStart("example start");
            Utility.Log("example log line");
            Utility.LogEnd("example end");
            Console.WriteLine("  after LogStart, Log, LogEnd: {0} bytes", File.Exists(logFile) ? new FileInfo(logFile).Length : 0);

            // Only whether GetDebugData returned an object is printed, not what it holds.
            Console.WriteLine("[3] Debug data: {0}", Utility.GetDebugData() != null ? "loaded" : "none");

            Console.WriteLine("[4] Host identity");
            Console.WriteLine("  IP address        {0}", Utility.LocalIPAddress());
            Console.WriteLine("  MAC address       {0}", Utility.LocalMacAddress());
            Console.WriteLine("  PC serial ID      {0}", Utility.GetPCSerialID());

            Console.WriteLine("[5] COM data holders");
            ITrackInfo track = new TrackInfo();
            track.SetTrackInfo("T1", "N1", "L1", "S1", "A1", "D1", "M1");
            IUC19Info uc19 = new UC19Info();
            // The array passed in holds the one track built above, and tracks[0] below assumes
            // GetUC19Info hands back an array with at least that element.
            uc19.SetUC19Info("1", "FIN1", "VIN1", "MWS1", "RSE1", "R4C1", "MCC1", new ITrackInfo[] { track });
            string enDisKids, fin, vin, mws, rse, r4c, mcc;
            ITrackInfo[] tracks;
            uc19.GetUC19Info(out enDisKids, out fin, out vin, out mws, out rse, out r4c, out mcc, out tracks);
            Console.WriteLine("  UC19Info          {0} {1} {2} {3} {4} {5} {6}, {7} track(s)", enDisKids, fin, vin, mws, rse, r4c, mcc, tracks.Length);
            string trackId, nokId, lockKz, sonderKz, artKid, adseKz, mietKz;
            tracks[0].GetTrackInfo(out trackId, out nokId, out lockKz, out sonderKz, out artKid, out adseKz, out mietKz);
            Console.WriteLine("  TrackInfo         {0} {1} {2} {3} {4} {5} {6}", trackId, nokId, lockKz, sonderKz, artKid, adseKz, mietKz);
            ICodingDataInfo coding = new CodingDataInfo();
            coding.SetCodingDataInfo("F190", "0102");
            string did, data;
            coding.GetCodingDataInfo(out did, out data);
            Console.WriteLine("  CodingDataInfo    {0} {1}", did, data);

            Console.WriteLine("[6] RandomTime: {0}", Utility.RandomTime());
        }
    }
}
