/*
 * Plays the new_record_show animator state and, only while sound is on, one shot of the clip. Each
 * part is skipped if its reference is unassigned.
 */
using UnityEngine;

public class NewRecordEffect : MonoBehaviour
{
    public Animator anim;
    public AudioSource audioSource;
    public AudioClip audioClip;
    public void ShowEffect()
    {
        if (anim)
        {
            anim.Play("new_record_show");
        }
        if (InstanceManager<SoundManager>.Instance.IsOn() && audioSource && audioClip)
        {
            audioSource.PlayOneShot(audioClip);
        }
    }
}
