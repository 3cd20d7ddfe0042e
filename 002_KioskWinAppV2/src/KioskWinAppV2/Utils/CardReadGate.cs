/*
 * Allows one card read at a time and refuses a card whose last read ended less than the minimum
 * interval ago. Each successful TryBegin should be followed by End, which clears the busy flag and
 * records the card's end time in Stopwatch milliseconds.
 */
using System.Collections.Generic;
using System.Linq;

namespace KioskWinAppV2.Utils
{
    public class CardReadGate
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, long> _lastEnd = new Dictionary<string, long>();
        private readonly long _sameCardMinIntervalMs;
        private readonly long _staleBusyMs;
        private bool _busy;
        private long _busySince;

        public CardReadGate(long sameCardMinIntervalMs = 3000, long staleBusyMs = 60000)
        {
            _sameCardMinIntervalMs = sameCardMinIntervalMs;
            _staleBusyMs = staleBusyMs;
        }

        public bool TryBegin(string cardNumber)
        {
            var key = cardNumber?.Trim() ?? "";
            var now = System.Diagnostics.Stopwatch.GetTimestamp() / (System.Diagnostics.Stopwatch.Frequency / 1000);
            lock (_lock)
            {
                // A busy flag older than staleBusyMs is ignored, so a read whose End never came
                // stops blocking after 60 s by default.
                if (_busy && now - _busySince < _staleBusyMs)
                    return false;
                // With the 3000 ms default, a card that ended 1200 ms ago is refused.
                if (_lastEnd.TryGetValue(key, out var end) && now - end < _sameCardMinIntervalMs)
                    return false;
                _busy = true;
                _busySince = now;
                return true;
            }
        }

        public void End(string cardNumber)
        {
            var key = cardNumber?.Trim() ?? "";
            var now = System.Diagnostics.Stopwatch.GetTimestamp() / (System.Diagnostics.Stopwatch.Frequency / 1000);
            lock (_lock)
            {
                _busy = false;
                _lastEnd[key] = now;
                // Entries past the interval no longer affect TryBegin, so they are dropped.
                foreach (var k in _lastEnd.Where(t => now - t.Value >= _sameCardMinIntervalMs)
                             .Select(t => t.Key).ToList())
                    _lastEnd.Remove(k);
            }
        }
    }
}
