/*
 * Gives the tests an isolated working folder, answers message boxes automatically and reaches the
 * forms' private members by reflection. Sandbox copies Setting.xml and Ship/ from the test output
 * folder into a fresh temp folder, then points the current directory and the DDL2_ECU and WMI_DIR
 * variables at it. All three are process-wide, which is why parallel runs are turned off. Dialogs
 * answers boxes only while messages are pumped, either by a box's own modal loop or by WaitFor.
 * Programs starts the built programs under mono with WMI_DIR set to their folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The forms, the driver stand-in and the working folder are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A working folder like the programs' output folder: Setting.xml, Ship/, an ECU file for the
    /// driver stand-in (DDL2_ECU) and a WMI folder (WMI_DIR).
    /// </summary>
    public sealed class Sandbox : IDisposable
    {
        public static readonly string AppFolder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A new GUID per instance keeps the folders of successive tests apart.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "repro-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor changes it, so Dispose can put it back.
        /// </summary>
        private readonly string previous = Environment.CurrentDirectory;

        public Sandbox(bool withSetting = true)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Ship"));
            // Directory.GetFiles throws when the output folder has no Ship subfolder.
            foreach (string file in Directory.GetFiles(Path.Combine(AppFolder, "Ship")))
            {
                File.Copy(file, Path.Combine(Folder, "Ship", Path.GetFileName(file)));
            }
            // Passing false lets a test start with no Setting.xml at all.
            if (withSetting)
            {
                File.Copy(Path.Combine(AppFolder, "Setting.xml"), Path.Combine(Folder, "Setting.xml"));
            }
            // Relative paths in the programs now resolve inside the sandbox.
            Environment.CurrentDirectory = Folder;
            // ecu.txt does not exist until WriteEcu is called.
            Environment.SetEnvironmentVariable("DDL2_ECU", EcuFile);
            Environment.SetEnvironmentVariable("WMI_DIR", Folder);
        }

        /// <summary>Copies the programs and their files beside the settings, less the one named.</summary>
        public void CopyPrograms(string leaveOut = null)
        {
            // Only top-level files are copied, so Ship/ is left alone. Setting.xml is skipped so
            // the sandbox's copy, possibly edited, stays. File.Copy does not overwrite, so a
            // second call throws.
            foreach (string file in Directory.GetFiles(AppFolder).Where(f => Path.GetFileName(f) != "Setting.xml" && Path.GetFileName(f) != leaveOut))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
        }

        public string EcuFile { get { return Path.Combine(Folder, "ecu.txt"); } }

        public string Setting { get { return Path.Combine(Folder, "Setting.xml"); } }

        /// <summary>An ECU image: word i is i * 0x0101, with the given words set.</summary>
        public static int[] Image(params int[] indexAndValue)
        {
            // Word i starts as i * 0x0101, so word 3 is 0x0303; Image(5, 0x1234) then sets word 5
            // to 0x1234. An odd count of arguments throws on indexAndValue[i + 1].
            int[] words = Enumerable.Range(0, 128).Select(i => (i * 0x0101) & 0xFFFF).ToArray();
            for (int i = 0; i < indexAndValue.Length; i += 2)
            {
                words[indexAndValue[i]] = indexAndValue[i + 1];
            }
            return words;
        }

        public void WriteEcu(int[] words)
        {
            // One word per line as at least four uppercase hex digits; ReadEcu parses the same
            // form back.
            File.WriteAllLines(EcuFile, words.Select(w => w.ToString("X4")));
        }

        public int[] ReadEcu()
        {
            return File.ReadAllLines(EcuFile).Select(l => Convert.ToInt32(l, 16)).ToArray();
        }

        public void SetSetting(string tag, string value)
        {
            string xml = File.ReadAllText(Setting);
            // The start index falls just past the opening tag; for tag "Port" it is the tag's
            // index + 4 + 2. Only the first occurrence is replaced, and a tag with attributes does
            // not match.
            int start = xml.IndexOf("<" + tag + ">") + tag.Length + 2;
            File.WriteAllText(Setting, xml.Substring(0, start) + value + xml.Substring(xml.IndexOf("</" + tag + ">")));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            // A folder still held open is left behind rather than failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Answers every message box on this thread with its first button (OK) and keeps the texts.
    /// An action given for a text runs before that box is answered.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// The form class that Mono's MessageBox.Show displays; its private msgbox_text field holds
        /// the shown text.
        /// </summary>
        private static readonly Type BoxType = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm");
        private static readonly FieldInfo BoxText = BoxType.GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
        public readonly List<string> Texts = new List<string>();

        public Dialogs()
        {
            // This timer ticks on the creating thread's message loop, so it fires while a modal
            // box is up.
            timer.Interval = 30;
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        public Dialogs On(string text, Action action)
        {
            // A later action for the same text replaces the earlier one.
            actions[text] = action;
            return this;
        }

        private void Answer()
        {
            // The list is copied first because answering closes boxes and so changes OpenForms.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == BoxType && f.Visible).ToList())
            {
                string text = (string)BoxText.GetValue(box);
                Texts.Add(text);
                Action action;
                if (actions.TryGetValue(text, out action))
                {
                    // The box is still open here, so the action sees the state at the moment it
                    // appeared.
                    action();
                }
                // Setting DialogResult closes the modal box, and its Show call returns OK.
                box.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>Pumps messages until the condition holds; fails after the time limit.</summary>
        public void WaitFor(Func<bool> condition, int seconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out; dialogs: " + string.Join(" | ", Texts));
                // Pumping lets the timer tick and any form started by the test do its work.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>Reaches the private members of the forms, as the designer's events do.</summary>
    public static class Private
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object target, string name)
        {
            // Throws NullReferenceException when the field is not found, for example a private
            // field of a base class.
            return (T)Field(target.GetType(), name).GetValue(target);
        }

        public static T GetStatic<T>(Type type, string name)
        {
            return (T)Field(type, name).GetValue(null);
        }

        public static void Set(object target, string name, object value)
        {
            Field(target.GetType(), name).SetValue(target, value);
        }

        public static void SetStatic(Type type, string name, object value)
        {
            Field(type, name).SetValue(null, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            try
            {
                // GetMethod throws AmbiguousMatchException when the name is overloaded.
                return target.GetType().GetMethod(name, All).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping lets a test assert on the exception the method itself threw.
                throw e.InnerException;
            }
        }

        private static FieldInfo Field(Type type, string name)
        {
            return type.GetField(name, All);
        }
    }

    /// <summary>Starts programs under Mono, as the README does.</summary>
    public static class Programs
    {
        public static Process Start(string exe, string folder)
        {
            // Quoting keeps a path with spaces as one argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
            info.WorkingDirectory = folder;
            // Must be false for EnvironmentVariables to apply and for output redirection to work.
            info.UseShellExecute = false;
            info.EnvironmentVariables["WMI_DIR"] = folder;
            return Process.Start(info);
        }

        /// <summary>Runs xdotool with the arguments, for 30 s at most, and returns what it printed.</summary>
        public static string XDoTool(string args)
        {
            ProcessStartInfo info = new ProcessStartInfo("timeout", "30 xdotool " + args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                // Output is read before waiting, so a full pipe cannot block the child while we
                // wait on it.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }
    }
}
