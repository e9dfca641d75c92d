using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

/*ini 파일 읽어오는 클래스*/
namespace ServerAPIConnector
{
    class Config
    {
        /// <summary>
        /// The ini file is looked up next to the executing assembly, not the working directory, so
        /// the tool finds its settings however it is launched.
        /// </summary>
        private string iniFileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ServerAPIConnector.ini");
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        /*ini파일의 세션과 이름을 이용해 밸류값을 StringBuilder에 받아오는 함수*/
        public string IniReadValue(string Section, string Key)
        {
            // Buffer capacity and the size passed below must match; values longer than 254
            // characters come back truncated, since one slot holds the terminator.
            StringBuilder temp = new StringBuilder(255);
            try
            {
                // A missing section, key or file yields the empty default rather than null; the
                // return count is not checked, so an absent key and an empty value look the same
                // to callers.
                GetPrivateProfileString(Section, Key, "", temp, 255, iniFileName);
                return temp.ToString();
            }
            catch
            {
                // Null is returned only when the native call itself throws, so callers can see
                // null, an empty string or a real value.
                return null;
            }
        }
        /*LogEnable get method(ini file의 Value)*/
        public string GetLogEnable()
        {
            return IniReadValue("Log", "LOG_ENABLE");
        }
        /*DebugDataFlie get method(ini file의 Value)*/
        public string GetDebugDataFile()
        {
            return IniReadValue("DebugSettings", "DEBUG_DATA");
        }
        /*DebugModeValue get method(ini file의 Value)*/
        public string GetDebugModeValue()
        {
            return IniReadValue("DebugSettings", "DEBUG");
        }
        /*timeout의 VALUEfile의 Value*/
        public int GetTimeoutValue()
        {
            string Temp=IniReadValue("TIMEOUT", "VALUE");
            // Int32.Parse throws on an empty or non-numeric value and on null, so a missing
            // TIMEOUT entry fails here rather than falling back to a default.
            return Int32.Parse(Temp);
        }
        /*UC01URI file의 Value*/
        public string GetUC01URI()
        {
            return IniReadValue("RestAPIURI", "UC01");
        }
        /*UC02URI file의 Value*/
        public string GetUC02URI()
        {
            return IniReadValue("RestAPIURI", "UC02");
        }
        /*UC03URI file의 Value*/
        public string GetUC03URI()
        {
            return IniReadValue("RestAPIURI", "UC03");
        }
        /*UC04URI file의 Value*/
        public string GetUC04URI()
        {
            return IniReadValue("RestAPIURI", "UC04");
        }
        /*UC05URI file의 Value*/
        public string GetUC05URI()
        {
            return IniReadValue("RestAPIURI", "UC05");
        }
        /*UC19URI file의 Value*/
        public string GetUC19URI()
        {
            return IniReadValue("RestAPIURI", "UC19");
        }
        /*GetCodingDataURI file의 Value*/
        public string GetGetCodingDataURI()
        {
            return IniReadValue("RestAPIURI", "GetCodingData");
        }
        /*GetSKEY file의 Value*/
        public string GetGetKEYURI()
        {
            return IniReadValue("RestAPIURI", "GetKEY");
        }
        /*IMTAuthCheck file의 Value*/
        public string GetIMTAuthCheckURI()
        {
            return IniReadValue("RestAPIURI", "IMTAuthCheck");
        }
        /*TransactionResult file의 Value*/
        public string GetTransactionResultURI()
        {
            return IniReadValue("RestAPIURI", "TransactionResult");
        }

    }


}
