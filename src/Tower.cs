using UnityEngine;

/// <summary>
/// 祭坛（地图52）的两座塔的音效，音调随祭坛战力变化
/// </summary>
public static class Tower
{
    /// <summary>
    /// 两座塔的音源，离开地图时置空
    /// </summary>
    public static AudioSource[] Audios;
}
