/*
 * Collects a block's parameters as string pairs and pushes the whole set to subscribers on each
 * change. Subclasses fill the starting values in RegisterParameters and connect change sources in
 * RegisterSubscriptions, and those sources report through OnChanged.
 */
using System.Collections.Generic;
using R3;

namespace Normerix.Analyser.Blocks
{
    public abstract class ParameterObserverBase<TBlock> : IParameterObserver
    {
        protected readonly TBlock Block;
        protected readonly Dictionary<string, string> Parameters = new();
        protected CompositeDisposable Disposables;

        private Observable<IReadOnlyDictionary<string, string>> _observable;
        private BehaviorSubject<IReadOnlyDictionary<string, string>> _subject;

        protected ParameterObserverBase(TBlock block)
        {
            Block = block;
        }

        protected abstract void RegisterParameters();

        protected abstract void RegisterSubscriptions();

        protected void OnChanged(string key, string value)
        {
            // The same dictionary instance is emitted every time, so a subscriber that keeps it
            // also sees later changes; calls made before the subject exists only update the
            // dictionary.
            Parameters[key] = value;
            _subject?.OnNext(Parameters);
        }

        public Observable<IReadOnlyDictionary<string, string>> StartObserving()
        {
            if (_observable != null)
                return _observable;

            Disposables = new CompositeDisposable();
            Parameters.Clear();
            RegisterParameters();

            // The subject is created after RegisterParameters, so new subscribers first receive
            // the filled set, and before RegisterSubscriptions, so changes raised there are
            // pushed.
            _subject = new BehaviorSubject<IReadOnlyDictionary<string, string>>(Parameters);
            RegisterSubscriptions();

            _observable = _subject.AsObservable();
            return _observable;
        }

        public void StopObserving()
        {
            if (Disposables == null)
                return;

            Disposables.Dispose();
            Disposables = null;
            _subject = null;
            _observable = null;
        }
    }
}
