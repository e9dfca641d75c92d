namespace DrvVi2Api
{
    // コマンド種別
    public enum CommandType
    {
        // The default (0): an OdsCom whose first Open fails still reports a read.
        EEPROM_COMM_READ = 0,       // EEPROMイメージ読み出し
        EEPROM_COMM_WRITE,          // EEPROMイメージ書き込み
        EEPROM_COMM_ZERO,           // EEPROMゼロ点書き込み
    }

    // コマンド実行ステータス
    public enum CmdExecSts
    {
        EXECSTS_INIT = 0,           // 初期状態
        EXECSTS_SEND,               // 送信中
        EXECSTS_RECV,               // 受信中
        EXECSTS_FIN,                // 完了
        EXECSTS_ERR,                // エラー
    }

    // ゼロ点書き込みモード
    public enum ZeroMode
    {
        EEP_ZERO_MODE_D = 0,        // モードD (D0)
        EEP_ZERO_MODE_M,            // モードM (M0)
    }
}
