/*
 * Gives each component type one shared instance, created on the first Instance read on a new
 * GameObject named after the type; a destroyed instance compares equal to null, so the next read
 * creates a new one.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour 单例：第一次访问 Instance 时挂在自己的 GameObject 上
/// </summary>
public class SingletonMonoBehavior<T> : MonoBehaviour where T : SingletonMonoBehavior<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                m_instance = go.AddComponent<T>();
            }
            return m_instance;
        }
    }
}
