/*
 * Collects the ids of roles that enter this trigger for a line skill, filtered by target type and
 * capped at MaxCount. It also records the position of the first role hit in x, y and z.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineColliderObject : MonoBehaviour
{
    /// <summary>
    /// 需要攻击的目标类型
    /// </summary>
    public byte TargetType
    {
        get;
        set;
    }

    /// <summary>
    /// 最大可命中目标数量
    /// </summary>
    public ushort MaxCount
    {
        get;
        set;
    }

    /// <summary>
    /// 线性技能的命中对象
    /// </summary>
    public List<uint> targetList;

    /// <summary>
    /// These stay at 0 until a target is accepted.
    /// </summary>
    private float _x = 0;
    private float _y = 0;
    private float _z = 0;

    public float x
    {
        get
        {
            return _x;
        }
    }
    public float y
    {
        get
        {
            return _y;
        }
    }
    public float z
    {
        get
        {
            return _z;
        }
    }

    void Awake()
    {
        targetList = new List<uint>();
    }

    void OnTriggerEnter(Collider collider)
    {
        // With MaxCount 0 nothing is recorded. Ids are appended without a check for repeats.
        if (targetList.Count >= MaxCount)
            return;

        // Type 0 accepts other players, the local player or pets; any type other than 0 or 1
        // records nothing.
        if (TargetType == 0)//玩家
        {
            FightRole role = collider.gameObject.GetComponent<PlayerController>();

			if (null == role)
			{
				role = collider.gameObject.GetComponent<RoleController>();
			}

			if (null == role)
			{
				role = collider.gameObject.GetComponent<PetController>();
			}

            if (role != null)
            {
                targetList.Add(role.id);

                // Only the first accepted target sets the stored position.
                if (targetList.Count == 1)
                {
                    _x = collider.transform.position.x;
                    _y = collider.transform.position.y;
                    _z = collider.transform.position.z;
                }
            }
        }
        else if (TargetType == 1)//怪物
        {
            // Type 1 checks for a monster first, then a pet.
            FightRole monster = collider.gameObject.GetComponent<MonsterController>();

            if (null == monster)
            {
                monster = collider.gameObject.GetComponent<PetController>();
            }

            if (monster != null)
            {
                targetList.Add(monster.id);
                if (targetList.Count == 1)
                {
                    _x = collider.transform.position.x;
                    _y = collider.transform.position.y;
                    _z = collider.transform.position.z;
                }
            }
        }
    }
}
