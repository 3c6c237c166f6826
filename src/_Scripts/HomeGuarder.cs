/*
 * On map 36, while the player visits a home owned by someone not on the friend list, this chases
 * the local player by moving its parent at 9 units per second. When it touches the player, it
 * plays a hit sound and requests leaving the home two seconds later.
 */
using UnityEngine;
using System.Collections;

public class HomeGuarder : MonoBehaviour
{
    bool isWaitQuit = false;
    bool isActive = false;

    const int speed = 9;

    void Start()
    {
        isActive = CheckActive(true);
        // This object's collider is switched on only after two seconds.
        StartCoroutine(WaitFoStartTrace());
    }
    void Update()
    {
        if(!CheckActiveSimple())
            return;

        transform.parent.position = Vector3.MoveTowards(transform.parent.position, RoleController.GetInstance.transform.position, speed*Time.deltaTime);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!CheckActiveSimple())
            return;

        if (!collider.gameObject.Equals(RoleController.GetInstance.gameObject))
            return;
        if (!CheckActive(false))
            return;

        // Setting this flag first stops the chase and blocks further hits while the quit is
        // pending.
        isWaitQuit = true;
        AudioManager.GetInstance.PlayAudio("Sound/Skill/Hit/1015", AudioManager.AudioType.threeenvironment, transform.position);
        StartCoroutine(WaitForQuitHome());
    }

    bool CheckActiveSimple()
    {
        return (isActive && !isWaitQuit && RoleController.GetInstance != null);
    }

    bool CheckActive(bool start)
    {
        if(GlobalData.GetInstance.GetMapID != 36)
        {
            return false;
        }
        var info = GlobalData.GetInstance.curHomeInfo;
        if (info == null)
        {
            return false;
        }
        if (info.homeUser == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            return false;
        }
        if (start)
        {
            // This runs before the friend check, so the parent's collider is disabled in a
            // friend's home too, but not on other maps or in the player's own home.
            transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        if (GlobalData.GetInstance.mFriendRelation.ContainsKey(info.homeUser))
        {
            return false;
        }
        return true;
    }
    IEnumerator WaitForQuitHome()
    {
        yield return new WaitForSeconds(2);

        GlobalData.GetInstance.SendQuitCopyCmd();
    }
    IEnumerator WaitFoStartTrace()
    {
        yield return new WaitForSeconds(2);

        GetComponent<BoxCollider>().enabled = true;
    }
}
