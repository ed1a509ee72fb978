/*
 * Collects a user's client log folders for one or more dates, copies each to a temp folder on a
 * background thread, zips it and uploads the zip over FTP into a folder named for the login ID and
 * date. The constructor reads the FTP settings through the web service and builds the FTP client;
 * Upload only starts a run once that client exists and no earlier run is still going. Copy
 * callbacks, upload-completed events and the CanUpload setter share two counters, the date-to-zip
 * map and the temp folder. When the completed count reaches the number of dates still expected,
 * CanUpload is set back to true, which clears all of that shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using System.Net;
using System.Data;
using RENVORIO;
using RENVORIO.SOLNOBEXTrans;

namespace RENVORIO
{
    class LogInfo
    {
        #region var

        /// <summary>
        /// Number of dates whose upload is still expected. It is set from the date list and lowered
        /// for each date that has no folder or whose copy, zip or upload start fails.
        /// </summary>
        private int _specifyDateCount = 1;
        /// <summary>
        /// Comma-separated list of date folder names; the constructor uses today's date in yyyyMMdd
        /// form when the list is blank.
        /// </summary>
        private string ClientLogSpecify = "";

        private string _loginID = "";

        /// <summary>
        /// Number of uploads finished in the current run, compared with _specifyDateCount to detect
        /// the end of the run.
        /// </summary>
        private int _uploadCompletedCount = 0;
        /// <summary>
        /// Static, so each new LogInfo replaces the logger used by every instance.
        /// </summary>
        public static WriterLOG _logger = null;

        #region ProPerty

        private string folder_path = "";

        private bool _canUpload = true;
        public bool CanUpload
        {
            get { return _canUpload; }
            set
            {
                // Setting true always runs DeleteTemp first, even when the value is already true,
                // so each re-enable removes the temp zips and resets the map and the completed
                // count.
                if (value == true) { DeleteTemp(); }
                if (_canUpload != value)
                {
                    _canUpload = value;
                }

            }
        }

        private string _logTempDirPath = "C:/LogTemp";
        public string LogTempDirPath
        {
            get { return _logTempDirPath; }
            set
            {
                if (_logTempDirPath != value)
                {
                    _logTempDirPath = value;

                }

            }
        }        

        /// <summary>
        /// Maps each date to its zip path; Compress adds entries and DeleteTemp clears them.
        /// </summary>
        private Dictionary<string, string> _logCompressPath = new Dictionary<string, string>();
        public Dictionary<string, string> LogCompressPath
        {
            get { return _logCompressPath; }
            private set
            {
                if (_logCompressPath != value)
                {
                    _logCompressPath = value;
                }

            }
        }
        private ClsFTP _ftp;
        public ClsFTP FTP
        {
            get { return _ftp; }
            private set
            {
                if (_ftp != value)
                {
                    _ftp = value;
                }

            }
        }
        /// <summary>
        /// When this is set, the end of a run sets Uploaded to true; otherwise the end is only
        /// logged.
        /// </summary>
        private bool _closeAfterComplete = false;
        public bool CloseAfterComplete
        {
            get { return _closeAfterComplete; }
            set
            {
                if (_closeAfterComplete != value)
                    _closeAfterComplete = value;

            }
        }       

        private bool _uploaded = false;
        public bool Uploaded
        {
            get { return _uploaded; }
            private set
            {
                if (_uploaded != value)
                {
                    _uploaded = value;
                }

            }
        }       
        public static SOLNOBEXTrans.TradeLogic objWSDataSet;

        #endregion

        #endregion

        #region Constructor
        public LogInfo(TradeLogic objws, WriterLOG objWriterError, string path, string loginid, string date)
        {
            // Each date is appended directly to folder_path, so the path must end with a
            // separator.
            folder_path = path;
            _logger = objWriterError;
            // With folder_path D:\App\Log\ (with a trailing separator), GetParent gives D:\App\Log
            // and its Parent gives D:\App, so temp files go to D:\App\logtemp\.
            _logTempDirPath = System.IO.Directory.GetParent(folder_path).Parent.FullName + "\\logtemp\\";
            _loginID = loginid;
            ClientLogSpecify = date;
            if (ClientLogSpecify.Trim() == "")
                ClientLogSpecify = DateTime.Now.ToString("yyyyMMdd");
            _specifyDateCount = ClientLogSpecify.Split(',').Length;

            // If the settings cannot be read, FTP stays null and Upload returns false.
            GetFTPServer(objws);

        }
        #endregion


        #region public

        #region FUNC

        public bool Upload()
        {
            try
            {
                // Refuses while a run is in progress (CanUpload false) or when no FTP client was
                // built.
                if (this.CanUpload && FTP != null)
                {
                    // Cleared before the copies start, so a second call cannot start an
                    // overlapping run.
                    this.CanUpload = false;
                    // Recounted here because the previous run lowered the count for missing or
                    // failed dates.
                    _specifyDateCount = ClientLogSpecify.Split(',').Length;

                    // AsynCopyDir returns immediately; dates without a folder lower the count at
                    // once, and the rest finish on other threads.
                    foreach (string date in ClientLogSpecify.Split(','))
                        AsynCopyDir(date);
                    // No requested date had a folder: nothing is uploaded, so nothing completes.
                    if (_specifyDateCount == 0) this.CanUpload = true;

                    // True means the run was started, not that anything was uploaded.
                    return true;
                }
                else 
                {
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                _logger.WriteEntryData(ex.Message);
                return false;
            }


        }

        public bool DeleteTemp()
        {
            try
            {
                if (Directory.Exists(LogTempDirPath))
                    Directory.Delete(LogTempDirPath, true);
                this.LogCompressPath.Clear();
                this._uploadCompletedCount = 0;
                return true;
            }
            catch (Exception ex)
            {
                _logger.WriteEntryData(ex.Message.ToString());
                return false;
            }
        }

        #endregion

        #region Func - Async
        private delegate void DirectoryCopyDelegate(string[] sourceDirNames, string destDirName, bool copySubDirs);

        private void AsynCopyDir(string date)
        {
            string specifyLogPath = folder_path + date;
            if (Directory.Exists(specifyLogPath))
            {
                DirectoryCopyDelegate DelegateCopyDirectory =  new DirectoryCopyDelegate(this.CopyDirectory);
                // Runs CopyDirectory through the delegate's BeginInvoke; the date is passed as the
                // async state, so the callback knows which folder to zip and where to upload it.
                DelegateCopyDirectory.BeginInvoke(new string[] { specifyLogPath }  , this.LogTempDirPath + "\\" + date, true , CallBackAfterDirCopied, date);
            }
            else
            {
                _specifyDateCount--;
            }
            return;
        }

        private void CopyDirectory(string[] sourceDirNames, string destDirName, bool copySubDirs)
        {
            foreach (string sourceDirName in sourceDirNames)
            {
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                // A missing source ends the whole call with return, not just this entry.
                if (!dir.Exists)
                    return;

                DirectoryInfo[] dirs = dir.GetDirectories();
                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = Path.Combine(destDirName, file.Name);
                    // Files already in the destination are overwritten.
                    file.CopyTo(temppath, true);
                }

                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = Path.Combine(destDirName, subdir.Name);
                        // Recurses one source at a time, rebuilding the tree under destDirName.
                        CopyDirectory(new string[] { subdir.FullName }, temppath, copySubDirs);
                    }
                }

            }

        }

        private void CallBackAfterDirCopied(IAsyncResult result)
        {
            // Each date's copy ends on its own thread; LogCompressPath and the FTP's current directory are shared.
            lock (LogCompressPath)
            {
            try
            {
            // EndInvoke hands on an error of the copy, so a date copied only in part is not uploaded.
            ((DirectoryCopyDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
            // Compress adds this date's zip path to LogCompressPath, which the upload below reads
            // back.
            Compress(result.AsyncState.ToString());
            string uploadPath = string.Format("./{0}/{1}", this._loginID, result.AsyncState.ToString());
            // Uploads go to ./loginID/date on the FTP server.
            FTP.GotoDirectory(uploadPath);
            FTP.UploadFileAsync(LogCompressPath[result.AsyncState.ToString()], true);
            }
            catch (Exception ex)
            {
                // A date that fails to copy, zip or upload is counted out like a missing one.
                _logger.WriteEntryData(ex.Message);
                // If this failure was the last outstanding date, the run ends here and CanUpload
                // is set back to true.
                if (--_specifyDateCount == _uploadCompletedCount) this.CanUpload = true;
            }
            }
        }

        private void Compress(string date)
        {
            // The format skips index 1, so the zip is named loginID_date_ZENDAVEX_HHmmss.zip and
            // is placed in the temp root, outside the date folder being zipped. Add throws if the
            // date is already in the map, for example when the list repeats a date, and the
            // callback then counts that date out.
            this.LogCompressPath.Add(date,
                string.Format("{0}/{2}_{3}_ZENDAVEX_{4}.zip",
                this.LogTempDirPath,
                date,
                this._loginID,
                date,
                DateTime.Now.ToString("HHmmss")));

            FastZipEvents fastZipEvents = new FastZipEvents();
            fastZipEvents.ProcessFile = new ICSharpCode.SharpZipLib.Core.ProcessFileHandler(this.ProcessFileMethod);

            FastZip fastZip = new FastZip(fastZipEvents);
            // Zips the copied date folder and its subfolders into that path.
            fastZip.CreateZip(LogCompressPath[date], this.LogTempDirPath + "//" + date, true, "");
        }

        private void ProcessFileMethod(object sender, ICSharpCode.SharpZipLib.Core.ScanEventArgs args)
        {
        }

        private void Ftp_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
        }

        private void Ftp_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            // Counts every completed upload, including failed ones.
            _uploadCompletedCount++;
            // The run ends once every still-expected date has finished. Setting CanUpload then
            // resets _uploadCompletedCount to 0 through DeleteTemp.
            if (_specifyDateCount == _uploadCompletedCount)
            {
                this.CanUpload = true;
                if (CloseAfterComplete)
                {
                    this.Uploaded = true;
                }
                else
                {
                    // Only the error of the upload that finished last decides which message is
                    // written.
                    if (e.Error == null)
                    {
                        _logger.WriteEntryData("上傳成功結束");
                    }
                    else
                    {
                        _logger.WriteEntryData("上傳失敗結束");
                        _logger.WriteEntryData(e.Error.Message);
                    }
                }
                return;
            }
        }
        #endregion

        #endregion

        #region Private
        //20140429 改寫不使用api
        private bool GetFTPServer(TradeLogic objws)
        {
            try
            {
                //dtFTPServer
                 string key = (objws.Url.Contains("//172.16")) ? "IP_Intranet" : (objws.Url.Contains("//203.0.113")) ? "IP_Intenet1" : "IP_Intenet2";
                // The key chosen above matches the web service URL's host against two prefixes to
                // pick one of three host columns, with IP_Intenet2 as the fallback.
                string sql = "SELECT * FROM VIPConfigDB.dbo.UpLoadSet where Enable = 'Y'";
                DataSet ds = objws.WS_getQueryData(sql, "dtFTPServer");
                // Only the first enabled row is used.
                if (ds.Tables["dtFTPServer"].Rows.Count > 0)
                {
                     
                    DataRow dr = ds.Tables["dtFTPServer"].Rows[0];
                    // All six columns must be non-blank, including the two host columns that were
                    // not chosen.
                    if (dr["UserName"].ToString().Trim() == "" || dr["Password"].ToString().Trim() == "" || dr["Port"].ToString().Trim() == "" || dr["IP_Intranet"].ToString().Trim() == "" || dr["IP_Intenet1"].ToString().Trim() == "" || dr["IP_Intenet2"].ToString().Trim() == "")
                    {
                        _logger.WriteEntryData("[無法上傳客戶LOG] >> 資料庫Table : [VIPConfigDB.dbo.UpLoadSet]、欄位UserName 或 Password 或 Port 或 IP_Intranet 或 IP_Intenet1 或 IP_Intenet2 的值設定有誤,請檢查table。");
                        return false;
                    }
                    else
                    {
                        // The FTP URI is built from the chosen host column and the Port column.
                        Uri u = new Uri("FTP://" + dr[key] + ":" + dr["Port"]);
                        FTP = new ClsFTP(u, dr["UserName"].ToString().Trim(), dr["Password"].ToString().Trim());
                        // Attaching the handler here is what routes each upload's completion to
                        // Ftp_UploadFileCompleted and its counters.
                        FTP.UploadFileCompleted += new ClsFTP.De_UploadFileCompleted(Ftp_UploadFileCompleted);
                        FTP.UploadProgressChanged += new ClsFTP.De_UploadProgressChanged(Ftp_UploadProgressChanged);
                        return true;
                    }
                }
                else
                {
                    _logger.WriteEntryData("[無法上傳客戶LOG] >> 找不到資料庫Table : [VIPConfigDB.dbo.UpLoadSet] 或 無法透過WebService取得table值,請檢查table。");
                    return false;
                }
              
            }
            catch (Exception e)
            {
                _logger.WriteEntryData(e.Message.ToString());
                return false;
            }
        }
        #endregion
    }
}
