/*
 * Drives frmMain in the test process: Repro shows the form and records each non-empty text of the
 * eight result rows as "index:text", and Run clicks Start Repro and waits on Dialogs until a given
 * message has appeared and the Start button is enabled again. The ECU is the Sandbox's ECU file,
 * whose word 2 picks the Ship CSV to write. Each Repro deletes ErrorLog.txt in the app folder, so
 * a test reads only its own log lines. The last test instead starts ReproOds.exe as a process and
 * answers its windows with xdotool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DrvVi2Api;
using LibTool;
using ReproOds;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The repro tool's jobs, through frmMain as Program.Main starts it, on the driver stand-in.
    /// </summary>
    public class ReproOdsTests
    {
        private const string Complete = "Updating the EEPROM is Complete.";
        /// <summary>
        /// The order gives each row its index in RowTexts, from 0 for txbConnect_Rslt to 7 for
        /// txbReRdEEP_Rslt.
        /// </summary>
        private static readonly string[] Rows = { "txbConnect_Rslt", "txbVinNo_Val", "txbRdEEP_Rslt", "txbWrEEP_Rslt", "txbChkEEP_Rslt", "txbRecon_Rslt", "txbZeroRst_Rslt", "txbReRdEEP_Rslt" };

        /// <summary>The form with its rows' texts recorded as "row:text" while it runs.</summary>
        private sealed class Repro : IDisposable
        {
            public readonly frmMain Form;
            public readonly Dialogs Dialogs;
            public readonly List<string> RowTexts = new List<string>();

            public Repro(Dialogs dialogs)
            {
                Dialogs = dialogs;
                // The log is deleted before the form starts, so start-up errors are the first
                // lines of ErrorLog.
                File.Delete(LogFile);
                Form = new frmMain();
                Form.Show();
                for (int row = 0; row < Rows.Length; row++)
                {
                    TextBox box = Private.Get<TextBox>(Form, Rows[row]);
                    // A copy of the loop variable, so each handler records its own row index and
                    // not the final value of row.
                    int index = row;
                    // Clearing a row is not recorded; only texts that are set appear.
                    box.TextChanged += (s, e) => { if (box.Text != "") RowTexts.Add(index + ":" + box.Text); };
                }
            }

            public OdsCom OdsCom { get { return Private.Get<OdsCom>(Form, "_OdsCom"); } }

            /// <summary>
            /// An enabled Start button is taken as the sign that no run is in progress.
            /// </summary>
            public bool Idle { get { return Private.Get<Button>(Form, "btnStrt").Enabled; } }

            /// <summary>Clicks Start Repro and waits until the run has ended with the text given.</summary>
            public void Run(string lastText)
            {
                Private.Get<Button>(Form, "btnStrt").PerformClick();
                // Waiting for both the text and Idle keeps the next step from starting while the
                // run is still winding down after its last dialog.
                Dialogs.WaitFor(() => Dialogs.Texts.Contains(lastText) && Idle);
            }

            public void Dispose()
            {
                Form.Dispose();
                Dialogs.Dispose();
            }
        }

        /// <summary>The error log, which the program keeps in its own folder.</summary>
        private static readonly string LogFile = Tool.GetAppFolder() + "ErrorLog.txt";

        private static string[] ErrorLog()
        {
            return File.ReadAllLines(LogFile);
        }

        [Fact]
        public void Start_ReadsSettingAndTable()
        {
            using (Sandbox box = new Sandbox())
            {
                box.SetSetting("PortNumberIdx", "4");
                box.SetSetting("RetryCount", "2");
                using (Repro repro = new Repro(new Dialogs()))
                {
                    // The saved index 4 selects the entry "5", and OdsCom gets port 5: the port is
                    // the index plus one.
                    Assert.Equal("5", Private.Get<ToolStripComboBox>(repro.Form, "tsCmbPort").SelectedItem);
                    Assert.Equal(5, Private.Get<int>(repro.OdsCom, "_nPortNumber"));
                    Assert.Equal(2, Private.GetStatic<int>(typeof(frmMain), "stintRetryMAX"));
                    // The table from Ship/CKROMID4_Target.xml holds two entries.
                    Assert.Equal(2, Private.GetStatic<Array>(typeof(frmMain), "_sCKROMID4_INFO").Length);
                    Assert.Empty(repro.Dialogs.Texts);
                }
            }
        }

        [Fact]
        public void Start_MissingFiles_ShowsAndLogsEachError()
        {
            using (Sandbox box = new Sandbox(withSetting: false))
            {
                File.Delete(Path.Combine(box.Folder, "Ship", "CKROMID4_Target.xml"));
                using (Repro repro = new Repro(new Dialogs()))
                {
                    // Both missing files are reported in start order, setting first, each once as
                    // a dialog and once in the log.
                    Assert.Equal(new[] { "Could not Find the APL Setting File.", "Could not Find the ECU Target Definition File." }, repro.Dialogs.Texts);
                    string[] log = ErrorLog();
                    Assert.Equal(2, log.Length);
                    // Each log line is the time as yyyy/MM/dd HH:mm:ss, then "Error:" and the
                    // dialog's text.
                    Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d Error:Could not Find the APL Setting File\.$", log[0]);
                    Assert.EndsWith("Error:Could not Find the ECU Target Definition File.", log[1]);
                }
            }
        }

        [Fact]
        public void Start_TableWithoutIds_ShowsErrorAndCoversNoEcu()
        {
            using (Sandbox box = new Sandbox())
            {
                // A table with no entries is reported like a missing one, and afterwards any ECU,
                // even one with a CSV, counts as not covered.
                File.WriteAllText(Path.Combine(box.Folder, "Ship", "CKROMID4_Target.xml"), "<CKROMID4></CKROMID4>");
                using (Repro repro = new Repro(new Dialogs()))
                {
                    Assert.Equal(new[] { "Could not Find the ECU Target Definition File." }, repro.Dialogs.Texts);
                    box.WriteEcu(Sandbox.Image(2, 0x1A2B));

                    repro.Run("Connected ECU is Not Covered.");
                }
            }
        }

        [Fact]
        public void ComPort_Change_SavesIndexAndSetsPort()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                // Setting the index fires the change handler at once, which saves 6 and moves
                // OdsCom to port 7.
                Private.Get<ToolStripComboBox>(repro.Form, "tsCmbPort").SelectedIndex = 6;

                Assert.Contains("<PortNumberIdx>6</PortNumberIdx>", File.ReadAllText(box.Setting));
                Assert.Equal(7, Private.Get<int>(repro.OdsCom, "_nPortNumber"));
            }
        }

        [Fact]
        public void StartRepro_OrdinaryEcu_WritesTheCsvKeepingFourWords()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                // Words 102 to 105 get values that the CSV must not overwrite; word 80 is 0.
                int[] ecu = Sandbox.Image(2, 0x1A2B, 80, 0, 102, 0x1111, 103, 0x2222, 104, 0x3333, 105, 0x4444);
                box.WriteEcu(ecu);

                repro.Run(Complete);

                // Two prompts come before the success message: ignition on before the first
                // connect, and off then on before the reconnect.
                Assert.Equal(new[] { "Please Start the ECU.(IGN ON)", "Please Restart the ECU.(IGN OFF → ON)", Complete }, repro.Dialogs.Texts);
                // Row 1 never gets a text for this ECU, and rows 2 and 7 both show the id 1A2B.
                Assert.Equal(new[] { "0:OK", "2:1A2B", "3:OK", "4:OK", "5:OK", "6:OK", "7:1A2B" }, repro.RowTexts);
                // The CSV's first line is a header; column 8 of each later line holds one word in
                // hex, taken in line order as word 0, 1, 2 and so on.
                int[] csv = File.ReadAllLines(Path.Combine(box.Folder, "Ship", "1A2B.csv")).Skip(1).Select(l => Convert.ToInt32(l.Split(',')[7], 16)).ToArray();
                // The expected ECU equals the CSV except words 102 to 105, which keep the values
                // the ECU had before the run.
                int[] expected = csv.Select((w, i) => i >= 102 && i <= 105 ? ecu[i] : w).ToArray();
                Assert.Equal(expected, box.ReadEcu());
                Assert.True(repro.Idle);
                // The connect row is blank again once the run has ended.
                Assert.Equal("", Private.Get<TextBox>(repro.Form, "txbConnect_Rslt").Text);
            }
        }

        [Fact]
        public void StartRepro_LastEntry_ZeroesTheSensorCheckArea()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                // For 3C4D, the last table entry, the final ECU must equal this image except that
                // words 90 to 101 are zero.
                int[] ecu = Sandbox.Image(2, 0x3C4D, 80, 0xAA55);
                box.WriteEcu(ecu);

                repro.Run(Complete);

                Assert.Contains("7:3C4D", repro.RowTexts);
                Assert.Equal(ecu.Select((w, i) => i >= 90 && i <= 101 ? 0 : w).ToArray(), box.ReadEcu());
            }
        }

        [Fact]
        public void StartRepro_NoEcu_EndsWithConnectionError()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                repro.Run("An Error Occurred on Connection.");

                // With no ECU the read row shows NG and the error is also written to the log.
                Assert.Contains("2:NG", repro.RowTexts);
                Assert.EndsWith("Error:An Error Occurred on Connection.", ErrorLog().Last());
            }
        }

        [Fact]
        public void StartRepro_EcuNotInTableOrItsCsvShort_WritesNothing()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                int[] ecu = Sandbox.Image(2, 0x9999);
                box.WriteEcu(ecu);

                repro.Run("Connected ECU is Not Covered.");

                Assert.Contains("2:9999", repro.RowTexts);
                // An id with no table entry ends the run before the write row gets a text, and the
                // ECU is left as it was.
                Assert.DoesNotContain(repro.RowTexts, t => t.StartsWith("3:"));
                Assert.Equal(ecu, box.ReadEcu());

                string csv = Path.Combine(box.Folder, "Ship", "1A2B.csv");
                // Cutting 1A2B.csv to its first 50 lines makes it too short to be read as an
                // image.
                File.WriteAllLines(csv, File.ReadAllLines(csv).Take(50));
                ecu = Sandbox.Image(2, 0x1A2B);
                box.WriteEcu(ecu);

                repro.Run("Failed To Read Data From the EEPROM Data File.");

                // The last command OdsCom ran is still a read, and half a second later the ECU is
                // unchanged, so nothing was written after the failure.
                Assert.Equal(CommandType.EEPROM_COMM_READ, repro.OdsCom.OdsCom_GetCmdType());
                Thread.Sleep(500);
                Assert.Equal(ecu, box.ReadEcu());
            }
        }

        [Fact]
        public void StartRepro_WrittenImageFailsCheck_RewritesUpToRetryCount()
        {
            using (Sandbox box = new Sandbox())
            {
                box.SetSetting("RetryCount", "2");
                string csv = Path.Combine(box.Folder, "Ship", "1A2B.csv");
                // Replacing every ",AA55" with ",0000" in the CSV makes each written image fail
                // the check.
                File.WriteAllText(csv, File.ReadAllText(csv).Replace(",AA55", ",0000"));
                using (Repro repro = new Repro(new Dialogs()))
                {
                    box.WriteEcu(Sandbox.Image(2, 0x1A2B));

                    repro.Run("Failed To Matching the Wrote EEPROM Data.");

                    // With RetryCount 2 the write and check run three times, the first try and two
                    // retries, and the reconnect row never shows OK.
                    Assert.Equal(3, repro.RowTexts.Count(t => t == "4:NG"));
                    Assert.Equal(3, repro.RowTexts.Count(t => t == "3:OK"));
                    Assert.DoesNotContain("5:OK", repro.RowTexts);
                    Assert.EndsWith("Error:Failed To Matching the Wrote EEPROM Data.", ErrorLog().Last());
                }
            }
        }

        [Fact]
        public void StartRepro_EcuOffAtReconnect_EndsBeforeZeroReset()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                box.WriteEcu(Sandbox.Image(2, 0x1A2B));
                // The ECU stays off after the restart that the dialog asks for.
                repro.Dialogs.On("Please Restart the ECU.(IGN OFF → ON)", () => File.Delete(box.EcuFile));

                repro.Run("Failed To Establish Connection.");
                // The pause and DoEvents let pending timer ticks and form work run before
                // tmrConnChk is checked to be stopped.
                Thread.Sleep(300);
                Application.DoEvents();

                Assert.Equal(new[] { "Please Start the ECU.(IGN ON)", "Please Restart the ECU.(IGN OFF → ON)", "Failed To Establish Connection." }, repro.Dialogs.Texts);
                // The reconnect row's NG is the last text set, so the zero reset row was never
                // reached.
                Assert.Equal("5:NG", repro.RowTexts.Last());
                Assert.False(Private.Get<System.Windows.Forms.Timer>(repro.Form, "tmrConnChk").Enabled);
            }
        }

        [Fact]
        public void StartRepro_EcuLostDuringZeroReset_RetriesThenFails()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                box.WriteEcu(Sandbox.Image(2, 0x1A2B));
                // The ECU is switched off once the zero reset is under way.
                OdsCom odsCom = repro.OdsCom;
                Thread unplug = new Thread(() =>
                {
                    while (odsCom.OdsCom_GetCmdType() != CommandType.EEPROM_COMM_ZERO) Thread.Sleep(2);
                    File.Delete(box.EcuFile);
                });
                // As a background thread it cannot keep the test process alive if the zero command
                // never starts.
                unplug.IsBackground = true;
                unplug.Start();

                repro.Run("Failed To Retry Zero-Resetting.Please Try Again from First Step.");

                // The restart prompt appears three times before the final failure, and the zero
                // reset row ends with NG.
                Assert.Equal(3, repro.Dialogs.Texts.Count(t => t == "Failed To Zero-Resetting. Please Restart the ECU again.(IGN OFF → ON)"));
                Assert.DoesNotContain("6:OK", repro.RowTexts);
                Assert.Contains("6:NG", repro.RowTexts);
                Assert.EndsWith("Error:Failed To Retry Zero-Resetting.Please Try Again from First Step.", ErrorLog().Last());
            }
        }

        [Fact]
        public void Closing_DuringRun_IsRefused()
        {
            using (Sandbox box = new Sandbox())
            using (Repro repro = new Repro(new Dialogs()))
            {
                box.WriteEcu(Sandbox.Image(2, 0x1A2B, 80, 0xAA55));
                Private.Get<Button>(repro.Form, "btnStrt").PerformClick();

                // Closing while the run is in progress only shows "Now Reprogramming." and keeps
                // the form open.
                repro.Form.Close();

                Assert.Contains("Now Reprogramming.", repro.Dialogs.Texts);
                Assert.False(repro.Form.IsDisposed);
                // The test waits for the run to end so that disposing the form does not happen in
                // the middle of a run.
                repro.Dialogs.WaitFor(() => repro.Dialogs.Texts.Contains(Complete) && repro.Idle);
            }
        }

        [Fact]
        public void StartRepro_NoDriverLibrary_ShowsDllError()
        {
            // Started as a program from a folder that lacks libDDL2Dll.so; xdotool answers it.
            using (Sandbox box = new Sandbox())
            {
                box.CopyPrograms("libDDL2Dll.so");
                using (var program = Programs.Start(Path.Combine(box.Folder, "ReproOds.exe"), box.Folder))
                {
                    try
                    {
                        // --sync makes xdotool wait until a window titled exactly ODS Repro
                        // exists; only the first id it prints is used.
                        string window = Programs.XDoTool("search --sync --name \"^ODS Repro$\"").Split('\n')[0];
                        Thread.Sleep(1000);
                        string logFile = Path.Combine(box.Folder, "ErrorLog.txt");
                        // Up to 100 rounds, each answering one dialog or clicking Start Repro,
                        // until the log mentions DLL.
                        for (int i = 0; i < 100 && !(File.Exists(logFile) && File.ReadAllText(logFile).Contains("DLL")); i++)
                        {
                            // Each open dialog is answered; with none, Start Repro (at (12, 35) in
                            // the client area, below the menu) is clicked.
                            string dialog = Programs.XDoTool("search --name \"^(Information|Error)$\"");
                            Programs.XDoTool(dialog != "" ? "windowfocus --sync " + dialog.Split('\n')[0] + " key Return" : "mousemove --window " + window + " 100 60 click 1");
                            Thread.Sleep(300);
                        }
                        Assert.EndsWith("Error:Failed To Read the DLL File.", File.ReadAllLines(logFile).Last());
                    }
                    finally
                    {
                        // Killed in finally, so the program does not stay open when an assertion
                        // fails.
                        program.Kill();
                    }
                }
            }
        }
    }
}
