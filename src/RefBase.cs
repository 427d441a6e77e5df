/*
 * One row of a data table. LoadByLine keeps the row's column-to-text map, and the getters read a
 * column from it. A missing column logs an error and reads as empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public abstract class RefBase
{
    protected Dictionary<string, string> m_value;
    protected int m_line;

    public abstract string GetFirstKeyName();

    public virtual void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        m_value = _value;
        m_line = _line;
    }

    public string GetString(string _key)
    {
        string value;
        if (m_value.TryGetValue(_key, out value))
        {
            return value;
        }
        Debug.LogError(string.Format("{0} line {1}: no column {2}", GetType().Name, m_line, _key));
        return string.Empty;
    }

    public int GetInt(string _key)
    {
        string value = GetString(_key);
        return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
    }

    public float GetFloat(string _key)
    {
        string value = GetString(_key);
        return string.IsNullOrEmpty(value) ? 0 : float.Parse(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "1" or "true" (any case) is true.
    /// </summary>
    public bool GetBool(string _key)
    {
        string value = GetString(_key).Trim();
        return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The enum member by its name or its number.
    /// </summary>
    public object GetEnum(string _key, Type _type)
    {
        return Enum.Parse(_type, GetString(_key).Trim(), true);
    }

    /// <summary>
    /// The column split on ';', empty parts skipped, each part converted to _type.
    /// </summary>
    public List<T> GetList<T>(string _key, Type _type)
    {
        List<T> result = new List<T>();
        string[] array = GetString(_key).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < array.Length; i++)
        {
            result.Add((T)Convert.ChangeType(array[i].Trim(), _type, CultureInfo.InvariantCulture));
        }
        return result;
    }
}
