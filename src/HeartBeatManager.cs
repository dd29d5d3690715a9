/*
 * Registers itself as the shared instance in Awake and, from Start, calls
 * SWRestApiHelper.Heartbeat every 120 seconds, with the first call made at once. The loop stops
 * only when the coroutine stops, for example when the object is disabled or destroyed.
 */
using UnityEngine;
using System.Collections;
using DalneRio;

public class HeartBeatManager :MonoBehaviour{

    private static HeartBeatManager _instance;
    public static HeartBeatManager Instance
    {
        get
        {
            return _instance;
        }
    }
   

    private void Awake()
    {
        _instance = this;
    }

    void Start ()
    {
        StartCoroutine(heartBeat());
    }

    IEnumerator heartBeat()
    {
        while (true)
        {
            SWRestApiHelper.Heartbeat();
            yield return new WaitForSeconds(120);
        }
    }   
}
