// Stand-in for UnityEngine's audio (AudioSource, AudioClip; the engine is not available here):
// nothing is heard. A source keeps its clip, volume, loop flag and whether it is playing; clips
// have no length, so a source plays until Stop. A clip is a named object (the host registers
// them for Resources.Load).

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        // Stand-in only: the clip last given to PlayOneShot (null after Stop).
        public AudioClip lastOneShot { get; private set; }

        // Starts the source's clip from the beginning (nothing plays without a clip).
        public void Play() { isPlaying = (object)clip != null; }

        // Stops the clip and the one-shots.
        public void Stop()
        {
            isPlaying = false;
            lastOneShot = null;
        }

        // Plays the clip on top of whatever the source plays (at the source's volume); a null clip
        // plays nothing.
        public void PlayOneShot(AudioClip clip)
        {
            if ((object)clip == null) return;
            lastOneShot = clip;
            isPlaying = true;
        }
    }
}
