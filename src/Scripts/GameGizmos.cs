/*
 * Draws editor gizmos that mark a point by its type code: a yellow sphere of radius 1 for 1, a red
 * sphere for 2, a red box of the given size for 3 and a yellow box for 4. Other values draw
 * nothing.
 */
using UnityEngine;

public class GameGizmos : MonoBehaviour
{
    /// <summary>
    /// 1:CampSpawner
    /// 2:TerritoryCenter
    /// 3:MonsterNormalSpawner
	/// 4:MonsterBossSpawner
    /// </summary>
    public byte type = 1;
    public Vector3 size;

    void OnDrawGizmos()
    {
        if (type == 1)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, 1f);
        }
        else if (type == 2)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, 1f);
        }
        else if (type == 3)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.position, size);
        }
        else if (type == 4)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position, size);
        }
    }
}
