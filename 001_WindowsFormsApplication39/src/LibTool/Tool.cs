/*
 * Static helpers for the Windows Forms program: process checks that keep a second copy from
 * starting, integer scaling through a 64-bit intermediate, generic comparisons, character and bit
 * tests, word packing and splitting, message boxes, timestamp strings, screen capture to a bitmap
 * file, and an encoding chosen from the culture. The class keeps no fields, so each method works
 * only on its arguments, the process list, the clock or the current thread's culture. Program
 * calls IsDualStart before it shows its main form, and IsDualStart uses HasModule to count copies
 * run by a host process. GetEncodingType builds on GetLangType, and GetVersion and GetVersionEx
 * both read the version through GetVerInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Management;
using System.Globalization;
using System.Threading;
using System.Security.Principal;

namespace LibTool
{
	public class Tool
	{
		/// <summary>
		/// 現在のEXE配置パス取得
		/// </summary>
		public static string GetAppFolder()
		{
			// Returns the application domain's base directory, not the current working directory,
			// so the result stays the same if the working directory changes.
			return AppDomain.CurrentDomain.BaseDirectory;
		}

		/// <summary>
		/// 2重起動チェック
		/// </summary>
		public static bool IsPrevInstance(Mutex mutex)
		{
			// A zero timeout makes WaitOne a test that does not block: false means another holder
			// owns the mutex, which counts as an earlier instance. On success the calling thread
			// keeps ownership, so the caller must keep the Mutex alive for as long as this
			// instance should count.
			if (mutex.WaitOne(0, false) == false)
			{
				return true;
			}
			return false;
		}

        public static bool IsDualStart()
        {
            Process current = Process.GetCurrentProcess();
            Process[] localByName = Process.GetProcessesByName(current.ProcessName);
            // A runtime host such as Mono names the other copies after itself, so those count when
            // they have loaded a file of this program's name.
            string strHost = System.IO.Path.GetFileNameWithoutExtension(current.MainModule.FileName);
            // When the main module's file name equals the process name, the program runs directly
            // and no hosted copies are counted. Otherwise, host processes other than this one
            // count only if HasModule finds a module named ProcessName plus .exe.
            int nHosted = (strHost == current.ProcessName) ? 0 : Array.FindAll(Process.GetProcessesByName(strHost),
                p => p.Id != current.Id && HasModule(p, current.ProcessName + ".exe")).Length;
            // localByName includes the current process, so a total above 1 means at least one
            // other copy, either by name or hosted; for example, one other copy by name gives 2 +
            // 0 and returns true.
            if (localByName.Length + nHosted > 1)
            {
                return true;
            }

            return false;
        }


		private static bool HasModule(Process p, string strModule)
		{
			try
			{
				// Returns true at the first module whose name matches under ordinal,
				// case-sensitive equality; reading Modules can throw, and any failure is logged
				// and treated as no match.
				foreach (ProcessModule m in p.Modules)
				{
					if (m.ModuleName == strModule) return true;
				}
			}
			catch (Exception ex)
			{
				// Another user's process cannot be read.
				Trace.WriteLine(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// プロセス検索
		/// </summary>
		/// <param name="strProcName">プロセス名</param>
		/// <returns></returns>
		public static bool FindProcess(string strProcName)
		{
			bool bRet = false;
			try
			{
				// Checks every running process name with CompareStr and stops at the first match;
				// a null strProcName makes CompareStr throw, which is caught and gives false.
				Process[] plist = Process.GetProcesses();
				foreach (Process p in plist)
				{
					if (Tool.CompareStr(strProcName, p.ProcessName))
					{
						bRet = true;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return bRet;
		}

		/// <summary>
		/// 乗算商
		/// </summary>
		/// <param name="nNumber">(被)乗数</param>
		/// <param name="nNumerator">乗数</param>
		/// <param name="nDenominator">基数</param>
		/// <returns></returns>
		public static int MulDiv(int nNumber, int nNumerator, int nDenominator)
		{
			// A zero denominator returns -1 instead of throwing. The product is widened to long
			// before dividing, so 100000 * 50000 / 1000 gives 5000000 without int overflow; the
			// division truncates toward zero.
			if (nDenominator == 0) return -1;
			return (int)(((long)nNumber * nNumerator) / nDenominator);
		}

		/// <summary>
		/// 乗算商
		/// </summary>
		/// <param name="nNumber">(被)乗数</param>
		/// <param name="nNumerator">乗数</param>
		/// <param name="nDenominator">基数</param>
		/// <returns></returns>
		public static int MulDiv(Int64 nNumber, int nNumerator, int nDenominator)
		{
			if (nDenominator == 0) return -1;
			// nNumber is already 64-bit, so the multiply happens in long and the division
			// truncates toward zero, e.g. 7 * 3 / 2 gives 10.
			return (int)((nNumber * nNumerator) / nDenominator);
		}

		/// <summary>
		/// 乗算商
		/// </summary>
		/// <param name="nNumber">(被)乗数</param>
		/// <param name="nNumerator">乗数</param>
		/// <param name="nDenominator">基数</param>
		/// <returns></returns>
		public static int MulDiv(Int64 nNumber, int nNumerator, Int64 nDenominator)
		{
			// Works like the previous overload but takes a 64-bit denominator; a zero denominator
			// still maps to -1.
			if (0L == nDenominator) return -1;
			return (int)((nNumber * nNumerator) / nDenominator);
		}

        /// <summary>
        /// 指定パーセント値取得
        /// </summary>
        /// <param name="target"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public static double GetValForPercent(double target, int percent)
        {
            // The product is computed in double; for example, target 250.0 with percent 12 gives
            // 3000 / 100 = 30.0, and the float literal 100 widens to double exactly.
            return (target * percent) / 100.0f;
        }


		/// <summary>
		/// 引数の内大きい方を返す
		/// </summary>
		/// <param name="a">比較値1</param>
		/// <param name="b">比較値2</param>
		/// <returns></returns>
		public static T Max<T>(T a, T b) where T : IComparable
		{
			// Only a strictly greater a is returned, so a tie returns b.
			if (0 < a.CompareTo(b))
			{
                return a;
			}
			else
			{
				return b;
			}
		}

		/// <summary>
		/// 引数の内小さい方を返す
		/// </summary>
		/// <param name="a">比較値1</param>
		/// <param name="b">比較値2</param>
		/// <returns></returns>
		public static T Min<T>(T a, T b) where T : IComparable
		{
			// A tie also returns b here, so with equal arguments Max and Min both give the second
			// argument.
			if (0 <= a.CompareTo(b))
			{
				return b;
			}
			else
			{
				return a;
			}
		}

		/// <summary>
		/// 値の比較
		/// </summary>
		/// <param name="a">比較値1</param>
		/// <param name="b">比較値2</param>
		/// <returns></returns>
		public static Boolean Equal<T>(T a, T b) where T : IComparable
		{
			// Equality means CompareTo returns 0; for strings that comparison follows culture
			// rules rather than ordinal equality.
			if (a.CompareTo(b) != 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// サイズの判定
		/// </summary>
		/// <param name="a">比較値1</param>
		/// <param name="b">比較値2</param>
		/// <returns></returns>
		public static Boolean IsSize<T>(T a, T b) where T : IComparable
		{
			// True only when a is strictly less than b; equal values give false.
			if (a.CompareTo(b) >= 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// 数値が範囲内かどうか
		/// </summary>
		/// <param name="tgt">比較対象</param>
		/// <param name="min">最小値</param>
		/// <param name="max">最大値</param>
		public static Boolean Within(int tgt, int min, int max)
		{
			// Both bounds are inclusive: with min 1 and max 10, the values 1 and 10 pass while 0
			// and 11 fail. If min is greater than max, no value passes.
			if ((tgt < min) || (max < tgt)) return false;
			return true;
		}

		public static Boolean WithinEx(UInt32 tgt, UInt32 min, UInt32 max)
		{
			// Unsigned form with the same inclusive bounds, so the full UInt32 range is checked
			// without any sign conversion.
			if ((tgt < min) || (max < tgt)) return false;
			return true;
		}


		/// <summary>
		/// 文字列の比較
		/// </summary>
		/// <param name="str1">比較対象1</param>
		/// <param name="str2">比較対象2</param>
		/// <returns>true:一致</returns>
		public static Boolean CompareStr(string str1, string str2)
		{
			// String.CompareTo uses the current culture. A null str1 throws
			// NullReferenceException, while a null str2 compares as greater and gives false.
			if (0 == str1.CompareTo(str2))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Asciiの判定
		/// </summary>
		/// <param name="str">判定対象</param>
		/// <returns>true:Ascii</returns>
		public static Boolean CheckAscii(string str)
		{
			int ch = 0;
			// null is rejected, but an empty string has no character that can fail and returns
			// true; every UTF-16 code unit must be at most 127, the top of the ASCII range.
			if (null == str) return false;
			for (int i = 0; i < str.Length; ++i)
			{
				ch = str[i];
				if (127 < ch)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Ascii進数の判定
		/// </summary>
		/// <param name="str">判定対象</param>
		/// <returns>true:Ascii</returns>
		public static Boolean CheckAsciiNum(string str)
		{
			int iCh = 0;
			// Only code units 48 through 57, the ASCII digits '0' to '9', pass, so signs, spaces,
			// decimal points and non-ASCII digits fail; as in CheckAscii, null gives false and an
			// empty string gives true.
			if (null == str) return false;
			for (int i = 0; i < str.Length; ++i)
			{
				iCh = str[i];
				if (!((48 <= iCh) && (iCh <= 57)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// セミコロンの判定
		/// </summary>
		/// <param name="str">判定文字列</param>
		/// <returns>true：セミコロン含む</returns>
		public static Boolean CheckSemicolon(string str)
		{
			if (null == str) return false;
			// IndexOf returns -1 when the character is absent, so any index of 0 or more means at
			// least one semicolon.
			if (0 <= str.IndexOf(';')) return true;
			return false;
		}

		/// <summary>
		/// 16進数文字可能判定
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static Boolean CheckHexChar(String str)
		{
			int i;
			try
			{
				// Each character is parsed on its own as base 16. A character outside 0-9, a-f and
				// A-F makes Convert.ToByte throw, and that is caught and returned as false. An
				// empty string returns true, and a null string throws inside the try and also
				// gives false.
				for (i = 0; i < str.Length; i++)
				{
					Convert.ToByte(str[i].ToString(), 16);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 文字数取得
		/// </summary>
		/// <param name="str"></param>
		/// <param name="ch"></param>
		/// <returns></returns>
		public static int GetCharCounts(string str, char ch)
		{
			int iCounts = 0;
			// Counts exact code-unit matches; a null str throws instead of returning 0.
			for (int i = 0; i < str.Length; i++)
			{
				if (ch == str[i]) iCounts++;
			}
			return iCounts;
		}

		/// <summary>
		/// 変換
		/// </summary>
		/// <param name="byLow"></param>
		/// <param name="byHigh"></param>
		/// <returns></returns>
		public static ushort MakeWord(byte byLow, byte byHigh)
		{
			// byHigh is promoted to int before the shift, so low 0x12 and high 0x34 give 0x3412
			// with no bits lost before the cast.
			return ((ushort)(byLow | (byHigh << 8)));
		}
		public static uint MakeDWord(ushort usLow, ushort usHigh)
		{
			// usHigh goes into the upper 16 bits; for example, low 0x0001 and high 0x0002 give
			// 0x00020001.
			return (uint)usLow | (((uint)usHigh) << 16);
		}
		public static UInt64 MakeU64(uint nLow, uint nHigh)
		{
			// Both halves are cast to UInt64 before the shift, because shifting a 32-bit uint by
			// 32 would leave it unchanged.
			return ((UInt64)nLow | ((UInt64)nHigh << 32));
		}

		public static uint LoDword(UInt64 n64Data)
		{
			// The cast keeps only the low 32 bits, which matches the nLow given to MakeU64.
			return ((uint)n64Data);

		}

		public static uint HiDword(UInt64 n64Data)
		{
			// Shifting right by 32 brings the upper half down, so HiDword(MakeU64(lo, hi)) returns
			// hi.
			return ((uint)((n64Data >> 32) & 0xFFFFFFFF));

		}

		public static ushort LoWord(uint nData)
		{
			// LoWord and HiWord split a uint the way MakeDWord joins one: 0x00020001 gives 1 and
			// 2.
			return ((ushort)nData);
		}

		public static ushort HiWord(uint nData)
		{
			return ((ushort)((nData >> 16) & 0xFFFF));
		}


		public static byte LoByte(ushort usData)
		{
			// LoByte and HiByte undo MakeWord: 0x3412 gives 0x12 and 0x34.
			return ((byte)usData);
		}

		public static byte HiByte(ushort usData)
		{
			return ((byte)((usData >> 8) & 0xFF));
		}

		public static int GetBitOn(uint nTarget)
		{
			int nCount = 0;
			// Tests each of the 32 bit positions in turn, so the result runs from 0 to 32; for
			// example, 0x0000000B has three set bits.
			uint nBitCheck = 0x00000001;

			for (int i = 0; i < 32; i++)
			{
				if (0 != (nTarget & (nBitCheck << i)))
				{
					nCount++;
				}
			}

			return nCount;
		}

		public static int GetBitOff(uint nTarget)
		{
			int nCount = 0;
			// Counts clear bits, so for any value GetBitOn plus GetBitOff equals 32.
			uint nBitCheck = 0x00000001;

			for (int i = 0; i < 32; i++)
			{
				if (0 == (nTarget & (nBitCheck << i)))
				{
					nCount++;
				}
			}

			return nCount;
		}


		/// <summary>
		/// カラー取得
		/// </summary>
		/// <param name="clrInit">初期表示色</param>
		/// <returns>キャンセルの場合はColor.Black</returns>
		public static Color GetColor(Color clrInit)
		{
			Color clrRet = Color.Black;
			// The dialog opens on clrInit and is disposed after ShowDialog returns, whichever way
			// it was closed.
			ColorDialog dlgColor = new ColorDialog();

			dlgColor.Color = clrInit;

			if (dlgColor.ShowDialog() == DialogResult.OK)
			{
				// 選択されたカラー格納
				clrRet = dlgColor.Color;
			}
			dlgColor.Dispose();
			return clrRet;
		}

		public static Color GetGraphColor(int nIndex)
		{
			// Indices 0 to 7 give a fixed palette in order, so neighbouring series get different
			// colours; any other index, negatives included, gives black.
			switch (nIndex)
			{
				case 0: return Color.Yellow;
				case 1: return Color.Lime;
				case 2: return Color.Cyan;
				case 3: return Color.Magenta;
				case 4: return Color.Orange;
				case 5: return Color.Blue;
				case 6: return Color.BlueViolet;
				case 7: return Color.Brown;
				default: break;
			}
			return Color.Black;
		}

		private static FileVersionInfo GetVerInfo()
		{
			// The version comes from the file version resource of the assembly that contains Tool,
			// found through GetExecutingAssembly.
			return FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
		}
		public static string GetVersion()
		{
			FileVersionInfo ver = GetVerInfo();
			return GetVersion(ver);
		}

		public static string GetVersion(FileVersionInfo ver)
		{
			string strVer;
			strVer  ="Ver ";
			strVer += ver.FileMajorPart.ToString() + ".";
			strVer += ver.FileMinorPart.ToString() + ".";
			strVer += ver.FileBuildPart.ToString();
			return strVer;
		}

		public static string GetVersionEx()
		{
			FileVersionInfo ver = GetVerInfo();
			string strVer;
			strVer  = "Ver ";
			// The d2 format pads each part to at least two digits, so 1.2.3 becomes "Ver
			// 01.02.03", while a part such as 123 keeps all three digits.
			strVer += ver.FileMajorPart.ToString("d2") + ".";
			strVer += ver.FileMinorPart.ToString("d2") + ".";
			strVer += ver.FileBuildPart.ToString("d2");
			return strVer;
		}

		#region メッセージダイアログ
		public static DialogResult ShowMsgBoxQuestion(string msg, string title)
		{
			// Only an exactly empty title is replaced with the default; a null title passes
			// through unchanged.
			if (String.Empty == title)
			{
				title = "Question";
			}
			return MessageBox.Show(msg, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
		}

		private static void ShowMsgBox(string msg, string title, MessageBoxIcon icon)
		{
			// The error, warning and info helpers all call this and differ only in default title
			// and icon; the box always has a single OK button.
			MessageBox.Show(msg, title, MessageBoxButtons.OK, icon);
		}
		public static void ShowMsgBoxError(string msg, string title)
		{
			if (String.Empty == title)
			{
				title = "Error";
			}
			Tool.ShowMsgBox(msg, title, MessageBoxIcon.Hand);
		}

		public static void ShowMsgBoxWaring(string msg, string title)
		{
			if (String.Empty == title)
			{
				title = "Warning";
			}
			Tool.ShowMsgBox(msg, title, MessageBoxIcon.Exclamation);
		}

		public static void ShowMsgBoxInfo(string msg, string title)
		{
			if (String.Empty == title)
			{
				title = "Info";
			}
			Tool.ShowMsgBox(msg, title, MessageBoxIcon.Asterisk);
		}

		public static void ShowErrorMessage(Exception ex, string strMessage)
		{
			// Joins the caller's text, a separator line, the exception message and its stack trace
			// into one error box; an exception that was never thrown has no stack trace, so that
			// section stays blank.
			Tool.ShowMsgBoxError(strMessage + " \n-------------------------\n\nError occurred.\n\n[Error Contents]\n" + ex.Message + "\n\n[Stack Trace]\n" + ex.StackTrace, "Error");
		}
		#endregion

		/// <summary>
		/// 日時取得
		/// </summary>
		/// <param name="bForm">表示文字列状態</param>
		/// <returns>日時</returns>
		public static string GetNowTimStr(Boolean bForm)
		{
			DateTime dt = DateTime.Now;
			string strRet;
			// Uses local time on a 24-hour clock; true gives a separated form, and false gives a
			// 14-digit form whose text order matches time order. The / and : in a format string
			// are replaced by the current culture's separators.
			if (bForm) strRet = dt.ToString("yyyy/MM/dd HH:mm:ss");
			else strRet = dt.ToString("yyyyMMddHHmmss");
			return strRet;
		}

		public static string GetNowTimStrEx()
		{
			string strRet;
			string strTmp;
			string strTmp2;
			// DateTime.Now is read once, so the date, weekday and time all describe the same
			// moment.
			DateTime dt = DateTime.Now;

			strTmp = dt.ToString("yyyy/MM/dd");
			strTmp2 = dt.ToString(" HH:mm");

			// Inserts the weekday as a single Japanese character in parentheses between the date
			// and the time.
			switch (dt.DayOfWeek)
			{
				case DayOfWeek.Sunday:      // 0
					strTmp += "(日)";
					break;
				case DayOfWeek.Monday:      // 1
					strTmp += "(月)";
					break;
				case DayOfWeek.Tuesday:     // 2
					strTmp += "(火)";
					break;
				case DayOfWeek.Wednesday:   // 3
					strTmp += "(水)";
					break;
				case DayOfWeek.Thursday:    // 4
					strTmp += "(木)";
					break;
				case DayOfWeek.Friday:      // 5
					strTmp += "(金)";
					break;
				case DayOfWeek.Saturday:    // 6
					strTmp += "(土)";
					break;
				default:
					strTmp += "";
					break;
			}
			// The result has the date, then the weekday, then hour and minute, with no seconds.
			strRet = strTmp + strTmp2;
			return strRet;
		}

		//get date
		public static string GetNowDateStr()
		{
			return DateTime.Now.ToString("yyyy/MM/dd");
		}

		//get time
		public static string GetNowTimStr()
		{
			// Includes seconds, unlike GetNowTimStrEx.
			return DateTime.Now.ToString("HH:mm:ss");
		}

		/// <summary>
		/// 指定矩形をキャプチャ
		/// </summary>
		/// <param name="rc"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static Boolean GetScreenCap(Rectangle rc, string path)
		{
			// Copies the screen area that starts at rc's top-left corner into a bitmap of rc's
			// size and saves it as BMP at path. Any failure, such as a zero-sized rectangle, a
			// capture error or a path that cannot be written, is logged and returns false.
			Boolean bRet = false;
			try
			{
				//Create a new bitmap.
				using (Bitmap bmp = new Bitmap(
					rc.Width,
					rc.Height,
					PixelFormat.Format32bppArgb))
				{
					//Create a graphics object from the bitmap.
					using ( Graphics gr = Graphics.FromImage(bmp))
					{
						//Take the screenshot from the upper left corner to the right bottom corner.
						gr.CopyFromScreen(
							rc.X,
							rc.Y,
							0,
							0,
							rc.Size,
							CopyPixelOperation.SourceCopy);
					}
					// The save comes after the Graphics is disposed, so the copied pixels are all
					// in the bitmap before it is written.
					bmp.Save(path, ImageFormat.Bmp);
				}
				// Reached only when both the capture and the save succeeded.
				bRet = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
			return bRet;
		}

		/// <summary>
		/// 現在使用言語取得
		/// </summary>
		/// <returns></returns>
		public static int GetLangType()
		{
			// One LCID gives 1; the other LCID tested here and every other culture give 0.
			int nRet = 0;
			CultureInfo ci = Thread.CurrentThread.CurrentCulture;

			if (0x0411 == ci.LCID)
			{
				nRet = 0;
			}
			else if (0x0409 == ci.LCID)
			{
				nRet = 1;
			}
			return nRet;
		}

		/// <summary>
		/// 使用言語のエンコードタイプ取得
		/// </summary>
		/// <returns></returns>
		public static Encoding GetEncodingType()
		{
			int nLang = 0;
			Encoding enc = null;

			// 0, and any value other than 1, selects Shift_JIS, while 1 selects UTF-8.
			nLang = GetLangType();
			if (nLang == 0)
			{
				enc = Encoding.GetEncoding("shift_jis");
			}
			else if (1 == nLang)
			{
				enc = Encoding.GetEncoding("utf-8");
			}
			else
			{
				enc = Encoding.GetEncoding("shift_jis");
			}
			return enc;
		}
	}
}
