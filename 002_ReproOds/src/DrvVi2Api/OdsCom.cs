/*
 * Runs EEPROM read, write and zero-point write sequences with an ECU through the native
 * DDL2Dll.dll. A Start method opens the port at 10400 baud, records the command type, starts a 20
 * ms repeating timer and selects the DLL mode. Each timer tick goes through EepromComm to the
 * matching Comm method, which polls OdsGetCommStatus and maps the code onto _CmdExecSts as SEND,
 * RECV, FIN or ERR. On completion or error an End method stops the timer and closes the handle, so
 * callers learn the outcome by polling OdsCom_GetCmdExecSts. The 128-word image moves through
 * gtEepromInfo: EepromReadGetData fills a read copy and a write copy, EepromWriteRenewData edits
 * the write copy, and EepromWriteStart hands it to the DLL. All three sequences share one handle,
 * one timer and one status field, and every Start closes any open handle before opening a new one.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;  //Trace

using Microsoft.VisualBasic;
using System.Timers;


namespace DrvVi2Api
{
    public class OdsCom
    {
        /// <summary>
        /// Each extern here binds to an export of DDL2Dll.dll, loaded on first call, so a missing
        /// DLL or entry point shows up as an exception at that call; Open, Close and CheckDDL2Dll
        /// catch such exceptions.
        /// </summary>
        [DllImport("DDL2Dll.dll")]
        public extern static void OdsSetMode(int dwMode);

        /// <summary>
        /// Returns the DLL's current progress code as an int; the Comm methods widen it to long and
        /// compare it with the EEP_* constants.
        /// </summary>
        [DllImport("DDL2Dll.dll")]
        public extern static int OdsGetCommStatus();

        /// <summary>
        /// Open treats any non-zero handle returned here as success.
        /// </summary>
        [DllImport("DDL2Dll.dll")]
        public extern static IntPtr DDL2DLL_Open(int lPort, int lBaud, int lSendBuff, int lRecvBuff);

        [DllImport("DDL2Dll.dll")]
        public extern static int DDL2DLL_Close(IntPtr hComm);

        [DllImport("DDL2Dll.dll")]
        public extern static int DDL2DLL_Read(int hComm, ref byte pbyBuff, int lSize);

        [DllImport("DDL2Dll.dll")]
        public extern static long DDL2DLL_Write(int hComm, ref byte pbyBuff, int lSize);

        [DllImport("DDL2Dll.dll")]
        public extern static int DDL2DLL_WriteBreak(int hComm, ref byte pbyBuff, int lSize, int lTini, int lTwup);

        /// <summary>
        /// Both image transfers take a reference to the first element of an int array plus a count;
        /// this class always passes element 0 of a 128-entry array with a count of 128.
        /// </summary>
        [DllImport("DDL2Dll.dll")]
        public extern static void Eeprom_GetData(ref int pwData, int dwSize);

        [DllImport("DDL2Dll.dll")]
        public extern static void Eeprom_SetData(ref int pwData, int dwSize);

        private const int _MAX_TIMEOUT = 500;          // 受信最大待ち時間(ms)

        /// <summary>
        /// Cast to int and assigned to _nBaudRate on every Open, so the port is opened at this rate
        /// regardless of any earlier value.
        /// </summary>
        private const long conlngComBps  = 10400;       // 通信速度 [1200 65535]

        private const long conlngRecvBufferSize = 1024; // 受信バッファサイズ [1024 16384]
        private const long conlngSendBufferSize = 1024; // 送信バッファサイズ [1024 16384]

        private const long conlngTwup = 50;             // 通信切り替え時間（ICに合わせる） <0x32> (50msに修正 <5.1.0> 2007/4/5)
        private const long conlngTiniL = 25;            // TiniL（ACK後） [1 65535]
	
//------------------------ 共通通信処理

        // DDL2 通信モード: アイドル状態
        public const int conlngCommMode_Idle = 0;

        // DDL2: EEPROM読み出しモード定数
        const   long    EEP_READ_INFO_LNK = 1;
        const   long    EEP_READ_INFO_LNK_ERR = 0x80000001L;
        const   long    EEP_READ_INFO_ACT = 2;
        const   long    EEP_READ_INFO_ACT_ERR = 0x80000002L;
        const   long    EEP_READ_INFO_FIN = 4;

        // DDL2: EEPROM書き込みモード定数
        const   long    EEP_WRITE_INFO_LNK = 16; 
        const   long    EEP_WRITE_INFO_LNK_ERR = 0x80000010L;
        const   long    EEP_WRITE_INFO_MOD = 32; 
        const   long    EEP_WRITE_INFO_MOD_ERR = 0x80000020L;
        const   long    EEP_WRITE_INFO_PAR = 64; 
        const   long    EEP_WRITE_INFO_PAR_ERR = 0x80000080L;
        const   long    EEP_WRITE_INFO_ACT = 256; 
        const   long    EEP_WRITE_INFO_ACT_ERR = 0x80000200L;
        const   long    EEP_WRITE_INFO_CHK = 1024;    
        const   long    EEP_WRITE_INFO_FIN = 2048;    
        const   long    EEP_WRITE_INFO_READ = 8192;
        const   long    EEP_WRITE_INFO_READ_ERR = 0x80002000L;
        const   long    EEP_WRITE_INFO_R_SINGLE = 16384;
        const   long    EEP_WRITE_INFO_R_SINGLE_ERR = 0x80004000L;

        // DDL2: ゼロ点書き込みモード定数
        const   long    EEP_ZERO_INFO_LNK = 4096;
        const   long    EEP_ZERO_INFO_LNK_ERR = 0x80002000L;
        const   long    EEP_ZERO_INFO_CSET = 1048576;
        const   long    EEP_ZERO_INFO_CSET_ERR = 0x80100000L;
        const   long    EEP_ZERO_INFO_CACT = 2097152;
        const   long    EEP_ZERO_INFO_CACT_ERR = 0x80200000L;
        const   long    EEP_ZERO_INFO_CCHK = 4194304;
        const   long    EEP_ZERO_INFO_CCHK_ERR = 0x80400000L;
        const   long    EEP_ZERO_INFO_ASET = 16384;
        const   long    EEP_ZERO_INFO_ASET_ERR = 0x80008000L;
        const   long    EEP_ZERO_INFO_AIND = 8192;
        const   long    EEP_ZERO_INFO_AIND_ERR = 0x80002000L;
        const   long    EEP_ZERO_INFO_ACHK = 65536;
        const   long    EEP_ZERO_INFO_ACHK_ERR = 0x80010000L;
        const   long    EEP_ZERO_INFO_PROC = 262144;
        const   long    EEP_ZERO_INFO_FIN = 131072;

        private enum Error_Codes : int
        {
            STATUS_NOERROR = 0x00,          /**< Function successfully completed. */
            ERR_NOT_SUPPORTED = 0x01,       /**< Function not supported. */
            ERR_INVALID_CHANNEL_ID = 0x02,  /**< Invalid channel identifier used. */
            ERR_INVALID_PROTOCOL_ID
                              = 0x03,       /**< Invalid protocol identifier used. */
            ERR_NULL_PARAMETER = 0x04,      /**< NULL pointer supplied as parameter. */
            ERR_INVALID_IOCTL_VALUE
                              = 0x05,       /**< Invalid ioctl value (not used in 2.02) */
            ERR_INVALID_FLAGS = 0x06,       /**< Invalid flag combination. */
            ERR_FAILED = 0x07,              /**< Unspecific error. */
            ERR_DEVICE_NOT_CONNECTED = 0x08,/**< Can not connect to the physical device. */
            ERR_TIMEOUT = 0x09,             /**< Time-out occured. */
            ERR_INVALID_MSG = 0x0A,         /**< Invalid message. */
            ERR_INVALID_TIME_INTERVAL
                              = 0x0B,       /**< Invalid time interval. */
            ERR_EXCEEDED_LIMIT = 0x0C,      /**< Exceeded maximum number of message filters or
                                  periodic messages */
            ERR_INVALID_MSG_ID = 0x0D,      /**< Invalid message identifier. */
            ERR_DEVICE_IN_USE = 0x0E,       /**< Device is currently in use. */
            ERR_INVALID_IOCTL_ID
                              = 0x0F,       /**< Invalid IOCTL id. */
            ERR_BUFFER_EMPTY = 0x10,        /**< Transmit queue is empty. */
            ERR_BUFFER_FULL = 0x11,         /**< Transmit queue is full. */
            ERR_BUFFER_OVERFLOW = 0x12,     /**< Buffer overflow occured. */
            ERR_PIN_INVALID = 0x13,         /**< Invalid pin number used. */
            ERR_CHANNEL_IN_USE = 0x14,      /**< Using previously closed channel id. */
            ERR_MSG_PROTOCOL_ID = 0x15,     /**< Message consists of a mixed protocol. */
            ERR_INVALID_FILTER_ID
                              = 0x16,       /**< Invalid Msg Filter identifier used. */
            ERR_NO_FLOW_CONTROL
                              = 0x17,       /**< No configured flow control filter matches rx msg */
            ERR_NOT_UNIQUE = 0x18,          /**< Not unique error. */
            ERR_INVALID_BAUDRATE
                              = 0x19,       /**< Invalid Baudrate error */
            ERR_INVALID_DEVICE_ID
                              = 0x1A        /**< Invalid device id */
        }

