// Stand-in for Unity's UnityEngine.Playables (engine not shipped): a PlayableDirector that evaluates
// its PlayableAsset's playable at a chosen time (no Timeline package: assets are script playables).
using System;
using UnityEngine;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

    /// <summary>Information about the frame being evaluated.</summary>
    public struct FrameData
    {
        public float deltaTime { get; internal set; }
    }

    /// <summary>The graph a director builds its asset's playables in.</summary>
    public struct PlayableGraph
    {
        private GraphData _data;

        private sealed class GraphData
        {
            public bool Valid = true;
        }

        public static PlayableGraph Create() => new() { _data = new GraphData() };

        public bool IsValid() => _data is { Valid: true };

        public void Destroy()
        {
            if (_data != null)
                _data.Valid = false;
        }
    }

    /// <summary>Custom logic evaluated by a ScriptPlayable.</summary>
    public abstract class PlayableBehaviour
    {
        /// <summary>Applies the playable at its current time (playerData is null: nothing is bound to a root playable).</summary>
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    /// <summary>A node of a graph; here always a script playable with its behaviour and local time.</summary>
    public struct Playable
    {
        internal Node Data;

        internal sealed class Node
        {
            public PlayableBehaviour Behaviour;
            public double Time;
            public PlayableGraph Graph;
        }

        public static Playable Null => default;

        public double GetTime() => Data?.Time ?? 0d;

        public void SetTime(double value)
        {
            if (Data != null)
                Data.Time = value;
        }
    }

    /// <summary>A playable that runs a PlayableBehaviour of type T.</summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private Playable _playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph) => Create(graph, new T());

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template) =>
            new() { _playable = new Playable { Data = new Playable.Node { Behaviour = template ?? new T(), Graph = graph } } };

        public static implicit operator Playable(ScriptPlayable<T> playable) => playable._playable;
    }

    /// <summary>An asset a PlayableDirector plays.</summary>
    public abstract class PlayableAsset : ScriptableObject
    {
        /// <summary>Length in seconds.</summary>
        public virtual double duration => 0d;

        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>Plays a PlayableAsset on its GameObject. Only manual evaluation is modelled: set time, then Evaluate.</summary>
    public class PlayableDirector : Behaviour
    {
        [SerializeField] private PlayableAsset m_PlayableAsset;
        [SerializeField] private DirectorUpdateMode m_TimeUpdateMode = DirectorUpdateMode.GameTime;

        private PlayableGraph _graph;
        private Playable _root;
        private double _lastEvaluated;

        public PlayableAsset playableAsset
        {
            get => m_PlayableAsset;
            set
            {
                m_PlayableAsset = value;
                _graph.Destroy();
                _graph = default;
            }
        }

        public DirectorUpdateMode timeUpdateMode
        {
            get => m_TimeUpdateMode;
            set => m_TimeUpdateMode = value;
        }

        /// <summary>The playhead in seconds.</summary>
        public double time { get; set; }

        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0d;

        public void RebuildGraph()
        {
            _graph.Destroy();
            _graph = PlayableGraph.Create();
            _root = m_PlayableAsset != null ? m_PlayableAsset.CreatePlayable(_graph, gameObject) : Playable.Null;
        }

        /// <summary>Applies the asset at the current time.</summary>
        public void Evaluate()
        {
            if (m_PlayableAsset == null)
                return;
            if (!_graph.IsValid())
                RebuildGraph();
            if (_root.Data == null)
                return;
            var info = new FrameData { deltaTime = (float)(time - _lastEvaluated) };
            _lastEvaluated = time;
            _root.SetTime(time);
            _root.Data.Behaviour.ProcessFrame(_root, info, null);
        }
    }
}
