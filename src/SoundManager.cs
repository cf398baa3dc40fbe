/*
 * Plays one-shot sound effects through one source and holds a separate music source. Both volumes
 * are loaded from PlayerPrefs on Awake, defaulting to 1 and 0.5. Toggling flips each between its
 * on and off value and saves them. Game start plays a page-flip sound 0.3 s later.
 */
using System.Collections;
using Game2258;
using UnityEngine;

public class SoundManager : AbstractGameEventsHandler<SoundManager> {
    public AudioClip btnSound;
    public AudioClip pageFlipSound;
    public AudioClip pageFlipMoreSound;
    public AudioClip completedSound;
    public AudioClip gameOverSound;
    public AudioClip newLevelSound;
    public AudioClip eraseSound;
    public AudioClip dropSound;
    public AudioClip destroySound;


    [Header("Audio Source")]
    public AudioSource soundSource;
    public AudioSource musicSource;

    protected override void Awake()
    {
        base.Awake();
        // Restores the volumes saved by ToogleSound.
        soundSource.volume = PlayerPrefs.GetFloat("sound_volume",1f);
        musicSource.volume = PlayerPrefs.GetFloat("music_volume",0.5f);
    }

    public void PlaySound(AudioClip soundClip)
    {
        soundSource.PlayOneShot(soundClip);
    }
    public void PlayButtonSound() {
        soundSource.PlayOneShot(btnSound);
    }
    public void PlayCompletedSound() {
        soundSource.PlayOneShot(completedSound);
    }
    public void PlayGameOverSound() {
        soundSource.PlayOneShot(gameOverSound);
    }
	public void PlayDestroySound() {
		soundSource.PlayOneShot(destroySound);
	}
    public void PlayPageFlipSound() {
        soundSource.PlayOneShot(pageFlipSound);
    }
    public void PlayDropSound() {
		soundSource.PlayOneShot(dropSound);
    }

    public override void OnGameStart()
    {
        base.OnGameStart();
        // A coroutine delays the start sound without blocking game start.
        StartCoroutine(DelayPlayStartSound());
    }

    IEnumerator DelayPlayStartSound()
    {
        yield return new WaitForSeconds(0.3f);
        PlaySound(pageFlipMoreSound);
    }

    public void ToogleSound()
    {
        // Subtracting from the on value flips it. Sound goes 1 to 0 or 0 to 1, and music goes 0.5
        // to 0 or 0 to 0.5. A stored 0.3 sound volume would become 0.7.
        soundSource.volume = 1 - soundSource.volume;
        PlayerPrefs.SetFloat("sound_volume", soundSource.volume);
        
        musicSource.volume = 0.5f - musicSource.volume;
        PlayerPrefs.SetFloat("music_volume", musicSource.volume);
    }

    public bool IsOn()
    {
        // An exact comparison, so sound counts as on only at full volume.
        return soundSource.volume == 1;
    }
    public float Volume()
    {
        return soundSource.volume;
    }

    public void PlayEraseSound()
    {
        soundSource.PlayOneShot(eraseSound);
    }
}
