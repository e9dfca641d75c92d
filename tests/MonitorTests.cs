/*
 * Exercises the tray monitor Form1: single-copy start, setting errors, cable lookup from
 * Win32_PnPEntity.txt, starting ReproOds, device-change scans, minimising and tray exit. Some
 * tests run the monitor as a separate process copied into a Sandbox and inspect its windows with
 * xdotool; others construct Form1 in the test process and reach its private members through
 * Private. Any ReproOds the monitor starts is found through /proc and killed so that no process
 * outlives a test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WindowsFormsApplication39;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tray monitor's jobs, through Form1 as Program.Main starts it, on the WMI stand-in.
    /// </summary>
    public class MonitorTests
    {
        /// <summary>
        /// The Windows message number for a device change (0x0219), sent to Form1 by
        /// DeviceChange_ScansOnAThreadAndStartsReproOds.
        /// </summary>
        private const int WM_DEVICECHANGE = 537;

        /// <summary>A sandbox that also holds the programs, so that ./ReproOds.exe can start.</summary>
        private static Sandbox WithPrograms(bool withSetting = true)
        {
            Sandbox box = new Sandbox(withSetting);
            box.CopyPrograms();
            return box;
        }

        /// <summary>
        /// The monitor, copied as Monitor.exe: this test process has loaded ObservingODSRepro.exe,
        /// which under Mono counts as a copy of the program already running.
        /// </summary>
        private static string Monitor(Sandbox box)
        {
            string monitor = Path.Combine(box.Folder, "Monitor.exe");
            // The config is copied under the new name as well, since .NET looks for <exe>.config
            // beside the executable by its own file name.
            File.Copy(Path.Combine(Sandbox.AppFolder, "ObservingODSRepro.exe"), monitor);
            File.Copy(Path.Combine(Sandbox.AppFolder, "ObservingODSRepro.exe.config"), monitor + ".config");
            return monitor;
        }

        /// <summary>
        /// Waits a little for a started ReproOds and ends it; false when none started. Mono names
        /// every managed process mono-sgen, so it is found by its command line.
        /// </summary>
        private static bool ReproOdsStarted()
        {
            int[] started = new int[0];
            // Up to 30 polls 100 ms apart, so about three seconds, stopping at the first poll that
            // finds a match.
            for (int i = 0; i < 30 && started.Length == 0; i++)
            {
                Thread.Sleep(100);
                // Numeric /proc entries are process ids; a process is passed over when reading its
                // cmdline throws an IOException, for example because it ended after the listing.
                started = Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit)).Select(int.Parse)
                    .Where(pid => { try { return File.ReadAllText("/proc/" + pid + "/cmdline").Contains("ReproOds.exe"); } catch (IOException) { return false; } })
                    .ToArray();
            }
            foreach (int pid in started)
            {
                using (Process p = Process.GetProcessById(pid))
                {
                    // Every match is killed and waited for, so a started ReproOds cannot be found
                    // again by a later test.
                    p.Kill();
                    p.WaitForExit();
                }
            }
            return started.Length > 0;
        }

        private static void Send(Form1 form, int msg, int wParam)
        {
            // The message carries the form's real window handle and is handed straight to the
            // private WndProc, without going through a message queue.
            Message m = Message.Create(form.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
            Private.Call(form, "WndProc", m);
        }

        [Fact]
        public void Start_SecondCopyExitsSilently()
        {
            using (Sandbox box = WithPrograms())
            {
                string monitor = Monitor(box);
                // The copy already running: the program itself, then any process of its name.
                string named = Path.Combine(box.Folder, "Monitor");
                // A copy of /bin/sleep named Monitor gives a running process that has the
                // monitor's name but is not the monitor, for the second pass.
                File.Copy("/bin/sleep", named);
                // Each pass kills its first process in finally, so the second pass starts with
                // neither process running.
                foreach (Func<Process> startFirst in new Func<Process>[] { () => Programs.Start(monitor, box.Folder), () => Process.Start(named, "60") })
                {
                    using (Process first = startFirst())
                    {
                        try
                        {
                            // Three seconds give the first process time to come up before the
                            // second copy looks for it.
                            Thread.Sleep(3000);
                            using (Process second = Programs.Start(monitor, box.Folder))
                            {
                                Assert.True(second.WaitForExit(20000));
                                Assert.Equal(0, second.ExitCode);
                            }
                            Assert.False(first.HasExited);
                            // An empty xdotool search means no window titled exactly Error is
                            // open, so the second copy ended with code 0 and no message while the
                            // first kept running.
                            Assert.Equal("", Programs.XDoTool("search --name \"^Error$\""));
                        }
                        finally
                        {
                            first.Kill();
                        }
                    }
                }
            }
        }

        [Fact]
        public void Start_MissingOrBrokenSetting_ShowsErrorAndEnds()
        {
            // null leaves the setting file absent; the other text is a setting whose RetryCount is
            // not a number.
            foreach (string setting in new[] { null, "<SETTING><RetryCount>three</RetryCount></SETTING>" })
            {
                using (Sandbox box = WithPrograms(withSetting: false))
                {
                    if (setting != null)
                    {
                        File.WriteAllText(box.Setting, setting);
                    }
                    using (Process monitor = Programs.Start(Monitor(box), box.Folder))
                    {
                        try
                        {
                            string dialog = Programs.XDoTool("search --sync --name \"^Error$\"");
                            Assert.NotEqual("", dialog);
                            // The monitor is still running while its dialog is open; it is
                            // expected to end only after OK.
                            Assert.False(monitor.HasExited);
                            // OK is pressed until the dialog takes it.
                            for (int i = 0; i < 20 && !monitor.WaitForExit(1000); i++)
                            {
                                // Only the first window id of the search result is focused, and
                                // Return presses the dialog's default button.
                                Programs.XDoTool("windowfocus --sync " + dialog.Split('\n')[0] + " key Return");
                            }
                            Assert.True(monitor.HasExited);
                            Assert.Equal(0, monitor.ExitCode);
                        }
                        finally
                        {
                            if (!monitor.HasExited) monitor.Kill();
                        }
                    }
                }
            }
        }

        [Fact]
        public void Start_ReadsCablesAndRunsInTheTray()
        {
            using (Sandbox box = new Sandbox())
            using (Form1 form = new Form1())
            {
                // Constructing Form1 loads the static _sAPLSETTING; Single also fails if the list
                // holds more than one cable.
                Form1.sAPL_SETTING setting = Private.GetStatic<Form1.sAPL_SETTING>(typeof(Form1), "_sAPLSETTING");
                Assert.Equal("USB Serial Port", setting.CableList.Single().strCableName);
                Assert.True(Private.Get<NotifyIcon>(form, "notifyIcon1").Visible);
                Assert.Equal("終了", Private.Get<ToolStripMenuItem>(form, "toolStripMenuItem1").Text);
            }
        }

        [Fact]
        public void Start_CableFound_SavesPortAndStartsReproOds()
        {
            using (Sandbox box = WithPrograms())
            {
                // A device without a name is passed over.
                File.WriteAllText(Path.Combine(box.Folder, "Win32_PnPEntity.txt"), "Name=Communications Port (COM1)\nDeviceID=ROOT\\UNNAMED\nName=USB Serial Port (COM3)\n");
                using (Form1 form = new Form1())
                {
                    // The saved index is the COM number less one, so COM3 is saved as 2.
                    Assert.Contains("<PortNumberIdx>2</PortNumberIdx>", File.ReadAllText(box.Setting));
                    Assert.True(ReproOdsStarted());
                }
            }
        }

        [Fact]
        public void ReproOds_StartsElevatedFromVistaOn()
        {
            // The Windows version, as Environment.OSVersion gives it under Mono.
            FieldInfo os = typeof(Environment).GetField("os", BindingFlags.Static | BindingFlags.NonPublic);
            using (Sandbox box = new Sandbox())
            using (Form1 form = new Form1())
            {
                try
                {
                    // Major 5 is before Vista and 6 is Vista itself, so IsAfterVistaOS must be
                    // true from 6 on, including 10.
                    foreach (int major in new[] { 5, 6, 10 })
                    {
                        os.SetValue(null, new OperatingSystem(PlatformID.Win32NT, new Version(major, 0)));
                        Assert.Equal(major >= 6, (bool)Private.Call(form, "IsAfterVistaOS"));
                    }
                }
                finally
                {
                    // The field is set back to null in finally so that the forced versions do not
                    // stay in place after this test.
                    os.SetValue(null, null);
                }
            }
        }

        [Fact]
        public void Start_NoMatchingDevice_NothingWrittenOrStarted()
        {
            using (Sandbox box = WithPrograms())
            {
                string before = File.ReadAllText(box.Setting);
                File.WriteAllText(Path.Combine(box.Folder, "Win32_PnPEntity.txt"), "Name=Communications Port (COM1)\n");
                using (Form1 form = new Form1())
                {
                    // The whole setting text must be unchanged and no ReproOds may appear within
                    // the three-second wait, because the only device listed has no matching cable
                    // name.
                    Assert.Equal(before, File.ReadAllText(box.Setting));
                    Assert.False(ReproOdsStarted());
                }
            }
        }

        [Fact]
        public void DeviceChange_ScansOnAThreadAndStartsReproOds()
        {
            using (Sandbox box = WithPrograms())
            using (Form1 form = new Form1())
            {
                // The cable is plugged in after the start; its name differs in case.
                File.WriteAllText(Path.Combine(box.Folder, "Win32_PnPEntity.txt"), "Name=usb serial port (COM3)\n");

                Send(form, WM_DEVICECHANGE, 7);

                // thObservePort holds the scan thread the message started; as a background thread
                // it cannot keep the process alive.
                Thread scan = Private.Get<Thread>(form, "thObservePort");
                Assert.True(scan.IsBackground);
                // Join waits up to ten seconds for the scan to finish before the setting file is
                // read.
                Assert.True(scan.Join(10000));
                Assert.Contains("<PortNumberIdx>2</PortNumberIdx>", File.ReadAllText(box.Setting));
                Assert.True(ReproOdsStarted());
            }
        }

        [Fact]
        public void Minimize_HidesTheForm()
        {
            using (Sandbox box = new Sandbox())
            using (Form1 form = new Form1())
            {
                form.Show();

                // Form1 is expected to hide itself, not merely minimise, on this message.
                Send(form, 0x0112, 0xF020);

                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void TrayExit_HidesIconAndEndsTheProgram()
        {
            using (Sandbox box = new Sandbox())
            {
                Form1 form = null;
                bool iconVisible = true;
                // Run as Program.Main runs it, on a thread of its own.
                Thread program = new Thread(() =>
                {
                    form = new Form1();
                    // Clicking the menu item from Shown makes the click arrive only after
                    // Application.Run has shown the form.
                    form.Shown += (s, e) => Private.Get<ToolStripMenuItem>(form, "toolStripMenuItem1").PerformClick();
                    Application.Run(form);
                    // Read after Application.Run returns, so it records the icon's state once the
                    // program has ended.
                    iconVisible = Private.Get<NotifyIcon>(form, "notifyIcon1").Visible;
                });
                // Windows Forms needs an STA thread, as Program.Main gets through [STAThread].
                program.SetApartmentState(ApartmentState.STA);
                program.Start();

                Assert.True(program.Join(20000));
                Assert.False(iconVisible);
                // form is read on the test thread only after Join, so the value the program thread
                // assigned is visible here.
                Assert.True(form.IsDisposed);
            }
        }
    }
}
