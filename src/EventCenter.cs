/*
 * Name-keyed event bus. Listeners register UnityAction<EventInfo> handlers under a string, and
 * several handlers on one name are combined into one multicast delegate. TriggerEvent invokes them
 * with an optional EventInfo payload, and EventConst holds the names in use.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Payload with one field per argument type. The constructor overload picked at compile time
/// decides which field is filled: new EventInfo(3) sets ArgInt, and a string goes to ArgString
/// rather than ArgObject.
/// </summary>
public class EventInfo
{
    public int ArgInt;
    public float ArgFloat;
    public string ArgString;
    public GameObject ArgGameGameObject;
    public object ArgObject;
    public EventInfo()
    {
    }
    public EventInfo(int data)
    {
        ArgInt = data;
    }

    public EventInfo(float data)
    {
        ArgFloat = data;
    }

    public EventInfo(string data)
    {
        ArgString = data;
    }

    public EventInfo(GameObject data)
    {
        ArgGameGameObject = data;
    }

    public EventInfo(object data)
    {
        ArgObject = data;
    }
}

public class EventManager
{
    private EventManager()
    {
        if (_eventDictionary == null)
        {
            _eventDictionary = new Dictionary<string, UnityAction<EventInfo>>();
        }
    }

    private static EventManager _instance;

    /// <summary>
    /// Created lazily on first use by any static method.
    /// </summary>
    public static EventManager Instance {
        get { return _instance ?? (_instance = new EventManager()); }
    }


    private readonly Dictionary<string, UnityAction<EventInfo>> _eventDictionary;

    public static void AddEvent(string eventName, UnityAction<EventInfo> fun)
    {
        if (Instance._eventDictionary.ContainsKey(eventName))
        {
            // += combines with existing handlers, so adding the same handler twice makes it run
            // twice per trigger.
            Instance._eventDictionary[eventName] += fun;
        }
        else
        {
            Instance._eventDictionary[eventName] = fun;
        }
    }

    public static void RemoveListen(MonoBehaviour target)
    {
    }

    /// <summary>
    /// 移除监听事件
    /// </summary>
    /// <param name="eventName">事件名</param>
    /// <param name="fun">对应事件名订阅的方法</param>
    public static void RemoveEvent(string eventName, UnityAction<EventInfo> fun)
    {
        if (Instance._eventDictionary.ContainsKey(eventName))
        {
            // Subtracting can leave the key mapped to a null delegate, which TriggerEvent checks
            // for.
            Instance._eventDictionary[eventName] -= fun;
        }
    }

    /// <summary>
    /// 触发事件名 执行对应事件名的方法，并会携带参数 args
    /// </summary>
    /// <param name="eventName">事件名</param>
    /// <param name="info">携带参数</param>

    public static void TriggerEvent(string eventName, EventInfo info = null)
    {
        // Unknown names do nothing; handlers receive null when no info is passed.
        if (Instance._eventDictionary.ContainsKey(eventName))
        {
            var handler = Instance._eventDictionary[eventName];
            if (handler != null)
            {
                handler(info);
            }
        }
    }
}
/// <summary>
/// 所有要发送的事件都放在这里吧。
/// 切记此类中的成员仅限public const 
/// </summary>
public class EventConst
{
    public const string TapDownBlank = "TapDownBlank";
    public const string TapUpBlank = "TapUpBlank";
    public const string ChangLa = "ChangLa";
}
