/*
 * Sets HasCollided when a trigger contact involves another collider that is not itself a trigger,
 * and nothing here clears it again.
 */
using UnityEngine;

/// <summary>
/// 单体飞行技能的飞行物：碰到障碍物后停止飞行
/// </summary>
public class SingleColliderObject : MonoBehaviour
{
    /// <summary>
    /// 是否已撞到障碍物
    /// </summary>
    public bool HasCollided
    {
        get;
        private set;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!collider.isTrigger)
        {
            HasCollided = true;
        }
    }
}
