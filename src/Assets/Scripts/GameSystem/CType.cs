/// <summary>
/// 角色类型（CharacterBase.CharacterType 的取值）
/// </summary>
public static class CType
{
    public const CharacterBase.eCharacterType PLAYER = CharacterBase.eCharacterType.Player;
}
