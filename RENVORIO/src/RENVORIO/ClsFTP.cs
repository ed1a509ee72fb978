/*
 * Uploads files to one FTP server. The constructor keeps only the server address and the
 * credentials. GotoDirectory creates each level of a path and remembers it, and UploadFileAsync
 * sends a file into that directory, re-raising progress and completion with this object as sender.
 * Without an earlier GotoDirectory, files go to "/".
 */
using System;
using System.IO;
using System.Net;

namespace RENVORIO
{
    /// <summary>
    /// FTP用戶端: 切換(並建立)遠端目錄, 非同步上傳檔案並轉發上傳進度/完成事件
    /// </summary>
    class ClsFTP
    {
        public delegate void De_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e);
        public delegate void De_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e);
        public event De_UploadFileCompleted UploadFileCompleted;
        public event De_UploadProgressChanged UploadProgressChanged;

        private Uri _Uri;
        private NetworkCredential _Credential;
        private string _DirectoryPath = "/";

        public ClsFTP(Uri FtpUri, string strUserName, string strPassword)
        {
            _Uri = new Uri(FtpUri.GetLeftPart(UriPartial.Authority));
            _Credential = new NetworkCredential(strUserName, strPassword);
        }

        /// <summary>
        /// 切換到遠端目錄(相對於登入目錄), 沿路不存在的目錄逐層建立
        /// </summary>
        public void GotoDirectory(string DirectoryName)
        {
            string path = "";
            // Backslashes count as slashes, and empty or "." segments are skipped; "logs\x/./y"
            // sends MKD for /logs, /logs/x and /logs/x/y in turn.
            foreach (string dir in DirectoryName.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (dir == ".") continue;
                path += "/" + dir;
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(_Uri, path));
                request.Credentials = _Credential;
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                try
                {
                    // Any WebException is swallowed, so a failed MKD never stops the loop.
                    request.GetResponse().Close();
                }
                catch (WebException)
                {
                    //目錄已存在; 伺服器無法連線時由之後的上傳回報錯誤
                }
            }
            // The trailing slash lets a file name be appended; with no usable segments this is
            // "/".
            _DirectoryPath = path + "/";
        }

        /// <summary>
        /// 上傳檔案到目前目錄, 結果由UploadFileCompleted事件通知
        /// </summary>
        public void UploadFileAsync(string LocalFullPath, bool OverWriteRemoteFile)
        {
            Uri remote = new Uri(_Uri, _DirectoryPath + Path.GetFileName(LocalFullPath));
            // Without overwrite, the directory is listed synchronously, and an IOException is
            // thrown before any upload starts if a listed name matches the local file name;
            // listing errors reach the caller directly.
            if (!OverWriteRemoteFile)
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(_Uri, _DirectoryPath));
                request.Credentials = _Credential;
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    foreach (string name in reader.ReadToEnd().Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        if (Path.GetFileName(name) == Path.GetFileName(LocalFullPath))
                            throw new IOException("FTP伺服器上已存在檔案" + remote);
                }
            }
            // Each call gets its own WebClient, disposed in its completion handler before the
            // event is forwarded.
            WebClient client = new WebClient();
            client.Credentials = _Credential;
            client.UploadProgressChanged += (sender, e) => { if (UploadProgressChanged != null) UploadProgressChanged(this, e); };
            client.UploadFileCompleted += (sender, e) =>
            {
                client.Dispose();
                if (UploadFileCompleted != null) UploadFileCompleted(this, e);
            };
            // Returns at once; transfer failures arrive in the completed event's Error instead of
            // being thrown.
            client.UploadFileAsync(remote, WebRequestMethods.Ftp.UploadFile, LocalFullPath);
        }
    }
}
