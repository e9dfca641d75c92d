using System.Runtime.InteropServices;

namespace LibTime {
    //時間操作関連
    public class MyTime {
        /// <summary>
        /// GetTickCountを使用する条件
        /// ・プロかー終了の経過時間
        /// 　−　ｍｍ秒、オーバーフロー対応
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetTickCount();
        /// <summary>
        /// GetTickCountからタイムアウトかチェック
        /// </summary>
        /// <param name="old"></param>
        /// <param name="now"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static bool IsTimeout(uint old, uint now, uint timeout) {
            // Unsigned subtraction wraps modulo 2^32, so the elapsed time stays right across the
            // tick counter rollover. For example, old=0xFFFFFFF0 and now=0x00000010 give 0x20,
            // which is 32 ms.
            bool ret = false;

            //*オーバーフロー対応）
            if ((now - old) > timeout) {
                // The test is strict, so an elapsed time exactly equal to timeout is not yet a
                // timeout.
                ret = true;
            }
            return ret;
        }

     

   }
}
