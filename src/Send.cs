/*
 * A message hub shared by all callers: callbacks are listed per SendType in registration order,
 * and SendMsg calls each with the same argument array. Registering a callback twice makes it run
 * twice, and unregistering removes one copy. Sending a type that has no list does nothing.
 */
using System.Collections.Generic;

/// <summary>
/// 消息中心：按 SendType 注册、注销和广播
/// </summary>
public class Send
{
    private static Dictionary<SendType, List<BroadcastCallBack>> dicMsg = new Dictionary<SendType, List<BroadcastCallBack>>();

    public static void RegisterMsg(SendType type, BroadcastCallBack callBack)
    {
        if (!dicMsg.ContainsKey(type))
        {
            dicMsg.Add(type, new List<BroadcastCallBack>());
        }
        dicMsg[type].Add(callBack);
    }

    public static void UnregisterMsg(SendType type, BroadcastCallBack callBack)
    {
        if (dicMsg.ContainsKey(type))
        {
            dicMsg[type].Remove(callBack);
        }
    }

    public static void SendMsg(SendType type, params object[] objs)
    {
        if (!dicMsg.ContainsKey(type))
        {
            return;
        }
        //复制一份，回调中可以注销
        List<BroadcastCallBack> list = new List<BroadcastCallBack>(dicMsg[type]);
        for (int i = 0; i < list.Count; i++)
        {
            // Callbacks registered during this send are first called on the next one; an exception
            // here stops the rest.
            list[i](objs);
        }
    }
}
