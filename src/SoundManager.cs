/*
 * Plays the clips held in its fields as one-shots. The gameplay sounds play on whatever
 * AudioSource the caller passes, and the two button sounds play on this object's own AudioSource.
 * Awake finds that source and also stores the instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioClip MainLand;
    public AudioClip MainJump;
    public AudioClip MainHurt;
    public AudioClip Checkpoint;
    public AudioClip MainPunch;
    public AudioClip MainFire;
    public AudioClip ItemBonus;
    public AudioClip ButtonBuy;
    public AudioClip ButtonClick;
    AudioSource audioSource;

    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySoundMainLand(AudioSource source) { source.PlayOneShot(MainLand); }
    public void PlaySoundMainJump(AudioSource source) { source.PlayOneShot(MainJump); }
    public void PlaySoundMainHurt(AudioSource source) { source.PlayOneShot(MainHurt); }
    public void PlaySoundCheckpoint(AudioSource source) { source.PlayOneShot(Checkpoint); }
    public void PlaySoundMainPunch(AudioSource source) { source.PlayOneShot(MainPunch); }
    public void PlaySoundMainFire(AudioSource source) { source.PlayOneShot(MainFire); }
    public void PlaySoundItemBonus(AudioSource source) { source.PlayOneShot(ItemBonus); }
    /// <summary>
    /// Needs an AudioSource on this object, since the button sounds do not take one from the
    /// caller.
    /// </summary>
    public void PlaySoundButtonBuy() { audioSource.PlayOneShot(ButtonBuy); }
    public void PlaySoundButtonClick() { audioSource.PlayOneShot(ButtonClick); }
}
