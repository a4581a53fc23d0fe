/*
 * Request flag that clears itself after a fixed delay unless it is consumed first. Each Request
 * starts an R3 timer whose tick calls Reset. Consume and Reset cancel the timer. For example, with
 * 300 ms, an unconsumed request is gone after 300 ms.
 */
using System;
using R3;

namespace Normerix.Requests
{
    public class AutoResetRequestHandler
    {
        public bool IsRequested { get; private set; }
        private readonly int _delayMilliseconds;
        private IDisposable _timerSubscription;

        public AutoResetRequestHandler(int delayMilliseconds) => _delayMilliseconds = delayMilliseconds;

        public void Request()
        {
            // A repeated request restarts the delay from the latest call.
            _timerSubscription?.Dispose();
            IsRequested = true;
            _timerSubscription = Observable.Timer(TimeSpan.FromMilliseconds(_delayMilliseconds)).Subscribe(_ => Reset());
        }

        public bool Consume()
        {
            bool result = IsRequested;
            Reset();
            return result;
        }

        public void Reset()
        {
            IsRequested = false;
            _timerSubscription?.Dispose();
            _timerSubscription = null;
        }
    }
}
