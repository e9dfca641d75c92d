/*
 * Runs as a hidden tray application that watches for a configured USB serial cable and launches
 * ReproOds.exe when one is present. The constructor reads Setting.xml into the static cable list
 * and exits if that fails, then does a first check; afterwards each WM_DEVICECHANGE message starts
 * a background ThreadTask unless one is still running. Both paths call CheckDevName, which
 * searches WMI Plug and Play device names for any configured cable name and returns the COM
 * number, then store that number minus one back into Setting.xml and start the tool. The cable
 * list must be loaded before CheckDevName runs, because it is read there without a null check.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.ServiceProcess;
using System.Xml;

namespace WindowsFormsApplication39
{
    public partial class Form1 : Form
    {
        // 定数などを定義---------------------------------------------------------------
        // デバイスが接続・切り離しされた時に発生するメッセージ
        private const int WM_DEVICECHANGE = 537;
        // ウィンドウの最小化が押された時に起こるメッセージ
        private const int WM_SYSCOMMAND = 0x0112;
        // 最小化のコード
        private IntPtr SC_MINIMIZE = (IntPtr)0xF020;

        // デバイス名（prolific PL-2303 USB serial port)
        private const string strUSB_SERIAL_DEVICENAME = "USB Serial Port";
        // XMLファイル名
        private const string constrSettingXMLName = @"Setting.xml";
        /// <summary>
        /// Tag of the element in Setting.xml whose text SaveLatestPortNum replaces with the
        /// zero-based port index.
        /// </summary>
        private const string constrSettingXML_Port_Tag = "PortNumberIdx";
        // エラーメッセージ
        private const string constrErrMsg_Read = "Failed to read the Setting File.\r\nPlease check your directly.";

        /// <summary>
        /// Cable list filled by ReadAndSetXMLInfo_SETTING during construction and read by
        /// CheckDevName on both the UI thread and worker threads; it is written only in the
        /// constructor, before any worker can start.
        /// </summary>
        private static sAPL_SETTING _sAPLSETTING;

        public struct sAPL_SETTING
        {
            /// <summary>
            /// One entry per cable element in the settings file, in file order; CheckDevName checks
            /// each device against all entries, and the first device in WMI order that matches any
            /// entry wins.
            /// </summary>
            public sSETTING_CABLELIST[] CableList;
        }

        public struct sSETTING_CABLELIST
        {
            public string strID;
            /// <summary>
            /// Matched as a case-insensitive substring of each device's Name.
            /// </summary>
            public string strCableName;
        }

        // 子スレッド
        private Thread thObservePort;

        public Form1()
        {
            // The designer code creates the tray icon and its menu here, so the icon exists even
            // when the steps below exit the process.
            InitializeComponent();

            // A failed read leaves no usable cable list, so the app shows the error and ends
            // instead of running.
            if (!ReadSettingXML())
            {
                System.Windows.Forms.MessageBox.Show(constrErrMsg_Read, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Environment.Exit ends the process at once, before the form is ever shown.
                System.Environment.Exit(0);
            }

            // Checks once at startup, so a cable already plugged in before launch is handled
            // without waiting for a device change message.
            int Ret = CheckDevName();

            // Zero means no configured cable was found or its name could not be parsed; for
            // example, COM3 returns 3, and index 2 is stored.
            if (Ret != 0)
            {
                SaveLatestPortNum(Ret - 1);

                // ---------------------------------------------------
                // ログインユーザ権限(ローカルAdmin)にて実施する処理
                // ---------------------------------------------------
                var startInfo = new ProcessStartInfo();
                // Shell execution with the runas verb asks Windows to start ReproOds.exe elevated,
                // which brings up the elevation prompt.
                startInfo.UseShellExecute = true;
                startInfo.FileName = "ReproOds.exe";
                startInfo.Verb = "runas";

                try
                {
                    // Vista以降のOSの場合
                    if (IsAfterVistaOS())
                    {
                        // Process.Start can return null when no new process is started; disposing
                        // releases only the Process object, and the started tool keeps running.
                        Process.Start(startInfo)?.Dispose();
                    }
                    else
                    {
                        // Vista以前のOSの場合
                        Process.Start("ReproOds.exe")?.Dispose();
                    }
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    // Win32Exception covers failures such as a missing file or a declined
                    // elevation prompt; the message goes only to the console.
                    Console.WriteLine("起動しませんでした: " + e.Message);
                }
            }
        }

        /// <summary>
        /// ウィンドウメッセージが処理される度に呼び出し
        /// </summary>
        /// <param name="m">Windowからのメッセージ</param>
        protected override void WndProc(ref Message m)
        {
            // メッセージを取得
            // 最小化を押された場合
            if (m.Msg == WM_SYSCOMMAND && m.WParam == SC_MINIMIZE)
            {
                // フォームが最小化された時、非表示にする
                Hide(); // 非表示にする
            }
            // デバイスが接続・切り離しされた時
            else if (m.Msg == WM_DEVICECHANGE)
            {
                // A new worker is made only when none exists or the previous one has finished, so
                // notifications that arrive while a check runs are dropped rather than queued.
                if (thObservePort != null)
                {
                    if (!thObservePort.IsAlive)
                    {
                        thObservePort = new Thread(new ThreadStart(ThreadTask));
                        // Background threads do not keep the process alive after Application.Exit
                        // ends the UI.
                        thObservePort.IsBackground = true;
                        // This sleep runs on the UI thread, so the check starts at least a second
                        // after the notification and the message loop is blocked meanwhile.
                        Thread.Sleep(1000);
                        thObservePort.Start();

                        System.Diagnostics.Trace.WriteLine("Thread Wake.");
                    }
                }
                else
                {
                    thObservePort = new Thread(new ThreadStart(ThreadTask));
                    thObservePort.IsBackground = true;
                    Thread.Sleep(1000);
                    thObservePort.Start();

                    System.Diagnostics.Trace.WriteLine("Thread Wake.");
                }
            }
            else
            {
                // Minimize and device change messages return above without reaching base.WndProc;
                // all other messages get default handling.
                base.WndProc(ref m);
            }
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Hiding the tray icon before exiting keeps it from lingering in the notification
            // area.
            notifyIcon1.Visible = false;

            Application.Exit();
        }

        /// <summary>
        /// Worker body started from WndProc; it repeats the constructor's check, save and launch
        /// sequence on a background thread.
        /// </summary>
        private void ThreadTask()
        {
            int Ret = CheckDevName();

            if (Ret != 0)
            {
                // Same index rule as the constructor: the stored value is the COM number minus
                // one.
                SaveLatestPortNum(Ret - 1);

                // ---------------------------------------------------
                // ログインユーザ権限(ローカルAdmin)にて実施する処理
                // ---------------------------------------------------
                var startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.FileName = "ReproOds.exe";
                startInfo.Verb = "runas";

                try
                {
                    // Vista以降のOSの場合
                    if(IsAfterVistaOS())
                    {
                        Process.Start(startInfo)?.Dispose();
                    }
                    else
                    {
                        // Vista以前のOSの場合
                        Process.Start("ReproOds.exe")?.Dispose();
                    }
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    Console.WriteLine("起動しませんでした: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Rewrites Setting.xml with nIdx as the text of the PortNumberIdx element. The first
        /// element with that tag anywhere in the document is taken, but ReplaceChild needs it to be
        /// a direct child of the root; if it is missing or nested deeper, the call throws, the
        /// exception is only traced, and the file is left unchanged.
        /// </summary>
        private void SaveLatestPortNum(int nIdx)
        {
            System.Xml.XmlDocument Sxml = new System.Xml.XmlDocument();
            System.Xml.XmlElement PortNumElem;
            System.Xml.XmlText PortNumText;
            System.Xml.XmlElement DefaultElem;
            string strSettingXML = constrSettingXMLName;

            try
            {
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched while loading.
                Sxml.XmlResolver = null;
                Sxml.Load(strSettingXML);
                DefaultElem = Sxml.DocumentElement;

                XmlNodeList oldPortList = DefaultElem.GetElementsByTagName(constrSettingXML_Port_Tag);

                PortNumElem = Sxml.CreateElement(constrSettingXML_Port_Tag);
                PortNumText = Sxml.CreateTextNode(nIdx.ToString());
                PortNumElem.AppendChild(PortNumText);

                DefaultElem.ReplaceChild(PortNumElem, oldPortList.Item(0));

                // Save overwrites the same relative path that was loaded, so both depend on the
                // process's current directory.
                Sxml.Save(strSettingXML);
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the COM port number of the first Plug and Play device whose name contains any
        /// configured cable name, or 0 when nothing matches, the cable list is empty, or any step
        /// throws.
        /// </summary>
        private int CheckDevName()
        {
            int Value = 0;

            try
            {
                // 名前を出力
                using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity"))
                using (ManagementObjectCollection moc = search.Get())
                foreach (ManagementObject mo in moc)
                {
                    // 名前のないデバイスは対象外
                    if (mo["Name"] == null)
                    {
                        // Devices without a name cannot match a cable name, so they are skipped
                        // before ToString is called on the name.
                        continue;
                    }
                    Trace.WriteLine(mo["Name"].ToString());

                    for (int nIdx = 0; nIdx < _sAPLSETTING.CableList.Length; nIdx++)
                    {
                        if (mo["Name"].ToString().IndexOf(_sAPLSETTING.CableList[nIdx].strCableName, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            string strTemp = mo["Name"].ToString();
                            // Worked example: "USB Serial Port (COM4)" gives interval 16 and
                            // strTemp2 "(COM4)", then "COM4", then "4", so 4 is returned. A name
                            // without "(" makes IndexOf return -1, Substring throws, and the catch
                            // below returns 0.
                            int interval = strTemp.IndexOf("(");
                            string strTemp2 = strTemp.Substring(interval, strTemp.Length - interval);
                            strTemp2 = strTemp2.Replace("(", "");
                            strTemp2 = strTemp2.Replace(")", "");
                            strTemp2 = strTemp2.Replace("COM", "");

                            // int.Parse throws if anything besides the number is left, such as
                            // text after the closing parenthesis, and that case also ends in 0.
                            Value = int.Parse(strTemp2);

                            // Returning inside the using blocks still disposes the collection and
                            // the searcher.
                            return Value;
                        }
                    }
                }

            }
            catch (System.Exception e)
            {
                // Any failure, including WMI errors, is only traced; the whole search stops there
                // and 0 is returned.
                Trace.WriteLine(e.Message);
            }

            return Value;
        }

        /// <summary>
        /// XMLファイル読み込み(COMポートの設定、ジョブ履歴)
        /// </summary>
        /// <returns>処理可否</returns>
        private bool ReadSettingXML()
        {
            // Becomes true only when the file opens, deserializes and its cable list is copied;
            // any exception leaves it false.
            bool bRetValue = false;
            string strSettingXMLname = constrSettingXMLName;

            // FileMode.Open throws when the file does not exist, so fs stays null and the finally
            // block has nothing to close.
            System.IO.FileStream fs = null;
            try
            {
                // ファイルストリームを開く
                fs = new System.IO.FileStream(strSettingXMLname, System.IO.FileMode.Open);
                // XMLシリアライズにポインタを指す
                System.Xml.Serialization.XmlSerializer Seris = new System.Xml.Serialization.XmlSerializer(typeof(XMLConstructure.SettingXMLParser.SETTING));
                // XMLファイルの中身を解析(デシリアライズ)
                XMLConstructure.SettingXMLParser.SETTING SetSetting = Seris.Deserialize(fs) as XMLConstructure.SettingXMLParser.SETTING;

                // A null result from the as cast or a missing cable element throws inside
                // ReadAndSetXMLInfo_SETTING, which rethrows, so the read counts as failed.
                ReadAndSetXMLInfo_SETTING(SetSetting);

                bRetValue = true;
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.StackTrace);
            }
            finally
            {
                // ファイルを開いた場合は
                if (fs != null)
                {
                    // ファイルを閉じる
                    fs.Close();
                    fs.Dispose();
                }
            }
            return bRetValue;
        }

        /// <summary>
        /// 設定情報XMLファイルから読み取ったデータをクラスに格納する(生データ読み込み)
        /// </summary>
        /// <param name="SettingInf">XMLファイルの中身</param>
        private void ReadAndSetXMLInfo_SETTING(XMLConstructure.SettingXMLParser.SETTING SettingInf)
        {
            // Replaces the static cable list with a fresh array copied from the deserialized
            // settings; an empty cable list gives a zero-length array, and then CheckDevName never
            // matches.
            int i;
            int nLen = 0;

            try
            {
                // 設定格納用ストラクチャを初期化
                _sAPLSETTING = new sAPL_SETTING();

                // 配列数を代入
                nLen = SettingInf._CableList._Cable.Length;

                // 設定数計算
                _sAPLSETTING.CableList = new sSETTING_CABLELIST[nLen];

                for (i = 0; i < nLen; i++)
                {
                    _sAPLSETTING.CableList[i].strID = SettingInf._CableList._Cable[i].CableID;
                    _sAPLSETTING.CableList[i].strCableName = SettingInf._CableList._Cable[i].CableName;
                }
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.StackTrace);
                // Rethrowing lets ReadSettingXML report failure instead of going on with a partial
                // or missing list.
                throw;
            }
        }

        /// <summary>
        /// Returns true only for an NT platform with major version 6 or above. Every other
        /// platform or version returns false and only writes a console line.
        /// </summary>
        private bool IsAfterVistaOS()
        {
            // The Win32Windows branch and unknown platforms leave this false; only the NT branch
            // can set it to true.
            bool RetValue = false;
            // OSの情報を取得
            OperatingSystem os = Environment.OSVersion;

            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    {
                        // Windows 95 以降
                        Console.WriteLine("OSは Windows 95 以降です。");
                        if (os.Version.Major >= 4)
                        {
                            switch (os.Version.Minor)
                            {
                                case 0:
                                    Console.WriteLine("OSは Windows 95 です。");
                                    break;
                                case 10:
                                    Console.WriteLine("OSは Windows 98 です。");
                                    break;
                                case 90:
                                    Console.WriteLine("OSは Windows Me です。");
                                    break;
                            }
                        }
                        break;
                    }

                case PlatformID.Win32NT:
                    {
                        // Windows NT 以降
                        Console.WriteLine("OSは Windows NT 以降です。");
                        switch (os.Version.Major)
                        {
                            case 3:
                                // Windows NT 3.x
                                switch (os.Version.Minor)
                                {
                                    case 0:
                                        Console.WriteLine("OSは Windows NT 3 です。");
                                        break;
                                    case 1:
                                        Console.WriteLine("OSは Windows NT 3.1 です。");
                                        break;
                                    case 5:
                                        Console.WriteLine("OSは Windows NT 3.5 です。");
                                        break;
                                    case 51:
                                        Console.WriteLine("OSは Windows NT 3.51 です。");
                                        break;
                                }
                                break;
                            case 4:
                                // Windows NT 4.0
                                if (os.Version.Minor == 0)
                                {
                                    Console.WriteLine("OSは Windows NT 4.0 です。");
                                }
                                break;
                            case 5:
                                // Windows 2000以降
                                switch (os.Version.Minor)
                                {
                                    case 0:
                                        Console.WriteLine("OSは Windows 2000 です。");
                                        break;
                                    case 1:
                                        Console.WriteLine("OSは Windows XP です。");
                                        break;
                                    case 2:
                                        Console.WriteLine("OSは Windows Server 2003 です。");
                                        break;
                                }
                                break;
                            // This branch and the default set the result. The minor-version switch
                            // below only prints a line.
                            case 6:
                                // Vister以降
                                RetValue = true;
                                switch (os.Version.Minor)
                                {
                                    case 0:
                                        Console.WriteLine("OSは Windows Vista");
                                        Console.WriteLine(" または Windows Server 2008 です。");
                                        break;
                                    case 1:
                                        Console.WriteLine("OSは Windows 7");
                                        Console.WriteLine(" または Windows Server 2008 R2 です。");
                                        break;
                                }
                                break;
                            default:
                                // Windows 10 以降
                                RetValue = (os.Version.Major > 6);
                                break;
                        }

                        break;
                    }

                default:
                    {
                        Console.WriteLine("（不明）");
                        break;
                    }
            }

            return RetValue;
        }
    }
};
