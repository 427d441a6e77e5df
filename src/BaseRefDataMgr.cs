/*
 * Loads the data tables from Resources "Data/" + the row class's name: tab-separated text whose
 * first line names the columns, one row a line, keyed by the column GetFirstKeyName names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BaseRefDataMgr<T> : Singleton<T> where T : class, new()
{
    protected IEnumerator Co_LoadGeneric<K, V>(Dictionary<K, V> cacheMap, bool _encrypt) where V : RefBase, new()
    {
        string tableName = typeof(V).Name;
        TextAsset asset = Resources.Load<TextAsset>("Data/" + tableName);
        if (asset == null)
        {
            Debug.LogError("no table:" + tableName);
            yield break;
        }

        cacheMap.Clear();
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        string[] names = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            Dictionary<string, string> value = new Dictionary<string, string>();
            for (int j = 0; j < names.Length; j++)
            {
                value[names[j]] = j < cells.Length ? cells[j] : string.Empty;
            }
            V item = new V();
            item.LoadByLine(value, i);
            K key = (K)Convert.ChangeType(value[item.GetFirstKeyName()], typeof(K), CultureInfo.InvariantCulture);
            cacheMap[key] = item;
        }
        yield return null;
    }
}
