/*
 * Holds one level row read from a data table, and the static cache of all levels keyed by string
 * ID. LoadByLine reads plain fields through RefBase getters. Size and BGColor come from integer
 * lists, and each entry of ColorList, PuzzleList and DrawList is a comma-separated string split
 * and parsed with int.Parse. GetTargetList and GetRef read only cacheMap, so they return nothing
 * useful until rows have been loaded into it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RefLevel : RefBase
{
	public String ID;
	public String Name;
	public String AuthorName;
	public IntXY Size; 
	public IntXYZ BGColor; 
	public List<IntXYZ> ColorList; 
	public List<PuzzleXY> PuzzleList; 
	public List<IntXYZ> DrawList; 
	public LevelType LevelType; 
	public String Param; 

	public override string GetFirstKeyName(){
		return "ID";
	}
	public override void LoadByLine(Dictionary<string,string> _value, int _line){
		base.LoadByLine(_value,_line);
		ID= this.GetString("ID");
		Name= this.GetString("Name");
		AuthorName= this.GetString("AuthorName");
		// Size needs at least two values and BGColor at least three; fewer makes the indexing
		// throw.
		List<int> Size_tmp = this.GetList<int>("Size", typeof(int));
		Size=new IntXY(Size_tmp[0],Size_tmp[1]);
		List<int> BGColor_tmp = this.GetList<int>("BGColor", typeof(int));
		BGColor=new IntXYZ(BGColor_tmp[0],BGColor_tmp[1],BGColor_tmp[2]);

		ColorList=new List<IntXYZ>();
        // Each colour entry must hold four comma-separated integers, for example "255,0,0,255". A
        // non-numeric part makes int.Parse throw.
        List<string> ColorList_tmp = this.GetList<string>("ColorList", typeof(string));
		for(int i=0;i<ColorList_tmp.Count;i++){
			string itemStr=ColorList_tmp[i];
			string[] array=itemStr.Split(new char[]{','});
			ColorList.Add(new IntXYZ(int.Parse(array[0]),int.Parse(array[1]),int.Parse(array[2]),int.Parse(array[3])));
		}
		PuzzleList=new List<PuzzleXY>();
        // Each puzzle entry is "x,y,num,colorIndex", for example "2,3,5,1".
        List<string> PuzzleList_tmp = this.GetList<string>("PuzzleList", typeof(string));
		for(int i=0;i<PuzzleList_tmp.Count;i++){
			string itemStr=PuzzleList_tmp[i];
			string[] array=itemStr.Split(new char[]{','});
			PuzzleList.Add(new PuzzleXY(int.Parse(array[0]),int.Parse(array[1]),int.Parse(array[2]),int.Parse(array[3])));
		}
		DrawList=new List<IntXYZ>();
        // Draw entries use only their first three integers.
        List<string> DrawList_tmp = this.GetList<string>("DrawList", typeof(string));
		for(int i=0;i<DrawList_tmp.Count;i++){
			string itemStr=DrawList_tmp[i];
			string[] array=itemStr.Split(new char[]{','});
			DrawList.Add(new IntXYZ(int.Parse(array[0]),int.Parse(array[1]),int.Parse(array[2])));
		}

		this.LevelType=(LevelType)this.GetEnum("LevelType", typeof(LevelType));
		Param= this.GetString("Param");
	}

	public static Dictionary<string, RefLevel> cacheMap = new Dictionary<string, RefLevel>();

    /// <summary>
    /// Scans every cached level and returns a new list, possibly empty, of those whose LevelType
    /// matches.
    /// </summary>
    public static List<RefLevel> GetTargetList(LevelType levelType)
    {
		List<RefLevel> result=new List<RefLevel>();
        foreach (RefLevel level in cacheMap.Values)
        {
            if (level.LevelType==levelType)
            {
				result.Add(level);
            }
        }
		return result;
    }

    /// <summary>
    /// On a miss it logs an error naming the key and returns null.
    /// </summary>
    public static  RefLevel GetRef(string _id){
		RefLevel value=null;
    	if(cacheMap.TryGetValue(_id,out value)){
			return value;
		}
		if(value==null){
			Debug.LogError("error RefLevel key:"+_id);
		}
		return value;
	}
}
   /// <summary>
   /// Plain integer pair used for a level's grid size.
   /// </summary>
   public class IntXY
{
    public int x;
    public int y;
    public IntXY(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
/// <summary>
/// One puzzle cell: its position, its number and an index into the level's ColorList.
/// </summary>
public class PuzzleXY
{
	public int x;
	public int y;
    public int num;
    public int colorIndex;
	public PuzzleXY(int _x, int _y,int _num,int _colorIndex)
	{
		x = _x;
		y = _y;
	    num = _num;
	    colorIndex = _colorIndex;
	}
}
