// Stand-in for the Unity engine's Playables and Timeline: the graph that a PlayableDirector builds from a
// TimelineAsset and plays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    /// <summary>
    /// A node of the graph, with its behaviour and its inputs.
    /// </summary>
    public class Playable
    {
        internal readonly List<Playable> inputs = new List<Playable>();
        internal readonly PlayableGraph graph;
        internal readonly PlayableBehaviour behaviour;
        internal double time;

        internal Playable(PlayableGraph graph, PlayableBehaviour behaviour)
        {
            this.graph = graph;
            this.behaviour = behaviour;
        }

        public int GetInputCount() => inputs.Count;
        public Playable GetInput(int inputPort) => inputs[inputPort];
        public PlayableGraph GetGraph() => graph;
        public double GetTime() => time;
    }

    /// <summary>
    /// A playable whose behaviour is a T.
    /// </summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private Playable playable;

        /// <summary>
        /// In this stub inputCount is ignored, so the playable starts with no inputs, whereas in
        /// Unity it is created with that many input ports.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount)
        {
            return new ScriptPlayable<T> { playable = new Playable(graph, new T()) };
        }

        /// <summary>
        /// The behaviour is a copy of the template's fields.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template)
        {
            return new ScriptPlayable<T> { playable = new Playable(graph, template.Copy()) };
        }

        public T GetBehaviour() => (T)playable.behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.playable;
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T> { playable = playable };
    }

    public class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable)
        {
        }

        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        internal PlayableBehaviour Copy() => (PlayableBehaviour)MemberwiseClone();
    }

    public struct FrameData
    {
    }

    public class PlayableGraph
    {
        internal IExposedPropertyTable resolver;
        internal Playable root;

        /// <summary>
        /// In this stub the index is ignored and the single root is returned, whereas Unity returns
        /// the graph's root playable at that index.
        /// </summary>
        public Playable GetRootPlayable(int index) => root;
        public IExposedPropertyTable GetResolver() => resolver;
    }

    public abstract class PlayableAsset : Object
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    /// <summary>
    /// A scene object named by exposedName in the resolver's bindings, else defaultValue.
    /// </summary>
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            var bound = resolver.GetReferenceValue(exposedName, out var valid);
            return (valid ? bound : defaultValue) as T;
        }
    }

    /// <summary>
    /// The host's part: plays its asset's graph, with the director's time as the root playable's time.
    /// </summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;
        public double time;
        private readonly Dictionary<string, Object> bindings = new Dictionary<string, Object>();
        private PlayableGraph graph;

        public void SetReferenceValue(string id, Object value) => bindings[id] = value;

        public Object GetReferenceValue(string id, out bool idValid)
        {
            Object value = null;
            idValid = id != null && bindings.TryGetValue(id, out value);
            return value;
        }

        public void Play()
        {
            graph = new PlayableGraph { resolver = this };
            graph.root = playableAsset.CreatePlayable(graph, gameObject);
            graph.root.time = time;
            GraphStart(graph.root);
        }

        private static void GraphStart(Playable playable)
        {
            playable.behaviour?.OnGraphStart(playable);
            playable.inputs.ForEach(GraphStart);
        }

        private void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (graph != null)
            {
                time += Time.deltaTime;
                graph.root.time = time;
                foreach (var mixer in graph.root.inputs)
                {
                    // In this stub only the track mixers directly under the root get ProcessFrame,
                    // with null player data, whereas Unity evaluates the whole graph and passes
                    // each track's bound object as the player data.
                    mixer.behaviour.ProcessFrame(mixer, new FrameData(), null);
                }
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    public enum ClipCaps
    {
        None
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type clipClass;

        public TrackClipTypeAttribute(Type clipClass)
        {
            this.clipClass = clipClass;
        }
    }

    public class TrackColorAttribute : Attribute
    {
        public readonly Color color;

        public TrackColorAttribute(float r, float g, float b)
        {
            color = new Color(r, g, b);
        }
    }

    public class TimelineClip
    {
        public double start;
        public double duration;
        public string displayName;
        public Object asset;
    }

    /// <summary>
    /// A track of clips, mixed by the playable that CreateTrackMixer makes.
    /// </summary>
    public abstract class TrackAsset : Object
    {
        private readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            var clip = new TimelineClip { asset = new T(), duration = 1, displayName = typeof(T).Name };
            clips.Add(clip);
            return clip;
        }

        public abstract Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount);
    }

    /// <summary>
    /// Its graph: each track's mixer, made before its clips' playables, which are connected as the mixer's inputs.
    /// </summary>
    public class TimelineAsset : PlayableAsset
    {
        public readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var root = new Playable(graph, null);
            foreach (var track in tracks)
            {
                var clips = track.GetClips().ToList();
                var mixer = track.CreateTrackMixer(graph, owner, clips.Count);
                mixer.inputs.AddRange(clips.Select(c => ((PlayableAsset)c.asset).CreatePlayable(graph, owner)));
                root.inputs.Add(mixer);
            }
            return root;
        }
    }
}
