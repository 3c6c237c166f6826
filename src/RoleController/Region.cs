/// <summary>
/// 角色所在的区域（区域触发器名字：中文名_优先级_英文名）
/// </summary>
public class Region
{
    public string name;
    public byte order;
}
