using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

//Script that handles general background music
public class BackgroundMusicManager : SerializedMonoBehaviour
{
    public AudioClip Menu;

    public AudioClip Main_1;
    public AudioClip Main_2;

    public AudioClip Death;

    public AudioClip Shop;


    public float MenuVolume;
    
    public float Main_1Volume;
    public float Main_2Volume;

    public float DeathVolume;

    public float ShopVolume;

    public float FadeDuration;

    /// <summary>
    /// Guards the delayed switch to Main_2 so it only happens if nothing else changed the track
    /// since Main_1 started.
    /// </summary>
    bool _main1Playing;
    AudioSource _as;

    public void Awake()
    {
        _as = GetComponent<AudioSource>();
        _as.volume = MenuVolume;
        _as.loop = true;
    }

    [ContextMenu("FadeToGame")]
    public void FadeToGame() {
        // Main_1 plays as a one-shot, so its clip length is used to schedule the hand-off to
        // Main_2.
        _as.DOFade(0, FadeDuration).OnComplete(() =>    {
            _as.Stop();
            _as.volume = Main_1Volume;
            _as.PlayOneShot(Main_1);
            _main1Playing = true;
            // The Invoke name must match the private method exactly, since it is looked up by
            // string. An earlier run's hand-off is dropped so only this Main_1 schedules one.
            CancelInvoke("FadeToMainv2");
            Invoke("FadeToMainv2", Main_1.length);
        });
    }

    [ContextMenu("FadeToShop")]
    public void FadeToShop()
    {
        // Clearing the flag cancels the pending Main_2 hand-off, which would otherwise override
        // the shop track.
        _main1Playing = false;
        FadeTo(Shop, ShopVolume);
    }

    [ContextMenu("FadeToSkyLimitReached")]
    public void FadeToSkyLimitReached() {
        _main1Playing = false;
        FadeTo(Death, DeathVolume);
    }
    
    /// <summary>
    /// Fades out over FadeDuration, swaps the clip, then fades back in to newVolume. The new clip
    /// loops.
    /// </summary>
    private void FadeTo(AudioClip newClip, float newVolume)
    {
        _as.DOFade(0, FadeDuration).OnComplete(() =>    {
            _as.Stop();
            _as.clip = newClip;
            _as.Play();
            _as.loop = true;
            _as.DOFade(newVolume, FadeDuration);
        });
    }

    //Invoked as part of fading system
    private void FadeToMainv2()
    {
        // Skips the hand-off if a shop or sky-limit fade cleared the flag while Main_1 was
        // playing.
        if (_main1Playing)
        {
            _main1Playing = false;
            FadeTo(Main_2, Main_2Volume);
        }
    }
}
