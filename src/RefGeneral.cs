/*
 * Holds general settings keyed by string ID, each a single value.
 */
using System.Collections.Generic;

public class RefGeneral : RefBase
{
	public string ID;
	public string Value;

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetString("ID");
		Value= this.GetString("Value");
	}

	public static Dictionary<string, RefGeneral> cacheMap = new Dictionary<string, RefGeneral>();
}
