/*
 * Keeps one trigger zone per weather id in a static dictionary, built from server data or from
 * direct calls. Each zone destroys itself once its remaining time runs out; it then removes its
 * entry and, if it is the current weather, resets AudioManager's weather. While a zone is alive, a
 * collider tagged Player entering or leaving it sets or clears AudioManager's weather.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeatherController : MonoBehaviour
{
    public ushort id;
    public ushort type;

    private static Dictionary<uint, WeatherController> weatherDic = new Dictionary<uint, WeatherController>();

    public static void UpdateWeather(MapDataClientCmd.stTianQiClientCmd data)
    {
        for (int i = 0; i < data.num; i++)
        {
            MapDataClientCmd.stTianQi tq = data.info[i];

            uint lastTime = 0;

            uint timestamp = CGameTime.Instance.GetTimestamp();
            // Remaining time is the end time minus now, or 0 once that time has passed; SetTime
            // still turns 0 into one second.
            uint endTime = tq.createTime + tq.lastTime;

            if (timestamp < endTime)
            {
                lastTime = endTime - timestamp;
            }


            // A known zone keeps its position, size and type and only gets a new countdown.
            if (weatherDic.ContainsKey(tq.id) && weatherDic[tq.id] != null)
            {
                weatherDic[tq.id].StopAllCoroutines();
                weatherDic[tq.id].SetTime(lastTime);
            }
            else
            {
                GameObject go = new GameObject(tq.id.ToString());
                go.layer = 11;
                go.transform.position = new Vector3(tq.x, 0, tq.y);

                BoxCollider c = go.AddComponent<BoxCollider>();
                c.isTrigger = true;
                // XLen and YLen are doubled for the box size, so XLen 10 gives a box 20 units
                // wide; the height is fixed at 200.
                c.size = new Vector3(tq.XLen * 2, 200, tq.YLen * 2);

                WeatherController wc = go.AddComponent<WeatherController>();

                wc.type = tq.type;
                wc.id = tq.id;

                wc.SetTime(lastTime);

                weatherDic[tq.id] = wc;
            }
        }
    }

    public static void SetWeather(ushort id,byte type, uint endTime, Vector3 pos, Vector3 size)
    {
        // Type 0 removes every zone, not just the one with this id.
        if(type == 0)
        {
            Clear();
            return;
        }

        uint currentTime = CGameTime.Instance.GetTimestamp();
        if (currentTime > endTime)
        {
            return;
        }

        uint lastTime = endTime - currentTime;


        // Unlike UpdateWeather, this destroys an existing zone and rebuilds it with the new
        // position and size.
        if (weatherDic.ContainsKey(id) && weatherDic[id] != null)
        {
            weatherDic[id].StopAllCoroutines();
            Object.Destroy(weatherDic[id].gameObject);
        }

        GameObject go = new GameObject(id.ToString());
        go.layer = 11;
        go.transform.position = pos;

        BoxCollider c = go.AddComponent<BoxCollider>();
        c.isTrigger = true;
        c.size = size;

        WeatherController wc = go.AddComponent<WeatherController>();

        wc.type = type;
        wc.id = id;

        wc.SetTime(lastTime);

        weatherDic[id] = wc;
    }
    public static void Clear()
    {
        foreach (WeatherController w in weatherDic.Values)
        {
            if (w != null)
            {
                w.StopAllCoroutines();
                Object.Destroy(w.gameObject);
            }
        }
        weatherDic.Clear();
        // Clear passes 0xFFFF with type 0, while expiry and trigger exit pass id 0.
        AudioManager.GetInstance.SetWeather(0xFFFF, 0);
    }

    public void SetTime(uint lastTime)
    {
        // The wait is never shorter than one second.
        StartCoroutine(WaitForDestroy(Mathf.Max( 1, lastTime)));
    }

    IEnumerator WaitForDestroy(float time)
    {
        yield return new WaitForSeconds(time);

        StopAllCoroutines();
        if (weatherDic.ContainsKey(id))
        {
            weatherDic.Remove(id);
        }
        if (gameObject != null)
        {
            Object.Destroy(gameObject);
        }

        if (id == AudioManager.GetInstance.WeatherID)
        {
            AudioManager.GetInstance.SetWeather(0, 0);
        }
    }
    void OnTriggerEnter(Collider collider)
    {
        // Only colliders tagged "Player" change the weather.
        if(collider.tag.Equals("Player"))
        {
            AudioManager.GetInstance.SetWeather(id,type);
        }
    }
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            AudioManager.GetInstance.SetWeather(0, 0);
        }
    }
}
