/*
 * Shared narration for the guides: PlayTts speaks a Chinese/English pair and waits until it
 * finishes or Escape is pressed. It then starts PlayTtsPeriod, which repeats the same line every
 * 20 seconds until the next PlayTts or StopPlayTtsPeriod cancels it. playTtsTask holds the running
 * reminder, so only one runs at a time.
 */
using System.Collections;
using UnityEngine;

public class GuidBase : MonoBehaviour
{
    private Coroutine playTtsTask = null;
    protected IEnumerator PlayTts(string cn, string en)
    {
        if (playTtsTask != null)
        {
            StopCoroutine(playTtsTask);
            playTtsTask = null;
        }
        // Cleared by the PlayMsgTts completion callback when the speech ends.
        bool playing = true;
        PlatformAdaptManage.GetInstance.StopTextSoundPlay();
        GlobalBehaviour.GetInstance.PlayMsgTts(cn, en, () => playing = false, false);
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            AudioManager.GetInstance.LastVoice = en;
        }
        else
        {
            AudioManager.GetInstance.LastVoice = cn;
        }
        stop = false;
        yield return new WaitForSeconds(1.5f);
        // Waits while the callback has not fired or the chat TTS channel still reports busy,
        // checked only after the first 1.5 seconds.
        while(playing || PlatformAdaptManage.GetInstance.IsTtsBusy(PlatformAdaptManage.E_TTS_TYPE.ETT_CHAT))
        {
            yield return null;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PlatformAdaptManage.GetInstance.StopTextSoundPlay();
                playing = false;
                break;
            }
            if(newPlayTask) { yield break; }
        }
        // stop is reset at the start of each call, so only a StopPlayTtsPeriod made during the
        // wait keeps the reminder from starting.
        if(!stop)
        {
            if (playTtsTask != null)
            {
                StopCoroutine(playTtsTask);
            }
            playTtsTask = StartCoroutine(PlayTtsPeriod(cn, en));
        }
    }

    protected void StopPlayTtsPeriod()
    {
        if (playTtsTask != null)
        {
            StopCoroutine(playTtsTask);
            playTtsTask = null;
        }
        stop = true;
    }

    private bool newPlayTask = false;

    protected bool isGuidNewRole = false;

    private IEnumerator PlayTtsPeriod(string cn, string en)
    {
        while(true)
        {
            yield return new WaitForSeconds(20);
            // In story mode the reminder is skipped unless isGuidNewRole is set, but the loop
            // keeps running.
            if (AudioManager.GetInstance.StoryMode)
            {
                if (!isGuidNewRole)
                    continue;
            }
            GlobalBehaviour.GetInstance.PlayMsgTts(cn, en, null, false);
        }
    }

    protected bool playing = true;

    private bool stop = false;
}
