/*
 * Runs a fixed EEPROM rewrite sequence on an ECU through one OdsCom object and shows each step's
 * result in a row on the form. The Start button opens communication and starts a read. A 100 ms
 * timer then polls OdsCom's command type and execution status, and each completion starts the next
 * step: look up the read ID in the definition table, build the write image from a CSV or from
 * OdsCom's write data, write, check the written ID, reconnect after an ECU restart, zero reset,
 * and read again. The button handler, ReproSequence and the timer handler share the current step
 * in _ReproStep, the static retry counters and the expected ID. Every error goes through
 * ErrHandling, which logs the message and returns the form to its idle state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using LibFile;
using LibTool;
using Microsoft.VisualBasic.FileIO;
using DrvVi2Api;
using static XMLConstructure.SettingXMLParser;

namespace ReproOds
{
    public partial class frmMain : Form
    {
        // 処理内容
        #region[Information]
        // ２重書込エラー対策を施したODS書込み専用Appです。
        #endregion

        #region [定義]

        // Define Const
        #region[Define Const]
        private const long conlngBufferSizeMax = 128;

        /// <summary>
        /// Relative path, so it resolves against the process's current directory; the ECU ID
        /// definition table is loaded from here by the constructor.
        /// </summary>
        private const string constrXMLFilePath = @"Ship\CKROMID4_Target.xml";
        /// <summary>
        /// Prefix put before each definition entry's data file name to form the CSV path, for
        /// example "Ship\" + "name.csv" gives "Ship\name.csv".
        /// </summary>
        private const string constrCSVFilePath = @"Ship\";
        private const string constrCSV_Ext = @".csv";

        /// <summary>
        /// Appended directly to the folder returned by Tool.GetAppFolder in OutputErrorLog.
        /// </summary>
        private const string constrErrLogName = "ErrorLog.txt";
        /// <summary>
        /// Read at startup by ReadSettingXML and rewritten by SaveLatestPortNum whenever the port
        /// selection changes; relative to the current directory.
        /// </summary>
        private const string constrSettingXMLName = "Setting.xml";

        /// <summary>
        /// Folder that OutPutEEPDATAFILE creates when it is absent and then writes its data CSVs
        /// into.
        /// </summary>
        private const string constrResultFolderName = "Result";

        // SettingXML
        private const string constrSettingXML_Port_Tag = "PortNumberIdx";

        // エラーメッセージ
        private const string constrErrMsg_CommSetErr_J = "通信の確立に失敗しました.";
        /// <summary>
        /// Japanese message texts; each one has an English counterpart with the same name ending in
        /// _E below.
        /// </summary>
        private const string constrErrMsg_CommErr_J = "通信エラーが発生しました.";
        private const string constrErrMsg_RetryErr_J = "既定回数の書込みリトライに失敗しました.";
        private const string constrErrMsg_TargetErr_J = "接続中のECUが対象外です.";
        private const string constrErrMsg_FileErr_Tgt_J = "ECU仕向け先定義ファイルが存在しません.";
        private const string constrErrMsg_FileErr_Rd_J = "EEPROMデータファイルの読込みに失敗しました.";
        private const string constrErrMsg_FileErr_Wr_J = "EEPROMデータの書込みに失敗しました.";
        private const string constrErrMsg_Confirm_IGN_J = "ECUの再起動（IGN OFF → ON）を行ってください.";
        private const string constrErrMsg_Complete_J = "EEPROMの更新が完了しました.";
        private const string constrErrMsg_NG_Matching_J = "書込みデータの確認に失敗しました.";
        private const string constrErrMsg_MissingSetting_J = "APLの設定ファイルが存在しません.";
        private const string constrErrMsg_FailToWriteErrLog_J = "エラーログの書込みに失敗しました.";
        private const string constrErrMsg_FailToGenErrLog_J = "エラーログの生成に失敗しました：";
        private const string constrErrMsg_FailToGenRsltFld_J = "Resultフォルダの生成に失敗しました.";
        private const string constrErrMsg_FailToDelDtFl_J = "既存データファイルの削除に失敗しました.";
        private const string constrErrMsg_FailToGenDtFl_J = "データファイルの生成に失敗しました.";
        private const string constrErrMsg_RetryErrMAX_J = "ゼロリセッティングのリトライが出来ませんでした." + "最初からやり直してください.";
        private const string constrErrMsg_ZeroRetry_J = "ゼロリセッティングに失敗しました." + "接続中のECUを再起動(IGN OFF → ON)してください.";
        private const string constrErrMsg_Ttl_Err_J = "エラー";
        private const string constrErrMsg_DLL_Missing_J = "DLLファイルの読込みに失敗しました.";
        private const string constrErrMsg_PleaseIGNON_J = "接続中のECUの電源を投入(IGN ON)してください.";

        /// <summary>
        /// English messages shown in dialogs and appended to the error log; ErrHandling shows them
        /// under the title in constrErrMsg_Ttl_Err_E.
        /// </summary>
        private const string constrErrMsg_CommEstErr_E = "Failed To Establish Connection.";
        private const string constrErrMsg_CommErr_E = "An Error Occurred on Connection.";
        private const string constrErrMsg_RetryErr_E = "Failed To Retry Matching EEPROM.";
        private const string constrErrMsg_TargetErr_E = "Connected ECU is Not Covered.";
        private const string constrErrMsg_FileErr_Tgt_E = "Could not Find the ECU Target Definition File.";
        private const string constrErrMsg_FileErr_Rd_E = "Failed To Read Data From the EEPROM Data File.";
        private const string constrErrMsg_FileErr_Wr_E = "Failed To Write the EEPROM Data.";
        /// <summary>
        /// Shown after a verified write; the port is closed before this prompt and reopened once
        /// the user confirms.
        /// </summary>
        private const string constrErrMsg_Confirm_IGN_E = "Please Restart the ECU.(IGN OFF → ON)";
        private const string constrErrMsg_Complete_E = "Updating the EEPROM is Complete.";
        private const string constrErrMsg_NG_Matching_E = "Failed To Matching the Wrote EEPROM Data.";
        private const string constrErrMsg_MissingSetting_E = "Could not Find the APL Setting File.";
        private const string constrErrMsg_FailToWriteErrLog_E = "Failed To Write An Error Log. ";
        private const string constrErrMsg_FailToGenErrLog_E = "Failed To Generate the Error Log.";
        private const string constrErrMsg_FailToGenRsltFld_E = "Failed To Generate The Result Folder.";
        private const string constrErrMsg_FailToDelDtFl_E = "Failed To Delete The Exist Data File.";
        private const string constrErrMsg_FailToGenDtFl_E = "Failed To Generate The Data File.";
        /// <summary>
        /// Used when zero reset has failed more often than the retry count from Setting.xml allows.
        /// </summary>
        private const string constrErrMsg_RetryErrMAX_E = "Failed To Retry Zero-Resetting." + "Please Try Again from First Step.";
        /// <summary>
        /// Used for each zero reset failure that is still within the retry count; it is logged and
        /// shown before the retry starts.
        /// </summary>
        private const string constrErrMsg_ZeroRetry_E = "Failed To Zero-Resetting." + " Please Restart the ECU again.(IGN OFF → ON)";
        private const string constrErrMsg_Ttl_Err_E = "Error";
        private const string constrErrMsg_DLL_Missing_E = "Failed To Read the DLL File.";
        /// <summary>
        /// Shown first when Start is pressed; the sequence continues only if this dialog returns
        /// OK.
        /// </summary>
        private const string constrErrMsg_PleaseIGNON_E = "Please Start the ECU.(IGN ON)";
        #endregion

        // Declare Struct
        #region[Declare Struct]
        public struct sCKROMID4_INFO
        {
            /// <summary>
            /// Hex text of a ROM ID, for example "1A2B"; GetTargetEEPCSV_Name parses it with base
            /// 16 and compares it to the ID read at index 2 of the EEPROM data.
            /// </summary>
            public string strCKROMID_Name;
            /// <summary>
            /// Zero marks an ordinary entry whose write image comes from a CSV; any other value
            /// marks a last entry, whose image is built from OdsCom's write data instead.
            /// </summary>
            public int nLastFlg;
            /// <summary>
            /// File name under Ship\ for ordinary entries; GetTargetEEPCSV_Name does not use it for
            /// last entries.
            /// </summary>
            public string strDataFileName;
        }

        /// <summary>
        /// Result of one ID lookup; strID is empty when no definition entry matched, and
        /// strCSVFileName is empty for last entries.
        /// </summary>
        public struct sCKROMID4_UNIT_INF
        {
            public string strID;
            public string strCSVFileName;
            public bool bLastFlg;
        }

        /// <summary>
        /// Settings copied from Setting.xml by ReadAndSetXMLInfo_SETTING.
        /// </summary>
        public struct sAPL_SETTING
        {
            /// <summary>
            /// Copied into stintRetryMAX, which limits both write verification retries and zero
            /// reset retries.
            /// </summary>
            public int intRetryCnt;
            /// <summary>
            /// 0 selects zero mode D in ReproSequence; any other value selects mode M.
            /// </summary>
            public int intZeroMode;
            /// <summary>
            /// An index into the port combo box, not a port number: index 0 is item "1", so index 2
            /// selects port 3. Values outside 0–254 are forced to 0.
            /// </summary>
            public int intPortNumber;
            /// <summary>
            /// One entry per cable element in Setting.xml, holding its ID and name.
            /// </summary>
            public sSETTING_CABLELIST[] CableList;
        }

        public struct sSETTING_CABLELIST
        {
            public string strID;
            public string strCableName;
        }
        #endregion

        // Declare DLL IMPORT
        #region[Declare DLL IMPORT]
        [DllImport("kernel32.dll")]
        private static extern void Sleep(int dwMilliseconds);
        #endregion

        // Declare enum
        #region[Declare enum]
        public enum ReproStep : int
        {
            /// <summary>
            /// Starting value; for this step ReproSequence only marks the connect row OK and sends
            /// nothing.
            /// </summary>
            ReproStep_ComOpen = 0,
            /// <summary>
            /// First read; when a read finishes, tmrConnChk_Tick checks whether the step is this
            /// one or ReproStep_EepReRead and calls a different handler for each.
            /// </summary>
            ReproStep_EepRead,
            /// <summary>
            /// ReproSequence has no case for this value, nor for ReproStep_SetWriteData,
            /// ReproStep_WrittenDataChk, ReproStep_ComReOpen or ReproStep_Finish, so selecting them
            /// there does nothing.
            /// </summary>
            ReproStep_ReadDataChk,
            ReproStep_SetWriteData,
            /// <summary>
            /// Set by ChkRecvedEEPParam after the write image has been handed to OdsCom.
            /// </summary>
            ReproStep_EepWrite,
            ReproStep_WrittenDataChk,
            ReproStep_ComReOpen,
            /// <summary>
            /// Final read after zero reset; its completion goes to ChkRecvedEEPParam_Reread.
            /// </summary>
            ReproStep_EepReRead,
            ReproStep_Finish,
            ReproStep_ZeroReset,
        }
        #endregion

        // Declare Static
        #region[Declare Static]
        private ReproStep _ReproStep;
        /// <summary>
        /// ID definition table from the Ship XML; it is set to an empty array when that file cannot
        /// be read, so every lookup then finds nothing and the read step ends with the not-covered
        /// error.
        /// </summary>
        static private sCKROMID4_INFO[] _sCKROMID4_INFO;
        static private sAPL_SETTING _sAPLSETTING;
        /// <summary>
        /// The four values read from the ECU at indices 102–105, kept so they replace the CSV's
        /// values at those positions.
        /// </summary>
        static private int[] stDataAryToWrite_NoLast;
        /// <summary>
        /// ID expected at index 2 after the write, taken from the image handed to OdsCom;
        /// MatchingWrittenData compares against it and then clears it to 0.
        /// </summary>
        static private int stintPrevCkRomId4;
        /// <summary>
        /// Write verification retries used so far; reset when the retries run out or when the
        /// sequence resets.
        /// </summary>
        static private int stintWriteRetryCnt;
        /// <summary>
        /// Zero reset retries used so far; InitializeReproStatus is the only place that resets it.
        /// </summary>
        static private int stintZeroResetRetryCnt;
        /// <summary>
        /// Reallocated as 128 zeros at startup and on each reset.
        /// </summary>
        static private int[] stintReadDataBuffer;
        /// <summary>
        /// Stays 0 when Setting.xml cannot be read, so a failed write check or a failed zero reset
        /// then goes straight to its error.
        /// </summary>
        static private int stintRetryMAX;
        /// <summary>
        /// 0 gives ZeroMode.EEP_ZERO_MODE_D in ReproSequence; any other value gives
        /// EEP_ZERO_MODE_M.
        /// </summary>
        static private int stintZeroResetMode;
        #endregion

        /// <summary>
        /// The single communication object; every step starts its command here, and tmrConnChk_Tick
        /// reads its command type and status.
        /// </summary>
        private OdsCom _OdsCom = new OdsCom();


        #endregion

        #region [初期化処理]

        // フォーム生成時処理
        #region[処理名 frmMain]
        public frmMain()
        {
            // コンポーネントの初期化
            InitializeComponent();

            // タイマーのインスタンス化
            tmrConnChk = new Timer();

            //COMポート一覧表示
            for (int i = 1; i < 256; i++)
            {
                // Items "1" to "255", so an item's index is its port number minus one.
                tsCmbPort.Items.Add(i.ToString());
            }
            // Selected before the change handler is attached, so this default does not rewrite
            // Setting.xml.
            tsCmbPort.SelectedIndex = 0;
            // From here on, every index change saves the index to Setting.xml and passes the port
            // number to OdsCom.
            tsCmbPort.SelectedIndexChanged += new EventHandler(cmbPort_SelectedIndexChanged);

            //初期設定
            stintPrevCkRomId4 = 0;
            // The counters and the retry limit start at zero; the limit and the zero mode are
            // replaced below if Setting.xml loads.
            stintWriteRetryCnt = 0;
            stintZeroResetRetryCnt = 0;
            stintRetryMAX = 0;
            stintZeroResetMode = 0;
            stintReadDataBuffer = new int[conlngBufferSizeMax];

            // 設定ファイル読み込み
            bool bRet = ReadSettingXML();
            // On failure the error dialog appears before the form is shown, the retry limit and
            // zero mode stay 0, and SetPortNumber is not called; ErrHandling also resets the form
            // state.
            if (bRet == false)
            {
                ErrHandling(constrErrMsg_MissingSetting_E);
            }
            else
            {
                //設定ファイル内容反映
                stintRetryMAX = _sAPLSETTING.intRetryCnt;
                stintZeroResetMode = _sAPLSETTING.intZeroMode;

                //COMポート初期化
                tsCmbPort.SelectedIndex = _sAPLSETTING.intPortNumber;
                // Setting the index just before this has already run cmbPort_SelectedIndexChanged
                // if the index changed; this call also covers index 0, where no change event
                // fires. Example: index 2 is item "3", so port 3 is set.
                _OdsCom.SetPortNumber(int.Parse(tsCmbPort.SelectedItem.ToString()));
            }

            // 定義ファイル読み込み
            bRet = ReadDifinitionXML();
            // A missing or unreadable definition file is reported here, but startup continues with
            // an empty table.
            if (bRet == false)
            {
                ErrHandling(constrErrMsg_FileErr_Tgt_E);
            }

            // FormをFrontに配置
            Activate();
            // Setting TopMost on and then off again raises the window to the front without leaving
            // it always on top.
            TopMost = true;
            TopMost = false;

            // イベント強制処理
            Application.DoEvents();
        }
        #endregion
        #endregion

        #region [イベント処理]

        // フォームロード時
        #region[処理名 frmMain_Load]
        private void frmMain_Load(System.Object sender, System.EventArgs e)
        {
        }
        #endregion

        // フォームクローズ時
        #region[処理名 frmMain_FormClosing]
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            //○X判定
            if (btnStrt.Enabled == false)
            {
                // Start stays disabled for the whole sequence and is enabled again only by
                // InitializeReproStatus, so closing is refused while a sequence runs.
                MessageBox.Show("Now Reprogramming.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                //X場合，イベントをキャンセル
                e.Cancel = true;
            }
        }
        #endregion

        // スタートボタンクリック時
        #region [処理名 btnStrt_Click]
        private void btnStrt_Click(object sender, System.EventArgs e)
        {
            // Disabling first also locks the port combo, so the port cannot change during the run,
            // and makes FormClosing refuse to close the form.
            ChgStrtBtnSts(false);


            DialogResult dResult
                = MessageBox.Show(constrErrMsg_PleaseIGNON_E, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);


            if (dResult == DialogResult.OK)
            {
                // Marqueeに変更
                progressBar1.Style = ProgressBarStyle.Marquee;

                // DDL2Dllの存在チェック
                bool bRet = _OdsCom.CheckDDL2Dll();
                // Without the DLL, the connect row shows NG and the error path resets the form.
                if (bRet)
                {
                    //通信初期化
                    _OdsCom.CommInit();
                    // ComOpen only marks the connect row; the read step that follows starts the
                    // timer, and tmrConnChk_Tick starts every later step.
                    _ReproStep = ReproStep.ReproStep_ComOpen;
                    ReproSequence();

                    //EEP読込み
                    _ReproStep = ReproStep.ReproStep_EepRead;
                    // Returns right after starting the read, so the click handler ends while the
                    // timer polls for completion.
                    ReproSequence();
                }
                else
                {
                    UpDateStatusTextBox(0, "NG", true);
                    ErrHandling(constrErrMsg_DLL_Missing_E);
                }
            }
            else
            {
                return;
            }
        }
        #endregion

        #region[処理名 ChkRecvedEEPParam]
        /// <summary>
        /// Called when the first read finishes, and again for each write retry, using whatever
        /// EepromReadGetData returns at that time. Example: a read ID that matches an ordinary
        /// entry loads its CSV, keeps the ECU's four values at 102–105, starts the write, and
        /// expects the CSV's own ID at index 2 afterwards.
        /// </summary>
        private void ChkRecvedEEPParam()
        {
            sCKROMID4_UNIT_INF sCkRomId;

            int[] intRecvData = _OdsCom.EepromReadGetData();
            // Index 2 of the read image carries the ROM ID used to pick the definition entry.
            int intRom4 = intRecvData[2];
            sCkRomId = GetTargetEEPCSV_Name(intRom4);
            // Shown as four hex digits on the read row before the lookup result is checked.
            UpDateStatusTextBox(2, TranslateIntIDToHEXSTR(intRom4, 4), true);

            // An ID with no definition entry stops the sequence here, and nothing is written.
            if (sCkRomId.strID == "")
            {
                //該当なし
                ErrHandling(constrErrMsg_TargetErr_E);
                return;
            }

            if (!sCkRomId.bLastFlg)
            {
                if (sCkRomId.strCSVFileName != "")
                {
                    // Returns null after showing its own error, which has already reset the form.
                    int[] intReadDataFromCSV = ReadDataFromCSV(sCkRomId.strCSVFileName);
                    if (intReadDataFromCSV == null)
                    {
                        // 読込み失敗（エラー表示済み）
                        return;
                    }
                    // A new four-element array on each call, filled from the ECU's read values at
                    // 102–105.
                    stDataAryToWrite_NoLast = new int[4];


                    stDataAryToWrite_NoLast[0] = intRecvData[102];  // Read値
                    stDataAryToWrite_NoLast[1] = intRecvData[103];  // Read値
                    stDataAryToWrite_NoLast[2] = intRecvData[104];  // Read値
                    stDataAryToWrite_NoLast[3] = intRecvData[105];  // Read値


                    //0ｘ0256Byte　I/O系チェック
                    intReadDataFromCSV[102] = stDataAryToWrite_NoLast[0];
                    //0ｘ0257Byte　アクセルペダルセンサチェック
                    intReadDataFromCSV[103] = stDataAryToWrite_NoLast[1];
                    //0ｘ0258Byte　２ｎｄ信号系テスト
                    intReadDataFromCSV[104] = stDataAryToWrite_NoLast[2];
                    //0ｘ0259Byte　レブリミット値
                    intReadDataFromCSV[105] = stDataAryToWrite_NoLast[3];

                    // From here on, OdsCom writes the CSV image with the ECU's own four values at
                    // 102–105.
                    _OdsCom.EepromWriteRenewData(intReadDataFromCSV);
                    // The CSV's own index 2 is the ID the ECU must report after the write, and it
                    // can differ from the ID just read.
                    stintPrevCkRomId4 = intReadDataFromCSV[2];

                    //次ステップ移行
                    _ReproStep = ReproStep.ReproStep_EepWrite;
                    // Starts the write and arms the timer; the write result arrives in
                    // tmrConnChk_Tick.
                    ReproSequence();
                }
                else
                {
                    ErrHandling(constrErrMsg_FileErr_Tgt_E);
                }
            }
            else
            {
                // 最終
                // The last entry starts from the data OdsCom holds for writing, not from a CSV;
                // its CSV name is empty.
                int[] intWriteData = _OdsCom.EepromGetWriteData();


                // センサチェック領域をゼロクリア
                intWriteData[90] = 0;
                // Indices 90–101, twelve values in all, are set to 0 before the image is handed
                // back.
                intWriteData[91] = 0;
                intWriteData[92] = 0;
                intWriteData[93] = 0;
                intWriteData[94] = 0;
                intWriteData[95] = 0;
                intWriteData[96] = 0;
                intWriteData[97] = 0;
                intWriteData[98] = 0;
                intWriteData[99] = 0;
                intWriteData[100] = 0;
                intWriteData[101] = 0;


                // The zeroed array replaces OdsCom's write data, and the ID expected afterwards is
                // taken from its index 2.
                _OdsCom.EepromWriteRenewData(intWriteData);
                stintPrevCkRomId4 = intWriteData[2];

                // 次ステップ移行
                _ReproStep = ReproStep.ReproStep_EepWrite;
                ReproSequence();
            }
        }
        #endregion

        #region[処理名 ChkRecvedEEPParam_Reread]
        /// <summary>
        /// Runs when the read after zero reset finishes. It shows the ID read back, closes the port
        /// and returns the form to idle before the completion message, so Start is already enabled
        /// when the dialog appears.
        /// </summary>
        private void ChkRecvedEEPParam_Reread()
        {
            sCKROMID4_UNIT_INF sCkRomId;
            int[] intRecvData = _OdsCom.EepromReadGetData();
            int intRom4 = intRecvData[2];
            sCkRomId = GetTargetEEPCSV_Name(intRom4);
            // Row 7 shows the ID read back, as four hex digits.
            UpDateStatusTextBox(7, TranslateIntIDToHEXSTR(intRom4, 4), true);

            _OdsCom.Close();
            InitializeReproStatus();

            MessageBox.Show(constrErrMsg_Complete_E, "Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        #region[処理名 GetTargetEEPCSV_Name]
        /// <summary>
        /// Linear search in which the first entry whose hex name equals intROMID wins. Example: the
        /// name "1A2B" parses to 6699, so a read ID of 6699 matches. A name that is not valid hex
        /// makes Convert.ToInt32 throw, and nothing here catches it.
        /// </summary>
        private sCKROMID4_UNIT_INF GetTargetEEPCSV_Name(int intROMID)
        {
            bool bFound = false;
            string strFileName = "";
            sCKROMID4_UNIT_INF sCkRomId;
            sCkRomId.bLastFlg = false;
            sCkRomId.strCSVFileName = "";
            sCkRomId.strID = "";
            StringBuilder sb = new StringBuilder();

            for (long i = 0; i < _sCKROMID4_INFO.Length; i++)
            {
                if (System.Convert.ToInt32(_sCKROMID4_INFO[i].strCKROMID_Name, 16) == intROMID)
                {
                    bFound = true;
                    sCkRomId.strID = _sCKROMID4_INFO[i].strCKROMID_Name;
                    strFileName = _sCKROMID4_INFO[i].strDataFileName;

                    // Any nonzero flag marks a last entry.
                    if (_sCKROMID4_INFO[i].nLastFlg == 0)
                    {
                        sCkRomId.bLastFlg = false;
                    }
                    else
                    {
                        sCkRomId.bLastFlg = true;
                    }

                    break;
                }
            }

            // When nothing matches, all three fields keep their empty defaults, and the caller
            // tests the result through strID.
            if (bFound)
            {
                // Last entries get an empty path, because their image is not read from a CSV.
                if (!sCkRomId.bLastFlg)
                {
                    sb.Append(constrCSVFilePath);
                    sb.Append(strFileName);
                }

                sCkRomId.strCSVFileName = sb.ToString();
            }

            return sCkRomId;
        }
        #endregion

        #region[処理名 ReadDataFromCSV]
        /// <summary>
        /// Expects one header line followed by at least 128 data lines, and takes column 8 (index
        /// 7) of each as hex, for example "00FF" becomes 255. On any failure, including too few
        /// lines or columns, the error is shown and null is returned.
        /// </summary>
        private int[] ReadDataFromCSV(string strFilePath)
        {
            // Filled from CSV rows 2 to 129; rows after that are read but not used.
            int[] intRecvData = new int[conlngBufferSizeMax];

            ArrayList alAllLine = new ArrayList();
            TextFieldParser cCsvParser = null;
            try
            {
                // Tool.GetEncodingType chooses the text encoding; fields are split on commas, may
                // be quoted, and are trimmed.
                cCsvParser = new TextFieldParser(strFilePath, Tool.GetEncodingType());
                cCsvParser.TextFieldType = FieldType.Delimited;
                cCsvParser.Delimiters = new string[] { "," };
                cCsvParser.HasFieldsEnclosedInQuotes = true;
                cCsvParser.TrimWhiteSpace = true;

                while (!cCsvParser.EndOfData)
                {
                    string[] AryOneLine = cCsvParser.ReadFields();		//1行読み込んだもの 
                    alAllLine.Add(AryOneLine);
                }

                for (int j = 0; j < conlngBufferSizeMax; j++)
                {
                    // j + 1 skips the header row. Example: j = 0 reads the second row, and a field
                    // "1A" there stores 26.
                    intRecvData[j] = Convert.ToInt32(((string[])alAllLine[j + 1])[7], 16);
                }
            }
            catch (System.Exception Ex)
            {
                Trace.WriteLine(Ex.StackTrace);
                // ErrHandling resets the whole form before null is returned, so the caller only
                // has to stop.
                ErrHandling(constrErrMsg_FileErr_Rd_E);
                intRecvData = null;
            }
            finally
            {
                // The parser is closed on success and on failure.
                if (cCsvParser != null)
                {
                    cCsvParser.Close();
                    cCsvParser.Dispose();
                }
            }

            return intRecvData;
        }
        #endregion

        #region[処理名 MatchingWrittenData]
        /// <summary>
        /// True only when index 2 equals the expected ID and index 80 holds 43605. Example:
        /// expected ID 6699 with data[2] = 6699 and data[80] = 43605 gives true; any other value at
        /// index 80 gives false.
        /// </summary>
        private bool MatchingWrittenData(int[] intRecvData)
        {
            bool bMatching = false;

            if (intRecvData[2] == stintPrevCkRomId4 && intRecvData[80] == 43605)
            {
                bMatching = true;
            }

            // Cleared whether or not the data matched; a retry sets it again in ChkRecvedEEPParam
            // before the next write.
            stintPrevCkRomId4 = 0;

            return bMatching;
        }
        #endregion

        #region [処理名 ReadSettingXML]
        /// <summary>
        /// Returns false only when opening or deserializing the file fails; errors inside
        /// ReadAndSetXMLInfo_SETTING are traced there and not passed on.
        /// </summary>
        private bool ReadSettingXML()
        {
            bool bRet = false;

            string fileName = constrSettingXMLName; //デシリアライズ
            FileStream fs = null;

            try
            {
                // Relative to the current directory; FileMode.Open throws when the file is absent,
                // which ends up in the catch.
                fs = new FileStream(fileName, FileMode.Open);
                XmlSerializer x = new XmlSerializer(typeof(SETTING));
                SETTING ss = x.Deserialize(fs) as SETTING;

                ReadAndSetXMLInfo_SETTING(ss);

                bRet = true;
            }
            catch (Exception Ex)
            {
                Trace.WriteLine(Ex.StackTrace);
            }
            finally
            {
                // The stream is closed whether deserialization succeeded or not.
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

            return bRet;
        }
        #endregion

        #region [処理名 ReadAndSetXMLInfo_SETTING]
        private void ReadAndSetXMLInfo_SETTING(XMLConstructure.SettingXMLParser.SETTING SettingInf)
        {
            int nCnt = 0;
            int nListNum = 0;
            try
            {
                /* Read XML */
                _sAPLSETTING = new sAPL_SETTING();
                // The three scalar settings are copied before the cable list, so they keep their
                // values even if the cable loop throws.
                _sAPLSETTING.intRetryCnt = SettingInf.nRetryCnt;
                _sAPLSETTING.intZeroMode = SettingInf.nZeroResetMode;
                _sAPLSETTING.intPortNumber = SettingInf.nPortNum;

                nListNum = SettingInf._CableList._Cable.Length;
                _sAPLSETTING.CableList = new sSETTING_CABLELIST[nListNum];
                for (nCnt = 0; nCnt < nListNum; nCnt++)
                {
                    _sAPLSETTING.CableList[nCnt].strID = SettingInf._CableList._Cable[nCnt].CableID;
                    _sAPLSETTING.CableList[nCnt].strCableName = SettingInf._CableList._Cable[nCnt].CableName;
                }

                // 設定値に不整合があるかチェック
                if ((_sAPLSETTING.intPortNumber < 0)
                    || (_sAPLSETTING.intPortNumber > 254))
                {
                    // Index 254 is the last combo item, "255"; anything outside 0–254 falls back
                    // to index 0, which is port 1.
                    _sAPLSETTING.intPortNumber = 0;
                }
            }
            catch (Exception Ex)
            {
                // Only traced, so ReadSettingXML still reports success.
                Trace.WriteLine(Ex.StackTrace);
            }
        }
        #endregion


        #region[処理名 ReadDifinitionXML]
        /// <summary>
        /// On any failure the table becomes empty rather than null, so GetTargetEEPCSV_Name can
        /// still loop over it.
        /// </summary>
        private bool ReadDifinitionXML()
        {
            bool bRet = false;

            string fileName = constrXMLFilePath; //デシリアライズ
            FileStream fs = null;

            try
            {
                // Relative path opened with FileMode.Open; the stream is closed in finally
                // whatever happens.
                fs = new FileStream(fileName, FileMode.Open);
                XmlSerializer x = new XmlSerializer(typeof(CKROMID4_INFO));
                CKROMID4_INFO ss = x.Deserialize(fs) as CKROMID4_INFO;

                ReadAndSetXMLInfo_CK(ss);

                bRet = true;
            }
            catch (Exception Ex)
            {
                // The table is then replaced with an empty array, whatever ReadAndSetXMLInfo_CK
                // had already filled.
                Trace.WriteLine(Ex.StackTrace);
                // 対象ECUなし
                _sCKROMID4_INFO = new sCKROMID4_INFO[0];
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }

            return bRet;
        }
        #endregion

        #region[処理名 ReadAndSetXMLInfo_CK]
        /// <summary>
        /// A failure, such as a file without ROMID entries, is passed on, so ReadDifinitionXML
        /// returns false and leaves the ID table empty.
        /// </summary>
        private void ReadAndSetXMLInfo_CK(XMLConstructure.SettingXMLParser.CKROMID4_INFO CkRomInf)
        {
            try
            {
                int nCnt = 0;
                // The table is sized to the number of ROMID entries, one slot each.
                int nNum = CkRomInf._RomID.Length;

                /* Read XML */
                _sCKROMID4_INFO = new sCKROMID4_INFO[nNum];


                for (nCnt = 0; nCnt < nNum; nCnt++)
                {
                    _sCKROMID4_INFO[nCnt].strCKROMID_Name = CkRomInf._RomID[nCnt].strName;
                    _sCKROMID4_INFO[nCnt].nLastFlg = CkRomInf._RomID[nCnt].nLastFlg;
                    _sCKROMID4_INFO[nCnt].strDataFileName = CkRomInf._RomID[nCnt].strDataFile;
                }
            }
            catch (Exception Ex)
            {
                Trace.WriteLine(Ex.StackTrace);
                // Rethrown so that ReadDifinitionXML's catch replaces a partly filled table with
                // an empty one.
                throw;
            }
        }
        #endregion
        #endregion

        #region [シーケンス処理]
        #region[処理名 ReproSequence]
        /// <summary>
        /// Starts the command for the current _ReproStep and returns at once; none of these steps
        /// waits for the ECU. tmrConnChk_Tick picks up the completion, sets the next step and calls
        /// back in.
        /// </summary>
        private void ReproSequence()
        {
            switch (_ReproStep)
            {
                case ReproStep.ReproStep_ComOpen:
                    // Comが開通した時点でエラー出力は無いので、直接OKを出力
                    UpDateStatusTextBox(0, "OK", true);
                    break;

                case ReproStep.ReproStep_EepRead:
                    // Clears the read row's text and highlights the row while the read runs.
                    UpDateStatusTextBox(2, "", true);       // EEP読み込み結果１

                    // EEPデータの一括読み出しを開始
                    _OdsCom.EepromReadStart();

                    //タイマーイベント設定
                    tmrConnChk.Tick -= new System.EventHandler(tmrConnChk_Tick);
                    // The constructor replaced the designer's timer with a new one, so the handler
                    // is attached here; removing it first keeps exactly one subscription however
                    // often a step is started.
                    tmrConnChk.Tick += new System.EventHandler(tmrConnChk_Tick);
                    // The timer fires only from the message loop, so the first 100 ms tick comes
                    // after the current handler has returned.
                    tmrConnChk.Enabled = true;
                    tmrConnChk.Interval = 100;
                    break;

                case ReproStep.ReproStep_EepWrite:
                    // EEPデータの一括書き込みを開始
                    UpDateStatusTextBox(3, "", true);       // EEP書き込み
                    // Writes the image last handed to EepromWriteRenewData.
                    _OdsCom.EepromWriteStart();

                    //タイマーイベント設定
                    tmrConnChk.Tick -= new System.EventHandler(tmrConnChk_Tick);
                    tmrConnChk.Tick += new System.EventHandler(tmrConnChk_Tick);
                    tmrConnChk.Enabled = true;
                    tmrConnChk.Interval = 100;
                    break;


                case ReproStep.ReproStep_ZeroReset:
                    UpDateStatusTextBox(6, "", true);       //ゼロリセッティング
                    // The mode comes from Setting.xml: 0 gives D, anything else gives M.
                    if (stintZeroResetMode == 0)
                    {
                        _OdsCom.EepromZeroStart(ZeroMode.EEP_ZERO_MODE_D);
                    }
                    else
                    {
                        _OdsCom.EepromZeroStart(ZeroMode.EEP_ZERO_MODE_M);
                    }

                    //タイマーイベント設定
                    tmrConnChk.Tick -= new System.EventHandler(tmrConnChk_Tick);
                    tmrConnChk.Tick += new System.EventHandler(tmrConnChk_Tick);
                    tmrConnChk.Enabled = true;
                    tmrConnChk.Interval = 100;
                    break;

                case ReproStep.ReproStep_EepReRead:
                    UpDateStatusTextBox(7, "", true);
                    // EEPデータの一括読み出しを開始

                    _OdsCom.EepromReadStart();

                    //タイマーイベント設定
                    tmrConnChk.Tick -= new System.EventHandler(tmrConnChk_Tick);
                    tmrConnChk.Tick += new System.EventHandler(tmrConnChk_Tick);
                    tmrConnChk.Enabled = true;
                    tmrConnChk.Interval = 100;
                    break;

                default:
                    break;
            }
            return;
        }
        #endregion
        #endregion

        #region [時間監視]
        #region[処理名 tmrConnChk_Tick]
        /// <summary>
        /// Polls every 100 ms while a command runs. It dispatches on the command type that OdsCom
        /// reports, not on _ReproStep, except that a finished read is routed by _ReproStep to
        /// either the first-read handler or the re-read handler. Statuses other than FIN and ERR
        /// leave the timer running for the next poll.
        /// </summary>
        private void tmrConnChk_Tick(object sender, EventArgs e)
        {
            CommandType enumCommType;
            CmdExecSts enumCmdExecSts;
            ZeroMode enumZeroMode;

            enumCommType = _OdsCom.OdsCom_GetCmdType();
            enumZeroMode = _OdsCom.OdsCom_GetZeroMode();
            enumCmdExecSts = _OdsCom.OdsCom_GetCmdExecSts();
            bool bRet = false;

            // 処理内容は　CommandTypeのenumを参照
            switch (enumCommType)
            {
                case CommandType.EEPROM_COMM_READ:
                    if (_ReproStep == ReproStep.ReproStep_EepRead)
                    {
                        // The timer is stopped and the status set back to INIT before the next
                        // step, so later ticks do not see this FIN again.
                        if (enumCmdExecSts == CmdExecSts.EXECSTS_FIN)
                        {
                            tmrConnChk.Enabled = false;
                            _OdsCom.OdsCom_SetCmdExecSts(CmdExecSts.EXECSTS_INIT);

                            // チェックサム結果を取得し，次のステップを判定する
                            ChkRecvedEEPParam();
                        }
                        else if (enumCmdExecSts == CmdExecSts.EXECSTS_ERR)
                        {
                            // ここにきたときはエラーしかない
                            tmrConnChk.Enabled = false;
                            // On a read failure, row 2 shows NG and ErrHandling resets the form.
                            UpDateStatusTextBox(2, "NG", true);
                            ErrHandling(constrErrMsg_CommErr_E);
                        }
                    }
                    else
                    {
                        if (enumCmdExecSts == CmdExecSts.EXECSTS_FIN)
                        {
                            tmrConnChk.Enabled = false;
                            _OdsCom.OdsCom_SetCmdExecSts(CmdExecSts.EXECSTS_INIT);

                            // チェックサム結果を取得し，次のステップを判定する
                            ChkRecvedEEPParam_Reread();

                        }
                        else if (enumCmdExecSts == CmdExecSts.EXECSTS_ERR)
                        {
                            // ここにきたときはエラーしかない
                            tmrConnChk.Enabled = false;
                            // The same failure handling for the re-read, shown on row 7.
                            UpDateStatusTextBox(7, "NG", true);
                            ErrHandling(constrErrMsg_CommErr_E);
                        }
                    }
                    break;

                case CommandType.EEPROM_COMM_WRITE:
                    if (enumCmdExecSts == CmdExecSts.EXECSTS_FIN)
                    {
                        tmrConnChk.Enabled = false;
                        // When the write is done, row 3 shows OK and row 4 is highlighted empty
                        // while the written data is checked.
                        UpDateStatusTextBox(3, "OK", true);
                        UpDateStatusTextBox(4, "", true);
                        _OdsCom.OdsCom_SetCmdExecSts(CmdExecSts.EXECSTS_INIT);

                        // The returned array is not kept; the check below reads
                        // gtEepromInfo.intRData from OdsCom.
                        _OdsCom.EepromReadGetData();
                        if (MatchingWrittenData(_OdsCom.gtEepromInfo.intRData))
                        {
                            UpDateStatusTextBox(4, "OK", true);

                            // Close
                            _OdsCom.Close();

                            // The port is closed before this prompt so the ECU can be restarted,
                            // and only an OK answer reopens it.
                            DialogResult dResult
                                = MessageBox.Show(constrErrMsg_Confirm_IGN_E, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            if (dResult == DialogResult.OK)
                            {
                                UpDateStatusTextBox(5, "", true);
                                // Reopens communication after the restart; on failure, row 5 shows
                                // NG and the sequence stops.
                                bRet = _OdsCom.Open();
                                if (bRet)
                                {
                                    UpDateStatusTextBox(5, "OK", true);
                                }
                                else
                                {
                                    UpDateStatusTextBox(5, "NG", true);
                                    ErrHandling(constrErrMsg_CommEstErr_E);
                                    return;
                                }
                            }

                            //次ステップ移行
                            _ReproStep = ReproStep.ReproStep_ZeroReset;
                            // Reached after a successful reconnect, or directly when the prompt
                            // did not return OK.
                            ReproSequence();
                        }
                        else
                        {
                            UpDateStatusTextBox(4, "NG", true);

                            // Example with a limit of 2: the first two failed checks each rebuild
                            // and rewrite the image, and the third shows the matching error. The
                            // counter rises after ChkRecvedEEPParam returns, which is before the
                            // next tick because that call only starts the write.
                            if (stintWriteRetryCnt < stintRetryMAX)
                            {
                                //再度，絶対値チェック
                                ChkRecvedEEPParam();

                                //リトライカウンタを加算
                                stintWriteRetryCnt++;
                            }
                            else
                            {
                                //リトライカウンタ初期化
                                stintWriteRetryCnt = 0;

                                //リトライ失敗のため，メッセージ
                                ErrHandling(constrErrMsg_NG_Matching_E);
                            }
                        }
                    }
                    else if (enumCmdExecSts == CmdExecSts.EXECSTS_ERR)
                    {
                        tmrConnChk.Enabled = false;
                        UpDateStatusTextBox(3, "NG", true);
                        ErrHandling(constrErrMsg_CommErr_E);
                    }
                    break;

                case CommandType.EEPROM_COMM_ZERO:
                    if (enumCmdExecSts == CmdExecSts.EXECSTS_FIN)
                    {
                        // When zero reset is done, row 6 shows OK and the final read starts.
                        UpDateStatusTextBox(6, "OK", true);
                        tmrConnChk.Enabled = false;
                        _OdsCom.OdsCom_SetCmdExecSts(CmdExecSts.EXECSTS_INIT);

                        //データ再読み出し
                        _ReproStep = ReproStep.ReproStep_EepReRead;
                        ReproSequence();
                    }
                    else if (enumCmdExecSts == CmdExecSts.EXECSTS_ERR)
                    {
                        tmrConnChk.Enabled = false;

                        //ゼロリセツトリトライ判定
                        if (stintZeroResetRetryCnt < stintRetryMAX)
                        {
                            // Each failure within the limit is logged, shown, and followed by a
                            // restarted zero reset. The counter rises after ReproSequence returns,
                            // which is before the next tick. Example with a limit of 3: failures 1
                            // to 3 are retried, and the fourth shows the give-up message.
                            OutputErrorLog(constrErrMsg_ZeroRetry_E);
                            DialogResult dResult = MessageBox.Show(constrErrMsg_ZeroRetry_E, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            if (dResult == DialogResult.OK)
                            {
                                //リトライ処理
                                _ReproStep = ReproStep.ReproStep_ZeroReset;
                                ReproSequence();
                            }
                            stintZeroResetRetryCnt++;
                        }
                        else
                        {
                            // Once the retries are used up, row 6 shows NG and the form resets.
                            UpDateStatusTextBox(6, "NG", true);
                            ErrHandling(constrErrMsg_RetryErrMAX_E);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        #endregion

        #region [初期化処理]

        #region[処理名 InitializeReproStatus]
        /// <summary>
        /// Brings the form back to the state in which Start can be pressed. It is called on
        /// completion and by ErrHandling, so after any failure the counters are zero and the timer
        /// is off.
        /// </summary>
        private void InitializeReproStatus()
        {
            tmrConnChk.Enabled = false;
            stintPrevCkRomId4 = 0;
            stintWriteRetryCnt = 0;
            stintZeroResetRetryCnt = 0;
            stintReadDataBuffer = new int[conlngBufferSizeMax];

            _ReproStep = ReproStep.ReproStep_ComOpen;
            // Clears any FIN or ERR left over, so the first tick of the next run does not act on
            // it.
            _OdsCom.OdsCom_SetCmdExecSts(CmdExecSts.EXECSTS_INIT);

            // Marqueeから変更
            progressBar1.Style = ProgressBarStyle.Blocks;
            // Blocks style with value 0 stops the marquee that btnStrt_Click started.
            progressBar1.Value = 0;

            //結果ラベル初期化
            InitializeLabelValue();

            ChgStrtBtnSts(true);
        }
        #endregion
        #endregion

        #region [補助ルーチン]
        #region[処理名 TranslateIntIDToHEXSTR]
        /// <summary>
        /// Gives uppercase hex padded with leading zeros to intDigit. Example: 255 with 4 gives
        /// "FF" and then "00FF". A value that is already longer, such as 74565 with 4 ("12345"), is
        /// returned without shortening, and a negative int prints as eight digits, -1 giving
        /// "FFFFFFFF".
        /// </summary>
        private string TranslateIntIDToHEXSTR(int intID, int intDigit)
        {
            string strHEX = "";
            int intStrLength = 0;

            strHEX = intID.ToString("X");
            intStrLength = strHEX.Length;

            // 指定桁数に届くまで０で埋める
            if (strHEX.Length < intDigit)
            {
                // The loop count uses the length before padding, because strHEX grows inside the
                // loop.
                for (int i = 0; i < (intDigit - intStrLength); i++)
                {
                    strHEX = "0" + strHEX;
                }
            }
            return strHEX;
        }
        #endregion

        #region[処理名 ChgStrtBtnSts]
        /// <summary>
        /// The port combo follows the Start button, so the port can change only while no sequence
        /// runs.
        /// </summary>
        private void ChgStrtBtnSts(bool bSts)
        {
            if (bSts == true)
            {
                btnStrt.Enabled = true;
                tsCmbPort.Enabled = true;
            }
            else
            {
                btnStrt.Enabled = false;
                tsCmbPort.Enabled = false;
            }
        }
        #endregion
        #endregion

        #region [表示制御]
        #region[処理名 InitializeLabelValue]
        // ラベル初期化
        private void InitializeLabelValue()
        {
            txbConnect_Rslt.Text = "";
            txbVinNo_Val.Text = "";
            txbRdEEP_Rslt.Text = "";
            txbWrEEP_Rslt.Text = "";
            txbChkEEP_Rslt.Text = "";
            txbRecon_Rslt.Text = "";
            txbZeroRst_Rslt.Text = "";
            txbReRdEEP_Rslt.Text = "";


            // Also resets the title labels, which UpDateStatusTextBox may have left blue and bold.
            InitializeFontAndColor();
        }
        #endregion

        #region[処理名 InitializeFontAndColor]
        // フォント初期化設定
        private void InitializeFontAndColor()
        {
            // Sets every row to black regular; UpDateStatusTextBox calls this first, so only one
            // row is highlighted at a time.
            txbConnect_Rslt.ForeColor = System.Drawing.Color.Black;
            txbVinNo_Val.ForeColor = System.Drawing.Color.Black;
            txbRdEEP_Rslt.ForeColor = System.Drawing.Color.Black;
            txbWrEEP_Rslt.ForeColor = System.Drawing.Color.Black;
            txbChkEEP_Rslt.ForeColor = System.Drawing.Color.Black;
            txbRecon_Rslt.ForeColor = System.Drawing.Color.Black;
            txbZeroRst_Rslt.ForeColor = System.Drawing.Color.Black;
            txbReRdEEP_Rslt.ForeColor = System.Drawing.Color.Black;

            lblConnect_Ttl.ForeColor = System.Drawing.Color.Black;
            lblVinNo_Ttl.ForeColor = System.Drawing.Color.Black;
            lblRdEEP_Ttl.ForeColor = System.Drawing.Color.Black;
            lblWrEEP_Ttl.ForeColor = System.Drawing.Color.Black;
            lblChkEEP_Ttl.ForeColor = System.Drawing.Color.Black;
            lblRecon_Ttl.ForeColor = System.Drawing.Color.Black;
            lblZeroRst_Ttl.ForeColor = System.Drawing.Color.Black;
            lblReRdEEP_Ttl.ForeColor = System.Drawing.Color.Black;

            // A new Font object is created for each control on every call.
            txbConnect_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbVinNo_Val.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbRdEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbWrEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbChkEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbRecon_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbZeroRst_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            txbReRdEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);

            lblConnect_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblVinNo_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblRdEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblWrEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblChkEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblRecon_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblZeroRst_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
            lblReRdEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular);
        }
        #endregion

        #region[処理名 UpDateStatusTextBox]
        // 処理結果表示更新
        private void UpDateStatusTextBox(int intStep, string strMessage, bool bColor)
        {
            // フォント初期化設定
            InitializeFontAndColor();

            // intStep selects the row: 0 is the connect row, 1 the hidden VIN row, and 2 to 7 the
            // rows titled with the same numbers on the form. Any other value only resets the
            // highlight.
            switch (intStep)
            {
                case 0:
                    txbConnect_Rslt.Text = strMessage;

                    // With bColor false the row text changes but stays black, because all rows
                    // were just reset.
                    if (bColor)
                    {
                        this.lblConnect_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbConnect_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblConnect_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbConnect_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }
                    // Sleep blocks the UI thread for 100 ms; the Refresh calls then repaint at
                    // once, because these handlers run on the UI thread without returning to the
                    // message loop in between.
                    Sleep(100);
                    lblConnect_Ttl.Refresh();
                    txbConnect_Rslt.Refresh();

                    break;
                case 1:
                    txbVinNo_Val.Text = strMessage;

                    if (bColor)
                    {
                        this.lblVinNo_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbVinNo_Val.ForeColor = System.Drawing.Color.Blue;
                        this.lblVinNo_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbVinNo_Val.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }

                    Sleep(100);
                    lblVinNo_Ttl.Refresh();
                    txbVinNo_Val.Refresh();

                    break;
                case 2:
                    txbRdEEP_Rslt.Text = strMessage;


                    if (bColor)
                    {
                        this.lblRdEEP_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbRdEEP_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblRdEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbRdEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }


                    Sleep(100);
                    lblRdEEP_Ttl.Refresh();
                    txbRdEEP_Rslt.Refresh();

                    break;
                case 3:
                    txbWrEEP_Rslt.Text = strMessage;

                    if (bColor)
                    {
                        this.lblWrEEP_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbWrEEP_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblWrEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbWrEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }


                    Sleep(100);
                    lblWrEEP_Ttl.Refresh();
                    txbWrEEP_Rslt.Refresh();

                    break;
                case 4:
                    txbChkEEP_Rslt.Text = strMessage;

                    if (bColor)
                    {
                        this.lblChkEEP_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbChkEEP_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblChkEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbChkEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }

                    // Row 4 has no 100 ms pause, unlike the other rows.
                    lblChkEEP_Ttl.Refresh();
                    txbChkEEP_Rslt.Refresh();

                    break;
                case 5:
                    txbRecon_Rslt.Text = strMessage;

                    if (bColor)
                    {
                        this.lblRecon_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbRecon_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblRecon_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbRecon_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }

                    Sleep(100);
                    lblRecon_Ttl.Refresh();
                    txbRecon_Rslt.Refresh();

                    break;
                case 6:
                    txbZeroRst_Rslt.Text = strMessage;

                    if (bColor)
                    {
                        this.lblZeroRst_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbZeroRst_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblZeroRst_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbZeroRst_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }

                    Sleep(100);
                    lblZeroRst_Ttl.Refresh();
                    txbZeroRst_Rslt.Refresh();

                    break;
                case 7:
                    txbReRdEEP_Rslt.Text = strMessage;
                    if (bColor)
                    {
                        this.lblReRdEEP_Ttl.ForeColor = System.Drawing.Color.Blue;
                        this.txbReRdEEP_Rslt.ForeColor = System.Drawing.Color.Blue;
                        this.lblReRdEEP_Ttl.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                        this.txbReRdEEP_Rslt.Font = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Bold);
                    }
                    Sleep(100);
                    lblReRdEEP_Ttl.Refresh();
                    txbReRdEEP_Rslt.Refresh();
                    break;

                default:
                    break;
            }
        }

        #endregion

        #endregion

        #region [機能処理]
        #region[処理名 cmbPort_SelectedIndexChanged]
        /// <summary>
        /// Saves the index, not the port number, and sets the port from the item text: index 4 is
        /// item "5", which is saved as 4 and sets port 5.
        /// </summary>
        private void cmbPort_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SaveLatestPortNum(tsCmbPort.SelectedIndex);
            _OdsCom.SetPortNumber(int.Parse(tsCmbPort.SelectedItem.ToString()));
        }
        #endregion

        #region[処理名 OutPutEEPDATAFILE]
        // CSV生成処理
        private bool OutPutEEPDATAFILE(string strVinNo, int[] intData, bool bNew)
        {
            bool bRet = false;
            string strFilePath = "";
            string strDataLine = "";
            string strRomID = "";

            // Resultフォルダチェック
            if (!MyFile.FolderExists(constrResultFolderName))
            {
                // If the folder can be neither found nor created, the user is warned, the failure
                // is logged, and false is returned.
                if (!MyFile.CreateFolder(constrResultFolderName))
                {
                    MessageBox.Show(constrErrMsg_FailToGenRsltFld_E, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    OutputErrorLog(constrErrMsg_FailToGenRsltFld_E);
                    return bRet;
                }
            }

            //ファイル名生成
            string strFileName = Tool.GetNowTimStr(false);

            // ファイル名を再編集(末尾２文字をカットする)
            strFileName = strFileName.Remove(strFileName.Length - 2);

            if (bNew)
            {
                strFilePath = constrResultFolderName + @"\" + strVinNo + "_" + strFileName + "_new" + ".csv";
            }
            else
            {
                strFilePath = constrResultFolderName + @"\" + strVinNo + "_" + strFileName + "_old" + ".csv";
            }

            // 仮に同じファイル名が存在した場合
            if (MyFile.FileExists(strFilePath) == true)
            {
                // 削除処理
                if (MyFile.DeleteFile(strFilePath) != true)
                {
                    // A failed delete is only reported; CreateFile is still tried on the same
                    // path.
                    MessageBox.Show(constrErrMsg_FailToDelDtFl_E, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    OutputErrorLog(constrErrMsg_FailToDelDtFl_E);
                }
            }

            if (MyFile.CreateFile(strFilePath) == true)
            {
                for (int i = 0; i < conlngBufferSizeMax; i++)
                {
                    // The index column uses two hex digits: 10 gives "0A" and 127 gives "7F".
                    strRomID = TranslateIntIDToHEXSTR(i, 2);

                    strDataLine = strRomID + "," + TranslateIntIDToHEXSTR(intData[i], 4) + Environment.NewLine;

                    if (MyFile.WriteTxtFileAdd(strFilePath, Tool.GetEncodingType(), strDataLine) != true)
                    {
                        MessageBox.Show(constrErrMsg_FileErr_Wr_E, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        OutputErrorLog(constrErrMsg_FileErr_Wr_E);
                        // A failed line stops the loop; bRet below records only that the file was
                        // created.
                        break;
                    }
                }
                bRet = true;
            }
            else
            {
                MessageBox.Show(constrErrMsg_FailToGenDtFl_E, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                OutputErrorLog(constrErrMsg_FailToGenDtFl_E);
            }

            return bRet;
        }
        #endregion

        #region[処理名 ErrHandling]
        /// <summary>
        /// The common failure path: show the message, append it to the error log, then reset the
        /// form so that Start is enabled again.
        /// </summary>
        private void ErrHandling(string strMessage)
        {
            MessageBox.Show(strMessage, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Error);
            OutputErrorLog(strMessage);
            InitializeReproStatus();
        }
        #endregion

        #region[処理名 OutputErrorLog]
        private void OutputErrorLog(string strMsg)
        {
            string strPath;
            string strErrMsg = "";
            // Tool.GetAppFolder's result is joined to the file name with no separator added.
            strPath = Tool.GetAppFolder() + constrErrLogName;

            if (MyFile.FileExists(strPath) == false)
            {
                if (MyFile.CreateFile(strPath) == false)
                {
                    // A failed create is only reported; the append below is still tried.
                    MessageBox.Show(constrErrMsg_FailToGenErrLog_E + constrErrLogName + ".", constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // Each line holds the time text from Tool.GetNowTimStr(true), then " Error:", the
            // message and a newline.
            strErrMsg = Tool.GetNowTimStr(true) + " Error:" + strMsg
                    + Environment.NewLine;


            if (MyFile.WriteTxtFileAdd(strPath, Tool.GetEncodingType(), strErrMsg) == false)
            {
                MessageBox.Show(constrErrMsg_FailToWriteErrLog_E, constrErrMsg_Ttl_Err_E, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }
        #endregion

        #region[処理名 SaveLatestPortNum]
        /// <summary>
        /// Rewrites the PortNumberIdx value in Setting.xml with nIdx by replacing that element with
        /// a new one.
        /// </summary>
        private void SaveLatestPortNum(int nIdx)
        {
            XmlDocument xDoc = new XmlDocument();
            // A null resolver keeps Load from fetching external resources such as a DTD.
            xDoc.XmlResolver = null;
            XmlElement childElem;
            XmlText childText;
            XmlElement rootElement;
            string fileName = constrSettingXMLName;

            try
            {
                xDoc.Load(fileName);
                // ドキュメント要素の取得
                rootElement = xDoc.DocumentElement;

                // ポート番号タグの要素コレクションを作成
                XmlNodeList target = rootElement.GetElementsByTagName(constrSettingXML_Port_Tag);

                // 子要素を作成
                childElem = xDoc.CreateElement(constrSettingXML_Port_Tag);
                // The text content is the combo index, for example "4" for port 5.
                childText = xDoc.CreateTextNode(nIdx.ToString());
                childElem.AppendChild(childText);

                // 書き換え
                rootElement.ReplaceChild(childElem, target.Item(0));

                // XMLファイルを保存
                xDoc.Save(fileName);
            }
            catch (System.Exception Ex)
            {
                // ReplaceChild needs the first PortNumberIdx element to be a direct child of the
                // root; a missing or nested tag throws, the exception is only traced, and the file
                // is not saved.
                Trace.WriteLine(Ex.StackTrace);
            }
        }
        #endregion

        #endregion
    }
}
