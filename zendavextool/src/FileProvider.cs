/*
 * Appends timestamped lines to a per-day text file. The constructor creates the folder and opens
 * name plus the current yyyyMMdd date with .txt in append mode; Write adds one line and flushes
 * it, and Close ends writing for good. FileShare.ReadWrite lets other readers open the file while
 * it is held.
 */
using System;
using System.IO;

namespace zendavex.tool
{
    /// <summary>
    /// LOG 檔: 路徑下的 名稱+yyyyMMdd.txt, 附加寫入, 每行前加時間
    /// </summary>
    public class FileProvider
    {
        StreamWriter _writer;

        public FileProvider(string path, string name)
        {
            Directory.CreateDirectory(path);
            // The date is taken once at construction, so a writer kept past midnight keeps writing
            // to its first file.
            string file = Path.Combine(path, name + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            _writer = new StreamWriter(new FileStream(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
        }

        internal void Write(string msg)
        {
            // After Close the writer is null, so Write does nothing.
            if (_writer == null) return;
            _writer.WriteLine(Date.NowTime().ToString("yyyyMMdd HH:mm:ss.fff") + " -->:" + msg);
            // Flushing each line keeps the file current even if the process ends without Close.
            _writer.Flush();
        }

        internal void Close()
        {
            if (_writer == null) return;
            _writer.Close();
            _writer = null;
        }
    }
}
