/*
 * Lets the player step through the client log list one entry at a time by speech. Init reads the
 * list from GlobalData and closes with a spoken notice when it is empty; otherwise it speaks the
 * entry at index. Left and Right move index by one, clamp it to the list bounds with an edge
 * sound, and speak the new entry. KeyBoardEvent routes the arrow keys to these, and Down closes
 * the layer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LogLayer : UIBase
{
    /// <summary>
    /// Position of the entry last spoken; it stays within 0 to Count-1 once Init has passed the
    /// empty check.
    /// </summary>
    public int index = 0;
    List<string> loglist = null;
    protected override void Init()
    {
        loglist = GlobalData.GetInstance.clientLogList;
        if (loglist.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("暂时没有任何消息记录", "There is no any log.");
            DestroySelf(false);
            return;
        }
        GlobalBehaviour.GetInstance.PlayTts(loglist[index]);
    }

    void Left()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
        index--;
        // Stepping before the first entry keeps index at 0, plays the edge sound and repeats entry
        // 0.
        if (index < 0)
        {
            index = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        GlobalBehaviour.GetInstance.PlayTts(loglist[index]);

    }
    void Right()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
        index++;
        if (index >= loglist.Count)
        {
            index = loglist.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        GlobalBehaviour.GetInstance.PlayTts(loglist[index]);
    }
    void Back()
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/back", AudioManager.AudioType.twonormal);
        Destroy(gameObject);
    }


    protected override void KeyBoardEvent()
    {
        // Returns early unless some key or button went down this frame, so the checks below run
        // only on a fresh press.
        if (!JoystickInput.anyJoyDown)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            StartCoroutine(UIBase.PressHold(KeyCode.LeftArrow, Left));
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            StartCoroutine(UIBase.PressHold(KeyCode.RightArrow, Right));
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            Back();
        }
    }
}
