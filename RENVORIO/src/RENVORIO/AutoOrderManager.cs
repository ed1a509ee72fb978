/*
 * Creates an AutoOrder WriterLOG in the folder passed to the constructor and keeps it in a private
 * field.
 */
using System;

namespace RENVORIO
{
    /// <summary>
    /// 自動下單管理: 登入成功後以當次登入的LOG資料夾建立, 開啟自己的LOG檔
    /// </summary>
    class AutoOrderManager
    {
        private WriterLOG _AutoOrderLOG;

        public AutoOrderManager(string logFolder)
        {
            _AutoOrderLOG = new WriterLOG("AutoOrder", logFolder, true, true, false);
        }
    }
}