//------------------------ EEPROM読み出し処理
        // 通信の初期化
        public void CommInit()
        {
            mhComm = IntPtr.Zero;
            mblnCommunication = false;
            // Only the fields are reset here; no native call is made, so a handle that is still
            // open is not closed by this method.
            _CmdExecSts = CmdExecSts.EXECSTS_INIT;
        }
        public void CommSetCommFlag(bool bSts)
        {
            // Open sets this true after getting a non-zero handle, and Close sets it false after a
            // close that throws no exception.
            this.mblnCommunication = bSts;
        }
        public bool CommGetCommFlag()
        {
            return mblnCommunication;
        }

        // コマンドタイプ取得
        public CommandType OdsCom_GetCmdType()
        {
            return _CommandType;
        }
	
        // ゼロ点書込みモード取得
        public ZeroMode OdsCom_GetZeroMode()
        {
            // The mode of the last zero write that EepromZeroStart started.
            return _ZeroMode;
        }

        // コマンド実行ステータス取得
        public CmdExecSts OdsCom_GetCmdExecSts()
        {
            // Callers poll this after a Start; while a sequence runs, the timer thread overwrites
            // it on every tick.
            return _CmdExecSts;
        }
        // コマンド実行ステータス設定
        public void OdsCom_SetCmdExecSts(CmdExecSts Sts)
        {
            // A value set here lasts only until the next Start or timer tick, because each of
            // those writes the status again.
            _CmdExecSts = Sts;
        }

        // EEPROM読み出し開始
        public void EepromCmdRead()
        {
            // The call returns before the sequence finishes; the result appears later through
            // OdsCom_GetCmdExecSts, not as a return value.
            EepromReadStart();
        }

        // EEPROM書き込み開始
        public void EepromCmdWrite()
        {
            EepromWriteStart();
        }

        // EEPROMゼロ点書き込み開始
        public void EepromCmdZero(ZeroMode zrMode)
        {
            EepromZeroStart(zrMode);
        }

        // EEPROMの通信シーケンス
        public void EepromComm()
        {
            // Runs on every timer tick. _CommandType is set by the Start that last opened the
            // port, so it picks which sequence to poll; any other value makes the tick do nothing.
            switch (_CommandType)
            {
                case CommandType.EEPROM_COMM_READ:
                    EepromReadComm();       // EEPROMイメージ読み出し処理
                    break;

                case CommandType.EEPROM_COMM_WRITE:
                    EepromWriteComm();      // EEPROMイメージ書き込み処理
                    break;

                case CommandType.EEPROM_COMM_ZERO:
                    EepromZeroComm();       // EEPROMゼロ点書き込み処理
                    break;

                default:

                    break;
            }
        }

        // EEP-ECUとの接続処理（EEPROMイメージ読み出し）
        public void EepromReadStart()
        {
            // EEPROMイメージ読み出し処理

			// 実行ステータスを送信中にします
            _CmdExecSts = CmdExecSts.EXECSTS_SEND;

            // 通信の前準備
            if ( !Open() )
	        {   // 通信にエラーが発生した場合
                // Open failed, so the sequence never starts: no timer runs, _CommandType keeps its
                // previous value, and ERR is the final status.
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;
                return;
	        }

            // コマンド種別をEEPROM読み出しにします
            _CommandType = CommandType.EEPROM_COMM_READ;

            // 通信用のタイマを起動します
            EepromTimerStart();

            //EEP-ECUモード開始
            OdsSetMode(conlngCommMode_EepRead);
        }

        // EEPROMイメージの読み出し処理をします
        // 通信用のタイマにより一定時間間隔で呼びだされます
        public void EepromReadComm()
        {
            long lngStatus;

            // Status flow for a read: 1 keeps SEND, 2 moves to RECV, 4 ends with FIN. Any other
            // non-negative value, 0 included, ends the read as ERR.
            lngStatus = OdsGetCommStatus(); //DDL2-ECUステータス取得

            // エラーの場合
            if (lngStatus < 0)
            {
                // A code with bit 31 set arrives as a negative int and widens to a negative long,
                // so it ends the read here before the switch is reached.
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;       // 実行ステータスをエラーにします
            }
            else
            {
                switch (lngStatus)
	            {
		            case EEP_READ_INFO_LNK:
			            // リンク開始中
			            _CmdExecSts = CmdExecSts.EXECSTS_SEND;   // 実行ステータスを送信中のままにします
			            // Returning leaves the timer and the handle open so the next tick polls
			            // again; only the fall-through below the switch ends the sequence as an
			            // error.
			            return;
                    case EEP_READ_INFO_ACT:
                        // リンク完了
                        _CmdExecSts = CmdExecSts.EXECSTS_RECV;   // 実行ステータスを受信中にします
                        return;
                    case EEP_READ_INFO_FIN:
			            // 数値化データ受信完了
			            EepromReadEnd(true);				      // EEPROMイメージ読み出し終了処理
			            return;
                    default:
			            // その他
			            _CmdExecSts = CmdExecSts.EXECSTS_ERR;    // 実行ステータスをエラーにします
			            // Falls out to EepromReadEnd(false), which stops the timer and closes the
			            // port but keeps this ERR, because only a true argument sets FIN.
			            break;
	            }
            }

            // エラー時の読み出し終了処理
            EepromReadEnd(false);
        }

        // EEPROMイメージ読み出し終了処理
        public void EepromReadEnd(bool blnFin)
        {
            // 通信用のタイマを停止します
            EepromTimerStop();

            // 正常に終了したときは
            if (blnFin)
	        {
                // 実行ステータスを完了にします
                _CmdExecSts = CmdExecSts.EXECSTS_FIN;
	        }

            // 通信を切断します
            Close();
        }

        // EEPROMイメージ取得
        public int[] EepromReadGetData()
        {
	        // DLL EEPROM読み出しデータ取得
	        int[] intData = new int[conlngEepMAXCount];
            // Both images get fresh arrays on every call, so any reference a caller kept to the
            // old intRData or intWData stops seeing later changes.
            gtEepromInfo.intRData = new int[conlngEepMAXCount];
            gtEepromInfo.intWData = new int[conlngEepMAXCount];

            // The DLL fills intData, 128 entries starting at element 0.
            Eeprom_GetData(ref intData[0], (int)conlngEepMAXCount);

            for ( long intRow = 0;intRow < conlngEepMAXCount;intRow++)
            {
                // Both images start identical; later edits go only to intWData, and the returned
                // intData is a third, separate array.
                gtEepromInfo.intRData[intRow] = intData[intRow];
                gtEepromInfo.intWData[intRow] = intData[intRow];
            }
            //読みだしたイメージを返す
            return (intData);
        }

