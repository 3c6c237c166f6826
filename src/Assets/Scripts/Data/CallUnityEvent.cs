/*
 * A lazily created singleton component that lives across scene loads, so code that is not a
 * MonoBehaviour can run a delayed action through a Unity coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 让非 MonoBehaviour 的代码使用协程：延时执行
/// </summary>
public class CallUnityEvent : MonoBehaviour
{
    static CallUnityEvent instance;
    public static CallUnityEvent GetInstance
    {
        get
        {
            // The first access creates the host object and marks it DontDestroyOnLoad.
            if (instance == null)
            {
                GameObject go = new GameObject("CallUnityEvent");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CallUnityEvent>();
            }
            return instance;
        }
    }

    /// <summary>
    /// 等待 seconds 秒后执行 action
    /// </summary>
    public void WaitForSecondsAction(float seconds, Action action)
    {
        StartCoroutine(WaitForSecondsIEnumerator(seconds, action));
    }

    IEnumerator WaitForSecondsIEnumerator(float seconds, Action action)
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the action waits until time
        // resumes.
        yield return new WaitForSeconds(seconds);
        action?.Invoke();
    }

    void OnDestroy()
    {
        // Clears the field only if it still points here, so the next access creates a fresh host.
        if (instance == this)
        {
            instance = null;
        }
    }
}
