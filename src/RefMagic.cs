/*
 * Holds magic entries keyed by integer ID. Each row reads only its ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefMagic : RefBase
{
	public int ID;

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetInt("ID");
	}

	public static Dictionary<int, RefMagic> cacheMap = new Dictionary<int, RefMagic>();

    /// <summary>
    /// Logs an error and returns null when the ID is not cached.
    /// </summary>
    public static  RefMagic GetRef(int _id){
		RefMagic value=null;
    	if(cacheMap.TryGetValue(_id,out value)){
			return value;
		}
		if(value==null){
			Debug.LogError("error RefMagic key:"+_id);
		}
		return value;
	}
}