//------------------------ EEPROM書き込み処理
        // 書き込みデータ取得
        public int[] EepromGetWriteData()
        {
	        // 書き込みデータ取得
            int[] intData = new int[conlngEepMAXCount];

            for ( long intRow = 0; intRow < conlngEepMAXCount; intRow++)
            {
                // Returns a copy, so changing the result does not touch intWData; store changes
                // with EepromWriteRenewData. In this class only EepromReadGetData allocates
                // intWData, so before that call the array is null and this loop throws.
                intData[intRow] = gtEepromInfo.intWData[intRow];
            }

	        return(intData);
        }

        // 書き込みデータ設定
        public void EepromWriteSetData()
        {
	        // 書き込みデータ設定
            int[] intData = new int[conlngEepMAXCount];

            for ( long intRow = 0; intRow < conlngEepMAXCount; intRow++)
            {
                // Copies intWData into a local array and passes that array's first element by
                // reference with a count of 128; it needs intWData allocated, just as
                // EepromGetWriteData does.
                intData[intRow] = gtEepromInfo.intWData[intRow];
            }

            Eeprom_SetData(ref intData[0], (int)conlngEepMAXCount);
        }

        // 書き込みデータ更新
        public void EepromWriteRenewData(int[] intDatas)
        {
	        // 書き込みデータ更新
            for (long intRow = 0; intRow < conlngEepMAXCount; intRow++)
            {
                // Copies the first 128 entries of intDatas. Extra entries are ignored, and a
                // shorter array throws IndexOutOfRangeException partway through, after the earlier
                // entries have already been written.
                gtEepromInfo.intWData[intRow] = intDatas[intRow];
            }
        }

        // EEPROMイメージ書き込み開始
        public void EepromWriteStart()
        {
            // EEPROMイメージ書き込み処理

            // 実行ステータスを送信中にします
            _CmdExecSts = CmdExecSts.EXECSTS_SEND;

            // 通信の前準備
            if (!Open())
            {   // 通信にエラーが発生した場合
                // On a failed Open nothing reaches the DLL: the image is not set, no timer starts
                // and the status ends as ERR.
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;
                return;
            }

            // コマンド種別をEEPROMデータ書き込みにします
            _CommandType = CommandType.EEPROM_COMM_WRITE;

            // イメージデータを書き込みます
            EepromWriteSetData();

            // 通信用のタイマを起動します
            EepromTimerStart();

            // The image goes to the DLL first, then the 20 ms timer starts, then write mode is
            // selected; the first tick comes one interval after the timer starts.
            OdsSetMode(conlngCommMode_EepWrite);
        }

        // EEPROMイメージの書き込み処理をします
        // 通信用のタイマにより一定時間間隔で呼びだされます
        public void EepromWriteComm()
        {
            long lngStatus;

            // Status flow for a write: 16, 32, 64, 256 and 1024 keep SEND; 8192 and 16384 set
            // RECV; 2048 ends with FIN; any other non-negative value, 0 included, ends with ERR.
            lngStatus = OdsGetCommStatus(); //DDL2-ECUステータス取得

            if ( lngStatus < 0 )
            {
                // A negative code is handled as in EepromReadComm and then reaches
                // EepromWriteEnd(true) below.
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;       // 実行ステータスをエラーにします
            }
            else
            {
                switch (lngStatus)
                {
                    case EEP_WRITE_INFO_LNK:
                        // リンク開始中
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;  // 実行ステータスを送信中にします
                        return;

                    case EEP_WRITE_INFO_MOD:
                        // モード選択中
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;   // 実行ステータスを送信中にします
                        return;

                    case EEP_WRITE_INFO_PAR:
                        // パラメータ選択中
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;   // 実行ステータスを送信中にします
                        return;

                    case EEP_WRITE_INFO_ACT:
                        // アクティベートID送信中
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;   // 実行ステータスを送信中にします
                        return;

                    case EEP_WRITE_INFO_READ:
                         // 再読み出し受信中
                         _CmdExecSts = CmdExecSts.EXECSTS_RECV;  // 実行ステータスを受信中にします
                         return;

                    case EEP_WRITE_INFO_CHK:
                         // チェックサム送信中
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;   // 実行ステータスを送信中にします
                        return;

                    case EEP_WRITE_INFO_FIN:
                        // 書込み完了
                        EepromWriteEnd(false);                  // EEPROMデータ書込み終了処理
                        return;

                    case EEP_WRITE_INFO_R_SINGLE:
                        // 転送データ受信中
                        _CmdExecSts = CmdExecSts.EXECSTS_RECV;   // 実行ステータスを受信中にします
                        return;

                    default :
                        // その他
                        _CmdExecSts = CmdExecSts.EXECSTS_ERR;  // 実行ステータスをエラーにします
                        // Falls through to EepromWriteEnd(true), which stops the timer, closes the
                        // port and sets ERR.
                        break;
                }
            }

            // エラー時の書き込み終了処理
            EepromWriteEnd(true);
        }

        // EEPROMイメージ書き込み終了処理
        public void EepromWriteEnd(bool blnErr)
        {
            // Both branches stop the timer and close the port; they differ only in the final
            // status, FIN for false and ERR for true. The status is written after Close, so a
            // poller that sees FIN finds mhComm already cleared.
            if ( !blnErr )
	        {
                // 通信用のタイマを停止します
                EepromTimerStop();

                // 通信を切断します
                Close();

                // 正常に終了したときは
                // 実行ステータスを完了にします
                _CmdExecSts = CmdExecSts.EXECSTS_FIN;
	        }
            else
	        {
                // 通信用のタイマを停止し、通信を切断します
                EepromTimerStop();
                Close();

                // 実行ステータスをエラーにします(暫定対策)
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;
	        }
        }

