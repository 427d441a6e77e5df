/*
 * Holds the texts keyed by string ID, one column per language (English, Chinese). GetValue reads
 * the column of CurLang, and gives the key itself where no row or no text is there.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefLanguage : RefBase
{
	public string ID;

	public static SystemLanguage CurLang = SystemLanguage.English;

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetString("ID");
	}

	public static Dictionary<string, RefLanguage> cacheMap = new Dictionary<string, RefLanguage>();

    public static string GetValue(string _key)
    {
		RefLanguage value=null;
    	if(!cacheMap.TryGetValue(_key,out value)){
			return _key;
		}
		string text = value.GetString(CurLang.ToString());
		return string.IsNullOrEmpty(text) ? _key : text;
	}
}
