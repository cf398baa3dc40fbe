using UnityEngine;

/// <summary>
/// The confetti over the UI when a new record is reached during play.
/// </summary>
public class UIConfettiController : InstanceManager<UIConfettiController>
{
    /// <summary>
    /// Plays the confetti from the start: the object is switched off and on so its effects restart.
    /// volume (0 when the sound is off) goes to its AudioSource, if it has one.
    /// </summary>
    public void Show(float volume)
    {
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        AudioSource sound = GetComponent<AudioSource>();
        if (sound)
        {
            sound.volume = volume;
        }
    }
}