//------------------------ ゼロ点書き込み処理
        // ゼロ点書き込み開始
        public void EepromZeroStart(ZeroMode zrMode)
        {
            // ゼロ点書き込み処理

            // 実行ステータスを送信中にします
            _CmdExecSts = CmdExecSts.EXECSTS_SEND;

            // 通信の前準備
            if (!Open())
            {   // 通信にエラーが発生した場合
                // _CommandType and _ZeroMode stay unchanged on this path, so OdsCom_GetZeroMode
                // keeps reporting the mode from before the failed open.
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;
                return;
            }

            // コマンド種別をゼロ点書き込みにします
            _CommandType = CommandType.EEPROM_COMM_ZERO;
            _ZeroMode = zrMode;

            // 通信用のタイマを起動します
            EepromTimerStart();

            // Only EEP_ZERO_MODE_M picks M0. Every other ZeroMode value, including any M1/D1
            // variant, goes to D0.
            if (zrMode == ZeroMode.EEP_ZERO_MODE_M)
            {
                //通信ステータス：M0
                OdsSetMode(conlngCommMode_EepZero_M0);
            }
            else
            {
                //通信ステータス：D0
                OdsSetMode(conlngCommMode_EepZero_D0);
            }
        }

        // EEPROMゼロ点の書き込み処理をします
        // 通信用のタイマにより一定時間間隔で呼びだされます
        public void EepromZeroComm()
        {
            long lngStatus;

            // Unlike the read and write pollers, every path that ends this sequence goes through
            // EepromZeroEnd, which picks FIN or ERR from the status already set. Example: 4096
            // keeps SEND and returns; 131072 calls EepromZeroEnd while the status is still SEND,
            // so it becomes FIN; 0 sets ERR, and EepromZeroEnd keeps ERR.
            lngStatus = OdsGetCommStatus(); //DDL2-ECUステータス取得

            // エラーの場合
            if (lngStatus < 0)
            {
                _CmdExecSts = CmdExecSts.EXECSTS_ERR;       // 実行ステータスをエラーにします
                EepromZeroEnd();
                return;
            }

            switch (lngStatus)
            {
                case EEP_ZERO_INFO_LNK:     //DDL2-Linkステータス
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }
                case EEP_ZERO_INFO_CSET:    //CM-制御対象セット
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }
                case EEP_ZERO_INFO_CACT:    //CM-モードセット
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }
                case EEP_ZERO_INFO_CCHK:    //CM-チェックサムセット
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }
                case EEP_ZERO_INFO_ASET:    //A1-IDセット
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }
                case EEP_ZERO_INFO_AIND:    //BL-Lo切替え
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }
                case EEP_ZERO_INFO_ACHK:    //A1-チェックサムセット
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;       // 実行ステータスを送信中にします
                        return;
                    }

                case EEP_ZERO_INFO_PROC:
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_SEND;     //応答待ち (Dual専用)
                        return;
                    }
                case EEP_ZERO_INFO_FIN:
                    {
                        // 書込み完了
                        EepromZeroEnd();            // EEPROMゼロ点書込み終了処理
                        return;
                    }
                default:        // その他
                    {
                        _CmdExecSts = CmdExecSts.EXECSTS_ERR;       // 実行ステータスをエラーにします
                        break;
                    }
            }

            // Reached only from the default case, with ERR already set, so EepromZeroEnd leaves
            // ERR in place.
            EepromZeroEnd();
        }

        // EEPROMゼロ点書き込み終了処理
        public void EepromZeroEnd()
        {
            // 通信用のタイマを停止します
            EepromTimerStop();

            // 通信を切断します
            Close();

            // エラーでなければ実行ステータスを完了にします
            if (_CmdExecSts != CmdExecSts.EXECSTS_ERR)
            {
                // The timer is stopped and the port closed before the status changes; any status
                // other than ERR, such as SEND or RECV, becomes FIN.
                _CmdExecSts = CmdExecSts.EXECSTS_FIN;
            }
        }

