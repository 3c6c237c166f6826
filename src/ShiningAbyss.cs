/// <summary>
/// 幽野深渊（地图85）：当前层数和得分
/// </summary>
public static class ShiningAbyss
{
    /// <summary>
    /// Both values start at 0 and keep the last setScore arguments until the next call; PlayTtsInfo
    /// reads them whether or not any update has come.
    /// </summary>
    static int level;
    static int score;

    /// <summary>
    /// 服务器更新层数和得分
    /// </summary>
    public static void setScore(int newLevel, int newScore)
    {
        level = newLevel;
        score = newScore;
    }

    /// <summary>
    /// 播报当前层数和得分
    /// </summary>
    public static void PlayTtsInfo()
    {
        GlobalBehaviour.GetInstance.PlayTts(string.Format("幽野深渊，第{0}层，得分{1}", level, score), string.Format("Shining abyss, level {0}, score {1}", level, score));
    }
}
