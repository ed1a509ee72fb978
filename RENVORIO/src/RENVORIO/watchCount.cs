/*
 * Limits how often an action may proceed by counting calls within a per-second window and a
 * per-minute window, each timed by its own Stopwatch. checkOrderCountBySecond and
 * checkOrderCountByMinute return true while the count for their window is below the maximum. Once
 * the maximum is reached they return false until the window length has passed since the first
 * counted call. The two checks share no counters or stopwatches, so callers decide which to call
 * and how to combine the results. When traceFlag is set, each decision is appended to logFile and
 * raised to any attached trace handler.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace RENVORIO
{
    class watchCount : IDisposable 
    { 
        private StreamWriter logStreamWriter;
        private Stopwatch _watchs;
        private Stopwatch _watchm;

        /// <summary>
        /// A maximum of 0 turns the matching check off: it returns true without counting or timing.
        /// </summary>
        private int _Counts_MAX = 5;
        private int _Counts = 0;
        private int _Countm_MAX = 100;

        /// <summary>
        /// These are window lengths in milliseconds. A window ends once elapsed time reaches this
        /// value, because the checks test ms &gt; max - 1.
        /// </summary>
        private long _sencond_MAX = 1000;
        private long _minute_MAX = 60000;
        private int _Countm = 0;


        public watchCount()
        {
            _watchs = new Stopwatch();
            _watchm = new Stopwatch();
        }

        private delegate void tracehandlem(String msg);
        private event tracehandlem tracem;

        private delegate void tracehandles(String msg);
        private event tracehandles traces;
        
        public int MaxCountSecond
        {
            get { return _Counts_MAX; }
            set { _Counts_MAX = value; }
        }

        public int MaxCountMinute
        {
            get { return _Countm_MAX; }
            set { _Countm_MAX = value; }
        }


        private string _logfile;

        public string logFile
        {
            get { return _logfile; }
            set { _logfile = value; }
        }


        private bool _traceFlag = false;
        public bool traceFlag
        {
            get { return _traceFlag; }
            set { _traceFlag = value; }
        }

        public long Second
        {
            get { return _sencond_MAX; }
            set { _sencond_MAX = value; }
        }

        public long Minute
        {
            get { return _minute_MAX; }
            set { _minute_MAX = value; }
        }

        /// <summary>
        /// Uses the same algorithm as checkOrderCountBySecond, but with the minute stopwatch,
        /// _Countm, _Countm_MAX and _minute_MAX.
        /// </summary>
        public Boolean checkOrderCountByMinute()
        {
            if (_Countm_MAX == 0)
                return true;
            long ms = _watchm.ElapsedMilliseconds;

            if (ms > _minute_MAX - 1)
            {
                _watchm.Reset();
                _watchm.Stop();
                _Countm = 0;
                _watchm.Start();
                ms = _watchm.ElapsedMilliseconds;
            }
            if (_Countm == 0)
            {
                _watchm.Reset();
                _watchm.Stop();
                _watchm.Start();
                ms = _watchm.ElapsedMilliseconds;
            }
            if (_Countm < _Countm_MAX)
            {
                if (ms > _minute_MAX - 1)
                {
                    _watchm.Reset();
                    _watchm.Stop();
                    _Countm = 0;
                    onTracem("ms : " + ms + " count = " + _Countm);
                    return false;
                }
                else _Countm++;
            }
            else 
            {
                if (ms > _minute_MAX - 1)
                {
                    _watchm.Reset();
                    _watchm.Stop();
                    _watchm.Start();
                    _Countm = 0;
               
                }
                else
                {  
                    onTracem("ms : " + ms + " count = " + _Countm);
                    return false;
                }
            }
            onTracem("ms : " + ms + " count = " + _Countm);
            return true;
        }

        /// <summary>
        /// With the defaults of 5 per 1000 ms: the first call restarts the stopwatch and counts 1,
        /// and calls two to five inside the window count up to 5 and return true. A sixth call
        /// before 1000 ms returns false without counting. The first call at or after 1000 ms resets
        /// the count, restarts timing and counts 1 again.
        /// </summary>
        public Boolean checkOrderCountBySecond()
        {
            if (_Counts_MAX == 0)
                return true;
            // 如果間隔大於999ms 或是間隔時間為0秒 則重新開始
            long ms = _watchs.ElapsedMilliseconds;

            // A finished window is expired first, so the count below starts fresh.
            if (ms > _sencond_MAX - 1)
            {
                _watchs.Reset();
                _watchs.Stop();
                _Counts = 0;
                _watchs.Start();
                ms = _watchs.ElapsedMilliseconds;
            }
            
            // Timing starts at the first counted call of a window, not at the moment the previous
            // window ended.
            if(_Counts == 0)
            {
                _watchs.Reset();
                _watchs.Stop();
                _watchs.Start();
                ms = _watchs.ElapsedMilliseconds;
            }
            if (_Counts < _Counts_MAX) 
            {
                if (ms > _sencond_MAX - 1)
                {
                    _watchs.Reset();
                    _watchs.Stop();
                    _Counts = 0;
                    onTraces("ms : " + ms + " count = " + _Counts);
                    return false;
                }
                else _Counts++;
            }
            else 
            {
                if (ms > (_sencond_MAX - 1))
                {
                    _watchs.Reset();
                    _watchs.Stop();
                    _watchs.Start();
                    _Counts = 0;
                }
                else
                {
                    onTraces("ms : " + ms + " count = " + _Counts);
                    return false;
                }
            }
            onTraces("ms : " + ms  + " count = " + _Counts);
            return true;
        }

        /// <summary>
        /// 寫入LOG訊息
        /// </summary>
        /// <param name="text"></param>
        private void WriteLog(String text)
        {
            // Each line is the local time to milliseconds, two spaces and the text, ended by CRLF.
            String logLine = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "  " + text + "\r\n";
            try
            {

                // Opens and closes the file on every call using code page 950. Any failure,
                // including an unset logFile, is ignored.
                File.AppendAllText (_logfile, logLine, System.Text.Encoding.GetEncoding(950));
            }
            catch (Exception )
            {

            }
            finally
            {
                if (logStreamWriter != null)
                {
                    logStreamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Nothing is written or raised unless traceFlag is true.
        /// </summary>
        private void onTraces(String Data)
        {
            if (_traceFlag)
            {
                WriteLog(Data);
                if (traces != null)
                    traces(Data);
            }
        }
        private void onTracem(String Data)
        {
            if (_traceFlag)
            {                
                WriteLog(Data);
                if (tracem != null)
                    tracem(Data);
            }
        }
        /// <summary>
        /// Dispose only suppresses finalization; the stopwatches, counters and settings are left as
        /// they are.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
