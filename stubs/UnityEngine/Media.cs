// Stand-in for Unity's audio, video and particle components: they keep their state and timing
// (a clip plays for its length), but nothing is heard or drawn. Written from the calls in src/.
using System.Linq;
using DG.Tweening;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float panStereo;
        bool playing;
        double startedAt;

        /// <summary>A clip that doesn't loop stops after its length.</summary>
        public bool isPlaying => playing && clip != null && (loop || Engine.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Engine.time;
        }

        public void Stop() => playing = false;
    }

    public enum ParticleSystemShapeType { Sphere, Rectangle }

    public sealed class ParticleSystem : Component
    {
        MinMaxCurve size = new MinMaxCurve(1), rate = new MinMaxCurve(10);
        bool shapeEnabled = true;
        float radius = 1, arc = 360;
        ParticleSystemShapeType shapeKind;
        Vector3 shapeScale = Vector3.one;
        bool playing;

        public bool isPlaying => playing;
        public float startSize { get => size.constant; set => size = new MinMaxCurve(value); }
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        ParticleSystem[] WithChildren => GetComponentsInChildren<ParticleSystem>(true);
        public void Play() { foreach (var p in WithChildren) p.playing = true; }
        public void Stop() { foreach (var p in WithChildren) p.playing = false; }
        /// <summary>
        /// Does nothing in this stub; Unity's Clear removes every live particle from the system,
        /// and by default from its child systems too.
        /// </summary>
        public void Clear() { }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public float constant => constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>The modules are structs that write through to their system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSize { get => ps.size; set => ps.size = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.shapeEnabled; set => ps.shapeEnabled = value; }
            public float radius { get => ps.radius; set => ps.radius = value; }
            public float arc { get => ps.arc; set => ps.arc = value; }
            public ParticleSystemShapeType shapeType { get => ps.shapeKind; set => ps.shapeKind = value; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value; }
        }
    }
}

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoClip : Object
    {
        public double length { get; }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays its clip for the clip's length into the target texture, then raises loopPointReached.</summary>
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public bool playOnAwake = true, isLooping;
        public VideoRenderMode renderMode;
        public VideoSource source;
        public VideoClip clip;
        public RenderTexture targetTexture;
        Tween playback;

        public bool isPlaying => playback != null && playback.IsActive();

        public void Play()
        {
            if (clip == null || isPlaying) return;
            playback = DOVirtual.DelayedCall((float)clip.length, () =>
            {
                loopPointReached?.Invoke(this);
                if (isLooping) { playback = null; Play(); }
            }).SetTarget(this);
        }
    }
}
