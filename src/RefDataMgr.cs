/*
 * Builds one loader coroutine per reference table, keyed by string or int, and runs them one after
 * another from a single coroutine, logging before the first and after the last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RefDataMgr : BaseRefDataMgr<RefDataMgr>
{
    public IEnumerator Init()
    {
        Debug.Log("RefDataMgr Init Start!!!");

        List<IEnumerator> co_list = new List<IEnumerator>();
        co_list.Add(Co_LoadGeneric<string, RefIcon>(RefIcon.cacheMap, false));
        co_list.Add(Co_LoadGeneric<string, RefGeneral>(RefGeneral.cacheMap, false));
        co_list.Add(Co_LoadGeneric<string, RefLanguage>(RefLanguage.cacheMap, false));
        co_list.Add(Co_LoadGeneric<string, RefLevel>(RefLevel.cacheMap, false));
        co_list.Add(Co_LoadGeneric<int, RefLv>(RefLv.cacheMap, false));

        co_list.Add(Co_LoadGeneric<int, RefWeapon>(RefWeapon.cacheMap, false));
        co_list.Add(Co_LoadGeneric<int, RefShield>(RefShield.cacheMap, false));
        co_list.Add(Co_LoadGeneric<int, RefMagic>(RefMagic.cacheMap, false));
        int index = 0;
        int total = co_list.Count;
        // Each loader is yielded before the index moves on, so the tables are taken strictly in
        // list order, and the end log comes only after the last one.
        while (index < total)
        {
            yield return CoDelegator.Coroutine(co_list[index]);
            index++;
        }

        Debug.Log("RefDataMgr Init End!!!");
    }


    public void InitBasic()
    {

    }
}
