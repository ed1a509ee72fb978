/*
 * Writes text log lines to a file that is opened once in the constructor and kept open until
 * Close. The constructor creates the folder if needed, builds the file name (optionally with a
 * yyyyMMdd suffix), and either appends to the file or truncates it. Every write then prefixes a
 * timestamp from Date.NowTime(), flushes at once, and swallows any exception. If opening fails,
 * the writer stays null and all later writes quietly do nothing.
 */
using System;
using System.Linq;
using System.IO;

namespace RENVORIO
{
    class WriterLOG
    {
        StreamWriter sw_Log;
        /// <summary>
        /// Builds one line from the labelled source, line, entry type and message, then passes it
        /// to WriteEntryData, which adds its own timestamp in front.
        /// </summary>
        public void WriteError(string source, string errorLine, string message, System.Diagnostics.EventLogEntryType logentrytype)
        {
            string Time = Date.NowTime().ToString("yyyy/MM/dd HH:mm:ss");
            // Only CRLF pairs are removed; a bare LF or CR stays in the message.
            message = message.Replace("\r\n", "");
            string Data =   "日期：" + Time + ", 訊息來源：" + source +",訊息來源行數：" + errorLine + " , 訊息類型：" + logentrytype.ToString() + " , 訊息明細：" + message.Trim() ;
            this.WriteEntryData(Data);
        }
        public string ASTR_FileName = null;
        public string ASTR_FolderName = null;

        //傳入檔名和路徑
        public WriterLOG(string STR_FileName, string FilePath, bool bolWriteopen = true,bool bolDate = true,bool bolclear = false)
        {
            try
            {                


                ASTR_FileName = STR_FileName;
                ASTR_FolderName = FilePath;
                if (!Directory.Exists(ASTR_FolderName))
                {
                    Directory.CreateDirectory(ASTR_FolderName);
                }
                String path = "";
               
                // With STR_FileName "Order" and bolDate true, the path is FilePath\Order, then
                // today's yyyyMMdd, then .txt, so each day starts a new file.
                if (bolDate )
                    path = FilePath + "\\" + ASTR_FileName + System.DateTime.Now.ToString("yyyyMMdd") + ".txt";
                else
                    path = FilePath + "\\" + ASTR_FileName + ".txt";

                FileStream fswLog = null;
                // An existing file is appended to unless bolclear is true, in which case it is
                // recreated empty. FileShare.ReadWrite lets other processes read or write the file
                // while it is open here.
                if (File.Exists(path) && !bolclear)
                {
                    fswLog = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                }
                else
                {
                    fswLog = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                }


                sw_Log = new StreamWriter(fswLog );
                if (bolWriteopen )
                {
                    sw_Log.WriteLine(Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff") + " -->:Open Log File");
                    sw_Log.Flush();
                }
            }
            catch (Exception exception)
            {

                // The exception is discarded, which leaves sw_Log null.
                string Errormsg = exception.ToString();

            }
        }
        // 關閉LOG文字檔
        public void Close()
        {
            try
            {
                // sw_Log is not reset after closing, so later writes throw inside their try blocks
                // and are dropped.
                if (sw_Log != null)
                {
                    sw_Log.Close();
                    sw_Log.Dispose();
                }

            }
            catch (Exception exception)
            {
                string Errormsg = exception.ToString();

            }
        }
        //將列印訊息輸出
        public void WriteEntryData(string LSTR_LogData)
        {

            try
            {
               
              
                if (sw_Log != null)
                {
                    // Flushing after each line keeps the file current even if the process stops
                    // without calling Close.
                    sw_Log.WriteLine(Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff") + " -->:" + LSTR_LogData);
                    sw_Log.Flush();
                }


            }
            catch (Exception exception)
            {

                string Errormsg = exception.ToString();
            }

        }
        /// <summary>
        /// Works like WriteEntryData but writes the text as given, with no timestamp or arrow
        /// prefix.
        /// </summary>
        public void WriteEntryDataNotime(string LSTR_LogData)
        {

            try
            {
               
                if (sw_Log != null)
                {
                    sw_Log.WriteLine(LSTR_LogData);
                    sw_Log.Flush();
                }


            }
            catch (Exception exception)
            {

                string Errormsg = exception.ToString();
            }

        }



    }
}
