using System;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace LibFile
{
	/// <summary>
	/// Static file helpers in the style of LibTool.Tool: each returns false on failure and
	/// traces the reason.
	/// </summary>
	public class MyFile
	{
		public static bool FolderExists(string strPath)
		{
			return Directory.Exists(strPath);
		}

		public static bool CreateFolder(string strPath)
		{
			try
			{
				Directory.CreateDirectory(strPath);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			return true;
		}

		public static bool FileExists(string strPath)
		{
			return File.Exists(strPath);
		}

		public static bool DeleteFile(string strPath)
		{
			try
			{
				File.Delete(strPath);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Creates an empty file, replacing one that is already there.
		/// </summary>
		public static bool CreateFile(string strPath)
		{
			try
			{
				File.Create(strPath).Dispose();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Appends the text, creating the file when it is missing.
		/// </summary>
		public static bool WriteTxtFileAdd(string strPath, Encoding enc, string strText)
		{
			try
			{
				File.AppendAllText(strPath, strText, enc);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return false;
			}
			return true;
		}
	}
}
