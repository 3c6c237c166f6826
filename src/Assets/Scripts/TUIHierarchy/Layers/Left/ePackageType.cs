/// <summary>
/// 物品表 ObjectBase.dwType
/// </summary>
public enum ePackageType
{
    FLOWER = 226,       // 鲜花
}
