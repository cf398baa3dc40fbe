using UnityEngine;

/// <summary>
/// The confetti at game over when the score reaches the best.
/// </summary>
public class ConfettiController : InstanceManager<ConfettiController>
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
