/*
 * Turns on visual styles and default text rendering, exits at once if Tool.IsDualStart finds
 * another copy, and otherwise runs Form1.
 */
using System;
using System.Windows.Forms;
using LibTool;

namespace WindowsFormsApplication39
{
	static class Program
	{
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			if (Tool.IsDualStart())
			{
				return;
			}
			Application.Run(new Form1());
		}
	}
}
