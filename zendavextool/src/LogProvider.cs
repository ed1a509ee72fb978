/*
 * Routes messages by key to FileProvider writers kept in a dictionary, with every member taking
 * the same lock so they never overlap. AddWriter registers or replaces a writer, Log writes to the
 * writer for a key, CloseLog closes and forgets one key, and Dispose closes them all. After
 * Dispose every call returns without effect, and null or unknown keys are ignored by Log and
 * CloseLog.
 */
using System;
using System.Collections.Generic;

namespace zendavex.tool
{
    /// <summary>
    /// 依 key 將訊息寫到各自的檔案; 未登錄的 key 或 Dispose 之後的呼叫不做任何事
    /// </summary>
    public class LogProvider : IDisposable
    {
        readonly Dictionary<string, FileProvider> _writers = new Dictionary<string, FileProvider>();
        bool _disposed;

        public void AddWriter(string key, FileProvider writer)
        {
            lock (_writers)
            {
                // A writer added after Dispose is not stored and is left open.
                if (_disposed) return;
                FileProvider old;
                // Replacing a key closes the writer it held, unless the same writer is added
                // again, in which case it stays open.
                if (_writers.TryGetValue(key, out old) && old != writer) old.Close();
                _writers[key] = writer;
            }
        }

        public void Log(string key, string msg)
        {
            lock (_writers)
            {
                FileProvider writer;
                // The null check comes before TryGetValue, which would throw on a null key.
                if (_disposed || key == null || !_writers.TryGetValue(key, out writer)) return;
                writer.Write(msg);
            }
        }

        public void CloseLog(string key)
        {
            lock (_writers)
            {
                FileProvider writer;
                if (_disposed || key == null || !_writers.TryGetValue(key, out writer)) return;
                writer.Close();
                _writers.Remove(key);
            }
        }

        public void Dispose()
        {
            lock (_writers)
            {
                // A second Dispose returns at once.
                if (_disposed) return;
                _disposed = true;
                foreach (FileProvider writer in _writers.Values) writer.Close();
                _writers.Clear();
            }
        }
    }
}
