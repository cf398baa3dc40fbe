// Stand-in for the Unity engine's AudioSource and AudioClip: holders, no sound is played; a
// one-shot that would be heard (volume above 0) is logged on the "sound" channel by clip name.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public void PlayOneShot(AudioClip clip) { if (clip != null && volume > 0) Stubs.StubLog.Add("sound", clip.name); }
    }
}
