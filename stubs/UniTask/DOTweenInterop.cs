// Stand-in for Cysharp's UniTask DOTween support (package not served): awaiting a DOTween tween.
using System.Threading;
using DG.Tweening;

namespace Cysharp.Threading.Tasks
{
    /// <summary>What cancelling the token of an awaited tween does to the tween and to the await.</summary>
    public enum TweenCancelBehaviour
    {
        Kill,
        KillWithCompleteCallback,
        Complete,
        CancelAwait,
        KillAndCancelAwait,
        KillWithCompleteCallbackAndCancelAwait,
        CompleteAndCancelAwait,
    }

    public static class DOTweenAsyncExtensions
    {
        /// <summary>
        /// Completes when the tween completes or is killed (at once if it is null, dead or complete).
        /// Cancelling the token applies <paramref name="tweenCancelBehaviour"/> at once; the
        /// "...CancelAwait" behaviours end the await with OperationCanceledException.
        /// </summary>
        public static UniTask ToUniTask(this Tween tween, TweenCancelBehaviour tweenCancelBehaviour = TweenCancelBehaviour.Kill,
            CancellationToken cancellationToken = default)
        {
            if (tween == null || !tween.IsActive() || tween.IsComplete())
                return UniTask.CompletedTask;
            var promise = new UniTaskPromise();
            CancellationTokenRegistration registration = default;
            void Done()
            {
                registration.Dispose();
                promise.TrySetResult();
            }
            var previousComplete = tween.onComplete;
            tween.onComplete = () =>
            {
                previousComplete?.Invoke();
                Done();
            };
            var previousKill = tween.onKill;
            tween.onKill = () =>
            {
                previousKill?.Invoke();
                Done();
            };
            if (cancellationToken.CanBeCanceled)
                registration = cancellationToken.Register(() => Cancel(tween, tweenCancelBehaviour, promise, cancellationToken));
            return new UniTask(promise);
        }

        private static void Cancel(Tween tween, TweenCancelBehaviour behaviour, UniTaskPromise promise, CancellationToken token)
        {
            switch (behaviour)
            {
                case TweenCancelBehaviour.Kill:
                    tween.Kill();
                    break;
                case TweenCancelBehaviour.KillWithCompleteCallback:
                    tween.Kill(true);
                    break;
                case TweenCancelBehaviour.Complete:
                    tween.Complete();
                    break;
                case TweenCancelBehaviour.CancelAwait:
                    promise.TrySetCanceled(token);
                    break;
                case TweenCancelBehaviour.KillAndCancelAwait:
                    promise.TrySetCanceled(token);
                    tween.Kill();
                    break;
                case TweenCancelBehaviour.KillWithCompleteCallbackAndCancelAwait:
                    promise.TrySetCanceled(token);
                    tween.Kill(true);
                    break;
                case TweenCancelBehaviour.CompleteAndCancelAwait:
                    promise.TrySetCanceled(token);
                    tween.Complete();
                    break;
            }
        }
    }
}
