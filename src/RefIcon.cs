/*
 * Holds icon rows keyed by string ID: the atlas and sprite names an Image is set from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RefIcon : RefBase
{
	public string ID;
	public string Atlas;
	public string Sprite;

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetString("ID");
		Atlas= this.GetString("Atlas");
		Sprite= this.GetString("Sprite");
	}

	public static Dictionary<string, RefIcon> cacheMap = new Dictionary<string, RefIcon>();

    public static void SetUISprite(Image img, string _id)
    {
		RefIcon value=null;
    	if(!cacheMap.TryGetValue(_id,out value)){
			Debug.LogError("error RefIcon key:"+_id);
			return;
		}
		UITool.SetSprite(img, value.Atlas, value.Sprite, false);
	}
}
