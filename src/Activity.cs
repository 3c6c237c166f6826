/// <summary>
/// 活动
/// </summary>
public class Activity
{
    /// <summary>
    /// 特殊活动（GlobalData.spActivityDict 的键）
    /// </summary>
    public enum SpActivity : byte
    {
        JXBY = 40,      //堆砌雪人
    }
}
