using System;
using System.Diagnostics;

namespace PelraRio
{
    /// <summary>
    /// Times a block from construction to Dispose and reports it through LoggingService: always
    /// when no limit is given, otherwise only when the block ran longer than the limit. WorkingTime
    /// times the inner span that does the work (e.g. the query without the wait for the lock).
    /// </summary>
    public class LoggingStopwatch : IDisposable
    {
        private readonly string _name;
        private readonly TimeSpan? _maxAllowedTime;
        private readonly Stopwatch _total = Stopwatch.StartNew();
        private readonly Stopwatch _working = new Stopwatch();

        public LoggingStopwatch(string name, TimeSpan? maxAllowedTime = null)
        {
            _name = name;
            _maxAllowedTime = maxAllowedTime;
        }

        public IDisposable WorkingTime
        {
            get
            {
                _working.Start();
                return new WorkingSpan(_working);
            }
        }

        public void Dispose()
        {
            _total.Stop();
            if (_maxAllowedTime == null || _total.Elapsed > _maxAllowedTime.Value)
                LoggingService.LogEvent(_name, $"{_total.ElapsedMilliseconds} ms (working {_working.ElapsedMilliseconds} ms)");
        }

        private sealed class WorkingSpan : IDisposable
        {
            private readonly Stopwatch _working;

            public WorkingSpan(Stopwatch working) => _working = working;

            public void Dispose() => _working.Stop();
        }
    }
}
