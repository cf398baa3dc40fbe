// Stand-in for the Unity engine's AudioSource and AudioClip: holders, no sound is played.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public void PlayOneShot(AudioClip clip) { }
    }
}