//------------------------ 共通通信処理

        // DDL2-ECUオープン
        public bool Open()
        {
            // Close runs first, so a handle left by an earlier sequence is released and the flag
            // is cleared before a new handle is requested; Close catches its own exceptions, so
            // Open goes on even if closing fails.
            bool blnRes;

            // 今回通信切断処理
            Close();

		    try
		    {
                // The baud rate is fixed here, overriding whatever _nBaudRate held.
                _nBaudRate = (int)conlngComBps;

                // The port number is the constructor default of 1 unless SetPortNumber changed it;
                // both buffer sizes are _MAX_BUF_SIZE, 2048.
                mhComm = DDL2DLL_Open(_nPortNumber, _nBaudRate, _MAX_BUF_SIZE, _MAX_BUF_SIZE);

                if (mhComm != IntPtr.Zero)
                {
                    // 通信フラグを有効にします
                    CommSetCommFlag(true);
                    blnRes = true;
                }
                else
                {
                    // A zero handle fails without touching the flag, which the preceding Close
                    // left false if it ran without an exception.
                    blnRes = false;
                }
            }
		    catch ( Exception e)
		    {
                // Exceptions from the native call, such as a DLL that cannot be loaded, become a
                // false result; mhComm keeps the value it had before the call, because the
                // assignment never happened.
                CommSetCommFlag(false);
                blnRes = false;
        	}

	        // 戻り値を返します
	        return(blnRes);
        }

        // DDL2-ECUクローズ
        public bool Close()
        {
            // DDL2DLL_Close is called even when mhComm is already zero, for example on the first
            // Open. Its return value is ignored, so true here only means no exception was thrown.
            bool blnRes;

            try
            {
                // 切断を行います
                DDL2DLL_Close(mhComm);
                mhComm = IntPtr.Zero;

                blnRes = true;

                // 通信フラグを無効にします
                CommSetCommFlag(false);
            }
            catch( Exception e)
            {
                // After an exception the handle and the communication flag keep their old values.
                blnRes = false;
            }

            return (blnRes);

        }

        // DDL2-Dllのアクセス可能チェック
        public bool CheckDDL2Dll()
        {
            // Calls DDL2DLL_Close with a zero handle as a probe: if the DLL or its entry point
            // cannot be loaded, the call throws, the stack trace goes to Trace, and false is
            // returned.
            bool blnRet = false;

            try
            {
                DDL2DLL_Close(IntPtr.Zero);

                blnRet = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.StackTrace);
            }

            return (blnRet);

        }

        // 通信要求
        private void EepromTimerStart()
        {
            // 通信用のタイマを起動します
            TimerSetControl(this.tmrConn, true, conlngEepTimer);
        }

        // 通信要求停止
        private void EepromTimerStop()
        {
            // 通信用のタイマを停止します
            TimerSetControl(this.tmrConn, false, 0);
        }

        // タイマを設定します
        public void TimerSetControl(System.Timers.Timer tmrObj, bool blnEnabled, long lngInterval)
        {
            // Removing and then adding keeps a single TimerTick subscription however often this
            // runs, because -= removes an equal delegate for the same method and target. The
            // handler is always attached to tmrConn, whichever timer tmrObj is.
            tmrConn.Elapsed -= new ElapsedEventHandler(TimerTick);
            tmrConn.Elapsed += new ElapsedEventHandler(TimerTick);

            // Enabled（タイマ動作状態）を指定します
            tmrObj.Enabled = blnEnabled;

            // 間隔（msec単位）を指定します
            if (lngInterval > 0)
            {
                // Stop passes 0, so the interval stays at 20 ms; setting Interval on an enabled
                // System.Timers.Timer restarts its countdown.
                tmrObj.Interval = lngInterval;
            }

            // 繰り返し動作 or 一定時間後停止 の設定をします
            tmrObj.AutoReset = true;
        }

        // タイマの時間間隔で呼ばれます
        private void TimerTick(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so each Comm method and
            // the status it writes run off the caller's thread, once per interval while the timer
            // is enabled.
            EepromComm();
        }

        [Flags()]
        private enum PT_Flags : int
        {
            /** No flags set. */
            NONE = 0,
            /** 0x200 */
            ISO9141_NO_CHECKSUM = 0x200,
            /**  0x1000 */
            ISO9141_K_LINE_ONLY = 0x1000
        }

        private const uint _PROTOCOL_ID_ISO9141 = 0x03;

        private const uint _SET_CONFIG = 0x02;

        private const uint _FIVE_BAUD_INIT = 0x04;

	    private const uint _FAST_INIT = 0x05;

        // IOCTLID in IOCTL
        private const uint _PASS_FILTER = 0x1;

        private const uint _BLOCK_FILTER = 0x2;

        private const uint _FLOW_CONTROL_FILTER = 0x3;

	    // 最大メッセージサイズ
	    private const int _MAX_MSG_SIZE = 4152; 

	    // 通信バッファサイズ
	    private const int _MAX_BUF_SIZE = 2048;


        /// <summary>
        /// Two 128-entry images: intRData keeps what was read, and intWData is the working copy
        /// that EepromWriteRenewData edits and EepromWriteSetData sends. Both are null until
        /// EepromReadGetData allocates them.
        /// </summary>
        public struct stEepromInfo
        {
            public int[] intRData;
            public int[] intWData;
        }

        // EEP-ECU変数 -----------------------------------------------------------------
        private const long  conlngEepMAXCount = 0x80;   // パラメータ最大数
        /// <summary>
        /// The range 0x00 to 0x7F covers the same 128 words as conlngEepMAXCount, which sizes every
        /// image array and every DLL transfer.
        /// </summary>
        private const long conlngEepStartAddress = 0x00; // 開始番地
        private const long conlngEepEndAddress = 0x7F;   // 終了番地

        // EEPROMの通信シーケンス
        private const long conlngEepTimer = 20; // タイマの時間間隔(msec)
            
        /// <summary>
        /// This class uses the struct through the field directly, so array assignments and element
        /// writes land on this instance and not on a copy.
        /// </summary>
        public stEepromInfo   gtEepromInfo;

        /// <summary>
        /// The one timer that all three sequences use; its tick routes by _CommandType.
        /// </summary>
        private System.Timers.Timer tmrConn;

        /// <summary>
        /// Holds a non-zero value from a successful Open until the next Close that throws no
        /// exception.
        /// </summary>
        private IntPtr mhComm;                   // 通信デバイスハンドル

        private bool mblnCommunication;             // 通信状態

        /// <summary>
        /// Mode codes passed to OdsSetMode by the Start methods: 3 for read, 4 for write, 5 for
        /// zero mode M, and 6 for every other zero mode.
        /// </summary>
        public const int conlngCommMode_EepRead = 0x03;         // EEP-ECU Read
        public const int conlngCommMode_EepWrite = 0x04;        // EEP-ECU Write
        public const int conlngCommMode_EepZero_M0 = 0x05;      // EEP-ECU Zero_M0
        public const int conlngCommMode_EepZero_D0 = 0x06;      // EEP-ECU Zero_D0
        public const int conlngCommMode_EepZero_M1 = 0x07;      // EEP-ECU Zero_M1
        public const int conlngCommMode_EepZero_D1 = 0x08;      // EEP-ECU Zero_D1

        /// <summary>
        /// Read only by Open, so a new value takes effect at the next Start.
        /// </summary>
        private int _nPortNumber;
        /// <summary>
        /// Overwritten with 10400 on every Open.
        /// </summary>
        private int _nBaudRate;

        private CommandType _CommandType;
        private ZeroMode _ZeroMode;

        /// <summary>
        /// The progress value callers poll. Start methods write it on the caller's thread, and the
        /// Comm and End methods write it on the timer's thread.
        /// </summary>
        private CmdExecSts _CmdExecSts;

        public OdsCom()
        {
            // Port 1 is used until SetPortNumber is called. The timer starts disabled and gets its
            // Elapsed handler only on the first TimerSetControl call.
            _nPortNumber = 1;
            tmrConn = new System.Timers.Timer();

        }


        //ポートの設定処理
        public void SetPortNumber(int nPortNumber)
        {
            // No range check is made here; the value is passed as-is to DDL2DLL_Open on the next
            // Open.
            _nPortNumber = nPortNumber;
        }

    }
}
