/*
 * Starts coroutines on one shared component, so they keep running while the caller is hidden or is
 * not a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 协程代理：让非 MonoBehaviour 或会被隐藏的对象也能跑协程
/// </summary>
public class CoDelegator : SingletonMonoBehavior<CoDelegator>
{
    public static Coroutine Coroutine(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }
}
