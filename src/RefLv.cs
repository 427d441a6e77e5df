/*
 * Holds level-up rows keyed by integer ID, each a single value.
 */
using System.Collections.Generic;

public class RefLv : RefBase
{
	public int ID;
	public int Value;

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetInt("ID");
		Value= this.GetInt("Value");
	}

	public static Dictionary<int, RefLv> cacheMap = new Dictionary<int, RefLv>();
}
