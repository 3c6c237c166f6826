/*
 * Base class for combat roles that stores identity, health, level and faction data, mostly as
 * virtual properties that subclasses can override. SetHp, IsDead and the hp text all work from the
 * hp value. A static lookup resolves a temporary id and role kind to a live role from the
 * controllers' dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战斗角色的基类
/// </summary>
public class FightRole : MonoBehaviour
{
    /// <summary>
    /// 角色表格ID用于获取角色信息
    /// </summary>
    public virtual uint dataId
    {
        get;
        set;
    }

    private List<ushort> buffList = new List<ushort>();
    /// <summary>
    /// The setter replaces the whole list, so callers holding the old list no longer see changes.
    /// </summary>
    public List<ushort> BuffList
    {
        get
        {
            return buffList;
        }
        set
        {
            buffList = value;
        }
    }


    /// <summary>
    /// 角色ID，客户端用于区分怪物
    /// </summary>
    public virtual uint id
    {
        get;
        set;
    }

    bool _isFriend;



    /// <summary>
    /// 角色血量
    /// </summary>
    public virtual uint hp
    {
        get;
        set;
    }

    /// <summary>
    /// 角色血量上限
    /// </summary>
    public virtual uint maxhp
    {
        get;
        set;
    }

    /// <summary>
    /// 角色转生等级
    /// </summary>
    public virtual byte zhuansheng
    {
        get;
        set;
    }

    /// <summary>
    /// 角色等级
    /// </summary>
    public virtual ushort level
    {
        get;
        set;
    }

    /// <summary>
    /// 摆阵编号，当不在摆阵中恒为0
    /// </summary>
    public virtual byte campId
    {
        get;
        set;
    }

    /// <summary>
    /// CharacterBase reads and clears this flag to make the next position update a glide.
    /// </summary>
    public bool NextIsLinearMove
    {
        get;
        set;
    }

    /// <summary>
    /// 是否为与玩家同一方的友方对象。
    /// </summary>
    public virtual bool isFriend
    {
        get { return _isFriend; }
        set { _isFriend = value; }
    }

    public virtual void SpeakInfo(int index, bool isEnemyPlayer = false, string ttarget = null, string buffs = null)
    {

    }

    /// <summary>
    /// The base version ignores delhp and only stores the new hp.
    /// </summary>
    public virtual void SetHp(uint hp, int delhp)
    {
        this.hp = hp;
    }
    /// <summary>
    /// 是否死亡
    /// </summary>
    public virtual bool IsDead
    {
        get
        {
            // A role counts as dead exactly when hp is 0, whatever maxhp is.
            return hp == 0;
        }
    }

    /// <summary>
    /// 设置角色名字
    /// </summary>
    public void SetName(string newName)
    {
        name = newName;
    }


    /// <summary>
    /// 获取职业
    /// </summary>
    internal virtual string GetProfession()
    {
        return "";
    }

    /// <summary>
    /// 返回当前是否为宠物。
    /// </summary>
    internal virtual bool isPet()
    {
        return false;
    }

    /// <summary>
    /// 返回当期角色hp的格式化显示
    /// </summary>
    internal string getHpMpText()
    {
        // For example, hp 120 and maxhp 300 give "120 / 300".
        return hp.ToString() + " / " + maxhp.ToString();
    }

    /// <summary>
    /// Type 1 searches monsters, then pets, then NPCs; type 0 checks the local player before other
    /// players. Any other type, or no match, returns null.
    /// </summary>
    public static FightRole GetRoleByTempID(uint tempID, byte type)
    {
        if (type == 1)
        {
            MonsterController monster = null;
            PetController pet = null;
            NpcController npc = null;

            if (NpcController.monsterDict.TryGetValue(tempID, out monster))
            {
                return monster;
            }
            else if (PetController.petDict.TryGetValue(tempID, out pet))
            {
                return pet;
            }
            else if (NpcController.npcDict.TryGetValue(tempID, out npc))
            {
                return npc;
            }
        }

        else if (type == 0)
        {
            if (RoleController.GetInstance.id == tempID)
            {
                return RoleController.GetInstance;
            }

            PlayerController player = null;
            PlayerController.playerDict.TryGetValue(tempID, out player);

            if(player != null)
            {
                return player;
            }
        }

        return null;
    }
}
