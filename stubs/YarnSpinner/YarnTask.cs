// Stand-in for Yarn Spinner's Yarn.Unity.YarnTask (package not served): an awaitable over
// System.Threading.Tasks whose continuations and timers run on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// A task that completes on the main thread. Continuations go through the engine's
    /// synchronization context; Delay/WaitUntil are checked once per frame (Update phase) on the
    /// simulated clock.
    /// </summary>
    [AsyncMethodBuilder(typeof(YarnTaskMethodBuilder))]
    public readonly struct YarnTask
    {
        private readonly Task _task;

        public YarnTask(Task task) => _task = task;

        internal Task AsTask() => _task ?? Task.CompletedTask;

        public static YarnTask CompletedTask => default;

        public TaskAwaiter GetAwaiter() => AsTask().GetAwaiter();

        public static implicit operator YarnTask(Task task) => new(task);

        /// <summary>Completes after the given milliseconds of scaled game time; cancelled by the token.</summary>
        public static YarnTask Delay(int milliseconds, CancellationToken token = default)
        {
            var until = Time.time + milliseconds / 1000f;
            return FrameWaits.Add(() => Time.time >= until, token);
        }

        public static YarnTask Delay(TimeSpan span, CancellationToken token = default) => Delay((int)span.TotalMilliseconds, token);

        /// <summary>Completes on a later frame.</summary>
        public static YarnTask Yield(CancellationToken token = default)
        {
            var frame = Time.frameCount;
            return FrameWaits.Add(() => Time.frameCount > frame, token);
        }

        /// <summary>Completes (without throwing) once the token is cancelled.</summary>
        public static YarnTask WaitUntilCanceled(CancellationToken token)
        {
            if (token.IsCancellationRequested)
                return CompletedTask;
            var source = new TaskCompletionSource<bool>();
            token.Register(() => source.TrySetResult(true));
            return new YarnTask(source.Task);
        }

        /// <summary>Awaits the task and swallows a cancellation; true when it was cancelled.</summary>
        public async YarnTask<bool> SuppressCancellationThrow()
        {
            try
            {
                await AsTask();
                return false;
            }
            catch (OperationCanceledException)
            {
                return true;
            }
        }

        /// <summary>Runs the task without awaiting it; an exception is logged.</summary>
        public void Forget()
        {
            AsTask().ContinueWith(t =>
            {
                if (t.IsFaulted)
                    Debug.LogException(t.Exception!.InnerExceptions.Count == 1 ? t.Exception.InnerException : t.Exception);
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }
    }

    [AsyncMethodBuilder(typeof(YarnTaskMethodBuilder<>))]
    public readonly struct YarnTask<T>
    {
        private readonly Task<T> _task;

        public YarnTask(Task<T> task) => _task = task;

        internal Task<T> AsTask() => _task ?? Task.FromResult(default(T));

        public TaskAwaiter<T> GetAwaiter() => AsTask().GetAwaiter();

        public static YarnTask<T> FromResult(T value) => new(Task.FromResult(value));
    }

    public struct YarnTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;

        public static YarnTaskMethodBuilder Create() => new() { _builder = AsyncTaskMethodBuilder.Create() };
        public YarnTask Task => new(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine machine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref machine);
        public void SetStateMachine(IAsyncStateMachine machine) => _builder.SetStateMachine(machine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine machine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitOnCompleted(ref awaiter, ref machine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine machine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
    }

    public struct YarnTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _builder;

        public static YarnTaskMethodBuilder<T> Create() => new() { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public YarnTask<T> Task => new(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine machine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref machine);
        public void SetStateMachine(IAsyncStateMachine machine) => _builder.SetStateMachine(machine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine machine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitOnCompleted(ref awaiter, ref machine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine machine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine =>
            _builder.AwaitUnsafeOnCompleted(ref awaiter, ref machine);
    }

    /// <summary>Conditions polled once per frame; each completes its task when it holds.</summary>
    internal static class FrameWaits
    {
        private static readonly List<(Func<bool> done, TaskCompletionSource<bool> source, CancellationToken token)> _waits = new();
        private static bool _hooked;

        public static YarnTask Add(Func<bool> done, CancellationToken token)
        {
            if (token.IsCancellationRequested)
                return new YarnTask(Task.FromCanceled(token));
            if (!_hooked)
            {
                _hooked = true;
                Engine.AddPhaseHook(EnginePhase.Update, Poll);
                Engine.Resetting += () => _waits.Clear();
            }
            var source = new TaskCompletionSource<bool>();
            _waits.Add((done, source, token));
            if (token.CanBeCanceled)
                token.Register(() => source.TrySetCanceled(token));
            return new YarnTask(source.Task);
        }

        private static void Poll()
        {
            foreach (var wait in _waits.ToArray())
            {
                bool done;
                try
                {
                    done = wait.source.Task.IsCompleted || wait.done();
                }
                catch (Exception e)
                {
                    wait.source.TrySetException(e);
                    done = true;
                }
                if (!done)
                    continue;
                _waits.Remove(wait);
                wait.source.TrySetResult(true);
            }
        }
    }
}
