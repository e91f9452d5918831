/*
 * Plays the background music and the sound effects. The first SoundMng to wake survives scene
 * loads; later copies destroy their GameObject. Music loops on one AudioSource, effects play as
 * one-shots on another. Clips are loaded from Resources by the enum value's name. The volumes
 * start as saved in Data: they are read when the first sound plays, because Data is loaded by
 * DataMgr.Start in the boot scene and the first sound comes from a later scene.
 */
using UnityEngine;

public class SoundMng : MonoBehaviour
{
    public static SoundMng instance { get; private set; }

    private AudioSource mMusicSource;
    private AudioSource mEffectSource;
    private bool mSavedVolumesApplied;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            mMusicSource = gameObject.AddComponent<AudioSource>();
            mMusicSource.loop = true;
            mEffectSource = gameObject.AddComponent<AudioSource>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void ApplySavedVolumes()
    {
        if (mSavedVolumesApplied)
        {
            return;
        }
        mSavedVolumesApplied = true;
        mMusicSource.volume = Data.BgmVolume;
        mEffectSource.volume = Data.SoundVolume;
    }

    public void PlayMusic(MusicType musicType)
    {
        ApplySavedVolumes();
        mMusicSource.clip = Resources.Load<AudioClip>(musicType.ToString());
        mMusicSource.Play();
    }

    public void StopMusic()
    {
        mMusicSource.Stop();
    }

    public void PlayEfx(SoundType soundType)
    {
        ApplySavedVolumes();
        mEffectSource.PlayOneShot(Resources.Load<AudioClip>(soundType.ToString()));
    }

    public void StopEffects()
    {
        mEffectSource.Stop();
    }

    public void SetBgmVolume(float volume)
    {
        ApplySavedVolumes();
        mMusicSource.volume = volume;
    }

    public void SetSoundVolume(float volume)
    {
        ApplySavedVolumes();
        mEffectSource.volume = volume;
    }
}
