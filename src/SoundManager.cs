using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource musicSource;
    public AudioSource soundSource;
    public AudioClip[] clip;

    /// <summary>
    /// Named indexes into clip. PlaySound lets only START (clip 7) through while the loading
    /// window is open; POPUP is clip 2, an index no numbered PlaySound call uses.
    /// </summary>
    public enum SOUND
    {
        POPUP = 2,
        START = 7
    }

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
      
    }

    void Update()
    {
        
    }
    public void PlayMusic()
    {
        musicSource.Play();
    }
    /// <summary>
    /// Does nothing when sound is muted. While the loading window is open, only START is still
    /// played.
    /// </summary>
    public void PlaySound(int num,float scale =1)
    {
        if(PlayerData.instance.cData.muteSound)
        {
            return;
        }
        if (num != (int) SOUND.START)
        {
            if (PopupManager.instance.loadingWindow.activeSelf)
                return;
        }
        soundSource.PlayOneShot(clip[num],scale);
    }
}
