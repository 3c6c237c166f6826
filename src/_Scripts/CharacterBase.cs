/*
 * Extends the fight-role base with a character type, a visibility flag driven by distance to the
 * local player, and coroutine-based movement. SetPos and Move share one coroutine handle. SetPos
 * can cancel any running move, including a linear one, but Move is ignored while a linear move
 * started with direction -1 is still running. CheckDistance flips IsInField, and when this
 * character leaves the visible range while it is the player's skill target, it drops the player's
 * target selection.
 */
using UnityEngine;
using System.Collections;

public class CharacterBase : FightRole
{
    /// <summary> 角色的类型 </summary>
    public enum eCharacterType
    {
        Player, Npc, Monster, Pet
    }

    public bool isInField = false;

    private Coroutine task;
    bool isLineMoving;

    public CharacterBase(eCharacterType type)
    {
        CharacterType = type;
    }
    /// <summary> 角色的类型 </summary>
    public eCharacterType CharacterType
    {
        get;
        set;
    }
    /// <summary> 玩家/NPC/怪是否在场景 </summary>
    public virtual bool IsInField
    {
        get
        {
            return isInField;
        }
        set
        {
            isInField = value;
        }
    }

    public void SetPos(Vector3 target)
    {
        if (task != null)
        {
            StopCoroutine(task);
            task = null;
            isLineMoving = false;
        }
        // NextIsLinearMove turns the next position update into a glide at speed 20 instead of a
        // jump.
        if (NextIsLinearMove)
        {
            Move(target, 20, -1);
            return;
        }
        else
        {
            transform.position = target;
        }
    }
    public void Move(Vector3 dest, float speed, float dir)
    {
        if (isLineMoving)
            return;
        if (task != null)
        {
            StopCoroutine(task);
            task = null;
        }
        // Direction -1 marks a linear move: it skips the rotation and locks out other Move calls
        // until it ends.
        if (dir == -1)
        {
            isLineMoving = true;
            NextIsLinearMove = false;
        }
        task = StartCoroutine(MoveIEnumrator(dest, speed, dir));
    }

    private IEnumerator MoveIEnumrator(Vector3 dest, float speed, float dir)
    {
        if (dir != -1)
            transform.rotation = Quaternion.Euler(0, dir, 0);
        // In MOBA mode, or when the target is more than 20 units away, the character jumps
        // straight to the destination.
        if (GlobalData.GetInstance.IsInMoba() || Vector3.Distance(transform.position, dest) > 20)
        {
            transform.position = dest;
            isLineMoving = false;
            task = null;
            yield break;
        }
        while (transform != null && transform.position != dest)
        {
            transform.position = Vector3.MoveTowards(transform.position, dest, speed * Time.deltaTime);
            yield return null;
        }
        isLineMoving = false;
        task = null;
    }


    /// <summary>
    /// 检查附近可战斗角色，判断他们离RoleController的距离
    /// </summary>
    public void CheckDistance()
    {
        if (RoleController.GetInstance == null)
        {
            return;
        }
        // A character attached to a parent is measured from the parent's position.
        Vector3 pos = transform.parent == null ? transform.position : transform.parent.position;

        bool isFar = false;

        if (GlobalData.GetInstance.GetMapID == 78)//废墟
        {
            // Integer division groups y into rows of 7, so y 13 falls in row 1 and y 15 in row 2,
            // and the two count as far apart.
            isFar = ((int)pos.y / 7) != ((int)(RoleController.GetInstance.transform.position.y) / 7); //废墟怪物改为一排一排
        }
        else
        {
            int fieldRange = 25;    //玩家对怪物的可见范围

            isFar = Vector3.Distance(RoleController.GetInstance.transform.position, pos) > fieldRange;
        }
        if (isFar)
        {
            if (isInField)
            {
                IsInField = false;

                if (RoleController.GetInstance.thisSkillTarget == this)
                {
                    RoleController.GetInstance.CancelSelectTarget(true);
                }
            }
        }
        else
        {
            if (!isInField)
            {
                IsInField = true;
            }
        }
    }


    void OnDestroy()
    {
        if (task != null)
        {
            StopCoroutine(task);
        }
        task = null;
        // OnDeath is the subclass hook, run on destruction after the move coroutine is stopped.
        OnDeath();
    }
    protected virtual void OnDeath() { }
    internal virtual void ShowDetail() { }
    internal virtual bool IsPlayer()
    {
        return false;
    }
}
