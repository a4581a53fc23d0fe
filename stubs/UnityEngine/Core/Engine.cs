// Stand-in for Unity's player loop (the engine is not shipped): the frame loop that the host ticks
// on a simulated clock, in Unity's order of phases.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Phases of one frame, in the order <see cref="Engine.Tick"/> runs them.</summary>
    public enum EnginePhase
    {
        EarlyUpdate,
        FixedUpdate,
        Update,
        Coroutines,
        UniTask,
        R3,
        DOTween,
        LateUpdate,
        EndOfFrame,
    }

    /// <summary>
    /// The stand-in's frame loop. One <see cref="Tick"/> is one frame of <see cref="FrameTime"/>
    /// unscaled seconds: scene loads, input (EarlyUpdate), Start, FixedUpdate (fixed 1/60 s steps of scaled time),
    /// Update, coroutines, posted continuations and UniTask, R3, DOTween, LateUpdate, end of frame,
    /// deferred Destroy. Libraries hook their work into a phase with <see cref="AddPhaseHook"/>.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<Action>[] _hooks =
            Enum.GetValues(typeof(EnginePhase)).Cast<EnginePhase>().Select(_ => new List<Action>()).ToArray();
        private static readonly Queue<(SendOrPostCallback callback, object state)> _posted = new();
        private static readonly EngineSynchronizationContext _context = new();
        private static float _fixedAccumulator;
        private static bool _started;

        /// <summary>Raised by <see cref="Reset"/> so that every stand-in drops its static state.</summary>
        public static event Action Resetting;

        /// <summary>Set by Application.Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Registers work that runs every frame in the given phase, after the behaviours of that phase.</summary>
        public static void AddPhaseHook(EnginePhase phase, Action hook)
        {
            if (!_hooks[(int)phase].Contains(hook))
                _hooks[(int)phase].Add(hook);
        }

        /// <summary>Queues a callback to run on the main thread in the next UniTask phase.</summary>
        public static void Post(SendOrPostCallback callback, object state)
        {
            lock (_posted)
                _posted.Enqueue((callback, state));
        }

        /// <summary>
        /// Installs the main-thread context on the calling thread and runs every
        /// [RuntimeInitializeOnLoadMethod] of the given assemblies (once per process and reset).
        /// </summary>
        public static void Start(params Assembly[] assemblies)
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            if (_started)
                return;
            _started = true;
            var methods = assemblies.Append(typeof(Engine).Assembly).Distinct()
                .SelectMany(a => SafeTypes(a))
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (method: m, attribute: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.attribute != null)
                .OrderBy(x => x.attribute.loadType switch
                {
                    RuntimeInitializeLoadType.SubsystemRegistration => 0,
                    RuntimeInitializeLoadType.AfterAssembliesLoaded => 1,
                    RuntimeInitializeLoadType.BeforeSplashScreen => 2,
                    RuntimeInitializeLoadType.BeforeSceneLoad => 3,
                    _ => 4,
                })
                .ToList();
            foreach (var (method, _) in methods)
                method.Invoke(null, null);
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>Runs one frame.</summary>
        public static void Tick()
        {
            if (SynchronizationContext.Current != _context)
                SynchronizationContext.SetSynchronizationContext(_context);

            Time.BeginFrame(FrameTime);
            SceneManagement.SceneManager.ProcessPendingLoads();
            RunHooks(EnginePhase.EarlyUpdate);
            Lifecycle.RunStarts();

            _fixedAccumulator += Time.deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                Lifecycle.RunPhase(EnginePhase.FixedUpdate);
                RunHooks(EnginePhase.FixedUpdate);
                Time.inFixedTimeStep = false;
            }

            Lifecycle.RunPhase(EnginePhase.Update);
            RunHooks(EnginePhase.Update);
            Coroutine.RunPending(CoroutineWait.Frame);
            RunHooks(EnginePhase.Coroutines);
            RunPosted();
            RunHooks(EnginePhase.UniTask);
            RunPosted();
            RunHooks(EnginePhase.R3);
            RunHooks(EnginePhase.DOTween);
            Lifecycle.RunPhase(EnginePhase.LateUpdate);
            RunHooks(EnginePhase.LateUpdate);
            Coroutine.RunPending(CoroutineWait.EndOfFrame);
            RunHooks(EnginePhase.EndOfFrame);
            Object.FlushDestroyQueue();
        }

        /// <summary>Ticks frames until the given unscaled simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (var i = 0; i < frames && !QuitRequested; i++)
                Tick();
        }

        /// <summary>Ticks frames until the condition holds or the unscaled time runs out; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10f)
        {
            var frames = (int)Math.Round(timeoutSeconds / FrameTime);
            for (var i = 0; i < frames && !condition() && !QuitRequested; i++)
                Tick();
            return condition();
        }

        private static void RunHooks(EnginePhase phase)
        {
            foreach (var hook in _hooks[(int)phase].ToArray())
            {
                try { hook(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Runs the continuations posted to the main thread so far (and those they post).</summary>
        public static void RunPosted()
        {
            var guard = 0;
            while (guard++ < 100000)
            {
                (SendOrPostCallback callback, object state) item;
                lock (_posted)
                {
                    if (_posted.Count == 0)
                        return;
                    item = _posted.Dequeue();
                }
                try { item.callback(item.state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>
        /// Destroys every object, scene and queued callback and resets the clock, so that a new
        /// world can be built in the same process (tests do this).
        /// </summary>
        public static void Reset()
        {
            SceneManagement.SceneManager.ResetAll();
            Object.ResetAll();
            Lifecycle.ResetAll();
            Coroutine.ResetAll();
            Cursor.Reset();
            PlayerPrefs.Forget();
            lock (_posted)
                _posted.Clear();
            _fixedAccumulator = 0f;
            Time.ResetClock();
            QuitRequested = false;
            Resetting?.Invoke();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        private sealed class EngineSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Engine.Post(d, state);

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
