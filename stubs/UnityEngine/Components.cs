// Stand-in for Unity's built-in components used by the game: Animator, AudioSource, Camera, CanvasGroup,
// ParticleSystem and SpriteRenderer. They hold their values; nothing is drawn, played or simulated. An AudioSource or
// ParticleSystem counts as playing for one second of virtual time (looping audio until stopped). The Animator only
// runs the clip events registered with the non-Unity Animator.AddEvent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        List<(int trigger, float time, string function)> events = new List<(int, float, string)>();

        public static int StringToHash(string name)
        {
            if (!hashes.TryGetValue(name, out int id)) hashes[name] = id = hashes.Count + 1;
            return id;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            foreach (var e in events)
                if (e.trigger == id)
                    Engine.Schedule(this, e.time, () =>
                    {
                        if (!isActiveAndEnabled) return;
                        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, e.function);
                    });
        }

        // Not Unity: stands for an animation clip event. After SetTrigger(trigger), `function` is called `time` s later.
        public void AddEvent(string trigger, float time, string function) => events.Add((StringToHash(trigger), time, function));
    }

    public sealed class AudioSource : Behaviour
    {
        double startTime;
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool isPlaying => playing && clip != null && (loop || Engine.now - startTime < 1.0);

        public void Play()
        {
            playing = true;
            startTime = Engine.now;
        }

        public void Stop() => playing = false;
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class ParticleSystem : Component
    {
        double startTime = double.NegativeInfinity;

        public bool isPlaying => Engine.now - startTime < 1.0;
        public void Play() => startTime = Engine.now;
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
