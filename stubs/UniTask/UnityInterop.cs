// Stand-in for Cysharp's UniTask (package not served): destroy tokens, awaiting AsyncOperation / AsyncGPUReadbackRequest, completion sources.
using System;
using System.Threading;
using Cysharp.Threading.Tasks.Triggers;
using UnityEngine;
using UnityEngine.Rendering;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskCancellationExtensions
    {
        /// <summary>A token cancelled when the GameObject is destroyed (already cancelled if it is).</summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            if (gameObject == null)
                return new CancellationToken(true);
            if (!gameObject.TryGetComponent(out AsyncDestroyTrigger trigger))
                trigger = gameObject.AddComponent<AsyncDestroyTrigger>();
            return trigger.destroyCancellationToken;
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            if (component == null)
                return new CancellationToken(true);
            return component is MonoBehaviour behaviour
                ? behaviour.destroyCancellationToken
                : component.gameObject.GetCancellationTokenOnDestroy();
        }
    }

    public static class UnityAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation asyncOperation) => asyncOperation.ToUniTask().GetAwaiter();

        /// <summary>Completes when the operation raises <c>completed</c> (a scene load: at the start of the frame it runs in).</summary>
        public static UniTask ToUniTask(this AsyncOperation asyncOperation, IProgress<float> progress = null,
            PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default, bool cancelImmediately = false)
        {
            if (cancellationToken.IsCancellationRequested)
                return UniTask.FromCanceled(cancellationToken);
            if (asyncOperation.isDone)
            {
                progress?.Report(asyncOperation.progress);
                return UniTask.CompletedTask;
            }
            var promise = new UniTaskPromise();
            var registration = cancellationToken.CanBeCanceled
                ? cancellationToken.Register(() => promise.TrySetCanceled(cancellationToken))
                : default;
            asyncOperation.completed += op =>
            {
                registration.Dispose();
                progress?.Report(op.progress);
                promise.TrySetResult();
            };
            return new UniTask(promise);
        }

        public static UniTask<AsyncGPUReadbackRequest>.Awaiter GetAwaiter(this AsyncGPUReadbackRequest request) =>
            request.ToUniTask().GetAwaiter();

        /// <summary>Completes with the request once it is done (checked from the next frame if it is not done yet).</summary>
        public static UniTask<AsyncGPUReadbackRequest> ToUniTask(this AsyncGPUReadbackRequest request,
            PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (request.done)
                return UniTask.FromResult(request);
            return UniTask.WaitUntil(() => request.done, timing, cancellationToken).ContinueWith(() => request);
        }
    }

    public class UniTaskCompletionSource
    {
        private readonly UniTaskPromise _promise = new();

        public UniTask Task => new UniTask(_promise);

        public bool TrySetResult() => _promise.TrySetResult();
    }

    public class UniTaskCompletionSource<T>
    {
        private readonly UniTaskPromise<T> _promise = new();

        public UniTask<T> Task => new UniTask<T>(_promise);

        public bool TrySetResult(T result) => _promise.TrySetResult(result);
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    /// <summary>Added by GetCancellationTokenOnDestroy to a GameObject; its destroy token is the GameObject's.</summary>
    [DisallowMultipleComponent]
    public sealed class AsyncDestroyTrigger : MonoBehaviour
    {
    }
}
