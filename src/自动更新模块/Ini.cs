/*
 * Wraps the kernel32 private-profile functions for one INI file whose path is fixed at
 * construction; reads return an empty string when nothing is found.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace 自动更新模块
{
    class Ini
    {
        private string sPath;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        
        public Ini(string path)
        {
            sPath = path;
        }

        public void WriteValue(string section, string key, string value)
        {
            // The API's return value is ignored, so a failed write goes unreported.
            WritePrivateProfileString(section, key, value, sPath);
        }

        public string ReadValue(string section, string key)
        {
            // Values longer than the 32768-character buffer come back truncated; a missing file,
            // section or key yields the empty default.
            StringBuilder sTemp = new StringBuilder(1024*32);
            GetPrivateProfileString(section, key, "", sTemp, 1024*32, sPath);

            return sTemp.ToString();
        }
    }
}
