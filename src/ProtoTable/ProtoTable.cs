/*
 * Names the money category of the object table's item type field.
 */
namespace ProtoTable
{
    public class ObjectTable
    {
        // 物品类型（ObjectBase.dwType）
        public enum eType
        {
            eObjectType_money = 20,     // 货币：仙币、仙石、灵石、铜宝等
        }
    }
}
