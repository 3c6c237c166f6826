using System;

public partial class GlobalData
{
    /// <summary>
    /// 成员在线状态（byStatus）
    /// </summary>
    public enum OnlineState : byte
    {
        Online = 1,         //在线
        CrossSever = 2,     //跨服中
    }

    /// <summary>
    /// 背包格数上限改变
    /// </summary>
    public Action<ushort> OnBagLimitChanged;

    /// <summary>
    /// 播放事件音效（Sound/下的路径）
    /// </summary>
    public void PlayEvent(string path)
    {
        AudioManager.GetInstance.PlayAudio("Sound/" + path);
    }
}
