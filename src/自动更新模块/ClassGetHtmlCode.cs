/*
 * Downloads one address to a local file with WebClient and hands back a status string instead of
 * throwing. Failures from the address, the network or the local write all come back as the
 * exception's message.
 */
using System;
using System.Net;

namespace 自动更新模块
{
    class ClassGetHtmlCode
    {
        /// <summary>
        /// 下载文件到本地，成功返回""，失败返回错误信息
        /// </summary>
        public string DownLoadFile(string sUrl, string sLocalPath)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(sUrl, sLocalPath);
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
