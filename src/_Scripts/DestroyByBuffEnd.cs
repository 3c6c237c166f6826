using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 挂在状态持续音效上：状态结束时销毁
/// </summary>
public class DestroyByBuffEnd : MonoBehaviour
{
    /// <summary>
    /// 所属角色的状态列表
    /// </summary>
    public List<ushort> tBuffList;

    /// <summary>
    /// 状态ID
    /// </summary>
    public ushort StateId;

    void Update()
    {
        if (tBuffList == null || !tBuffList.Contains(StateId))
        {
            Destroy(gameObject);
        }
    }
}
