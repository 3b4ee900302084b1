// Stand-in for the Unity engine (not Unity itself): nothing is heard; sources keep their state and one-shot sounds are recorded.
namespace UnityEngine
{
    /// <summary>A blank clip named after its path.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public int timeSamples { get; set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip != null) Engine.Log.Add("sound \"" + clip.name + "\" volume " + volume.ToString("0.00"));
        }
    }
}
