using System;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    protected AudioSource audiosource;
    protected uint id;

    public uint Id { get => id; set => id = value; }
    public string Path { get; set; }

    /// <summary>
    /// 播放结束。如果是被强制停止时，回调的参数为true
    /// </summary>
    private Action<bool> overAction;

    public Action<bool> OverAction { get=> overAction; set => overAction = value; }

    protected bool stop;
    // Start is called before the first frame update
    void Start()
    {
        audiosource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once playback ends on its own, stop is cleared so the end callback reports a natural
        // finish.
        if (!audiosource.isPlaying)
        {
            stop = false;
            Destroy(gameObject);
        }
    }

    public void Stop()
    {
        // Set before Destroy so that OnDestroy passes true to the end callback, marking a forced
        // stop.
        stop = true;
        Destroy(gameObject);
    }

    private void OnDisable()
    {
        // Disabling the object also ends the sound, and the callback then gets whatever stop
        // currently holds.
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Unregistering from the manager is skipped when no manager instance exists.
        if(AudioManager.GetInstance != null)
        {
            AudioManager.GetInstance.RemoveAudio(this);
        }

        if(overAction != null)
        {
            overAction.Invoke(stop);
        }
    }
}
