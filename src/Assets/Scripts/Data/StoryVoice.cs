using UnityEngine;

/// <summary>
/// 剧情字幕板：剧情语音播放时，当前说的话、说话人和位置
/// </summary>
public static class StoryVoice
{
    /// <summary>当前说的话</summary>
    public static string Text { get; private set; }
    /// <summary>说话人类型（0为旁白）</summary>
    public static byte SpeakerType { get; private set; }
    /// <summary>说话的英雄</summary>
    public static uint HeroId { get; private set; }
    /// <summary>说话的位置</summary>
    public static Vector3 Position { get; private set; }

    static float endTime;

    /// <summary>
    /// 字幕是否还在显示
    /// </summary>
    public static bool IsShowing
    {
        get
        {
            return Text != null && Time.time < endTime;
        }
    }

    /// <summary>
    /// 显示一句剧情字幕
    /// </summary>
    /// <param name="text">说的话</param>
    /// <param name="listener">听者（主角）</param>
    /// <param name="point">说话的位置</param>
    /// <param name="type">说话人类型</param>
    /// <param name="heroId">说话的英雄</param>
    /// <param name="duration">显示时长（秒）</param>
    /// <param name="addLog">是否记入消息记录</param>
    public static void ShowBoard(string text, Transform listener, Vector3 point, byte type, uint heroId, float duration, bool addLog)
    {
        Text = text;
        SpeakerType = type;
        HeroId = heroId;
        Position = point;
        endTime = Time.time + duration;
        if (addLog)
        {
            GlobalData.GetInstance.AddClientLog(text);
        }
    }
}
