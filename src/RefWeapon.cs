/*
 * Holds weapon rows keyed by ID, lists the IDs of special weapons and builds localized attack text
 * from each weapon's power values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RefWeapon : RefBase
{
	public int ID;
	public string Name; 
	public List<int> PowerList; 
	public bool Special;

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetInt("ID");
		Name= this.GetString("Name");
		PowerList= this.GetList<int>("PowerList", typeof(int));
		Special= this.GetBool("Special");
	}

	public static Dictionary<int, RefWeapon> cacheMap = new Dictionary<int, RefWeapon>();

    /// <summary>
    /// Logs an error and returns null when the ID is not cached.
    /// </summary>
    public static  RefWeapon GetRef(int _id){
		RefWeapon value=null;
    	if(cacheMap.TryGetValue(_id,out value)){
			return value;
		}
		if(value==null){
			Debug.LogError("error RefWeapon key:"+_id);
		}
		return value;
	}


    /// <summary>
    /// Returns the keys of all cached weapons whose Special flag is set, in dictionary enumeration
    /// order.
    /// </summary>
    public  static List<int> GetSpecialWeapon()
    {
        List<int> idList = new List<int>();
        foreach (KeyValuePair<int,RefWeapon> kvp in cacheMap)   
        {
            if (kvp.Value.Special)
            {
                idList.Add(kvp.Key);
            }
        }
        return idList;
    }

    public static String GetAtkDesc(int _id)
    {
        RefWeapon item = GetRef(_id);
        if (item == null )
        {
            return string.Empty;
        }
        return item.GetAtkDesc();
    }
    /// <summary>
    /// PowerList [10,20,30] gives the localized name followed by " [10,20,30]". An empty list
    /// leaves only " [" after the name.
    /// </summary>
    public String GetAtkDesc()
    {
        string desc = RefLanguage.GetValue(Name) + " [";
        for (int i = 0; i < PowerList.Count; i++)
        {
            desc += PowerList[i] + (i == PowerList.Count - 1 ? "]" : ",");
        }
        return desc;
    }
}
