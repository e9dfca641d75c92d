using System;
using System.IO;
using System.Reflection;

namespace ServerAPIConnector
{
    /// <summary>
    /// The debug data named by [DebugSettings] DEBUG_DATA in the ini file.
    /// </summary>
    public class DebugData
    {
        private string m_data;

        /// <summary>
        /// Reads the file; a relative name counts from the assembly's folder, as the ini does.
        /// False when no file is named or it cannot be read.
        /// </summary>
        public bool load()
        {
            string fileName = Utility.GetDebugDataFile();
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            try
            {
                m_data = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
