/// <summary>
/// 角色在水中的状态
/// </summary>
public enum SwimType
{
    None = 0,       // 不在水中
    Shallow = 1,    // 浅水（涉水）
    Swim = 2,       // 水面游泳
    Dive = 3,       // 潜水
}
