/*
 * Holds shield rows keyed by ID and builds their localized defence text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RefShield : RefBase
{
	public int ID;
	public string Name; 
	public float Value; 
	public List<int> DefList; 

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetInt("ID");
		Name= this.GetString("Name");
		// A Value below 1 reads as a defence bonus in GetDefDesc.
		Value= this.GetFloat("Value");
		DefList= this.GetList<int>("DefList", typeof(int));
	}

	public static Dictionary<int, RefShield> cacheMap = new Dictionary<int, RefShield>();

    public static  RefShield GetRef(int _id){
		RefShield value=null;
    	if(cacheMap.TryGetValue(_id,out value)){
			return value;
		}
		if(value==null){
			Debug.LogError("error RefShield key:"+_id);
		}
		return value;
	}

    /// <summary>
    /// Returns an empty string when the ID is unknown.
    /// </summary>
    public static String GetDefDesc(int _id)
    {
        RefShield item = GetRef(_id);
        if (item == null)
        {
            return string.Empty;
        }
        return item.GetDefDesc();
    }

    public String GetDefDesc()
    {
        // Value 0.8 gives (1-0.8)*100 = 20, shown as "+20%" after the localized name and the "Def"
        // label.
        return RefLanguage.GetValue(Name) + " " + RefLanguage.GetValue("Def") + ": +" + Mathf.Round((1 - Value) * 100) + "%";
    }
}
