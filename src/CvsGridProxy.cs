/*
 * Drives a path-drawing puzzle board built from a fixed 25x25 pool of cells, of which only the
 * level's clamped size is laid out and shown. SetData sizes the board, colors the numbered cells
 * and outlines the drawable area; InitMsg must be called before click and enter messages reach the
 * handlers. A click on a cell carrying a line key starts a drag, and each entered cell goes
 * through CheckGrid, which extends, trims back or joins the ordered cell lists held in dicLine.
 * When a line's length equals its end number, LinkSuccess locks it, and CheckEnd reports the
 * puzzle solved once every cell numbered above 1 has its select-color mask active.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;



public class CvsGridProxy : MonoBehaviour
{
//--普通变量--
	const int MaxX = 25;
	/// <summary>
	/// Bounds of arrGrid; all MaxX*MaxY cells are created once in Awake, so no level can use more
	/// than this.
	/// </summary>
	const int MaxY = 25;
	const int MinX = 5;
	const int MinY = 5;

	/// <summary>
	/// Caps the board's pixel size: 25 cells want 64*25=1600, which is clamped to 950, giving cells
	/// of round(950/25)=38.
	/// </summary>
	const float MaxCvsSize = 950;
	const float DefaultGridSize = 64;

//当前打开的格子大小(可能不等于最大值,会缩小)
	int curSizeX = 0;
	int curSizeY = 0;
	float curGridSize = 0;
	float curCvsSize = 0;

	/// <summary>
	/// Indexed [x][y]; a larger y is treated as Up by GetFace and GetFaceGrid.
	/// </summary>
	BattleGridProxy[][] arrGrid;

	RectTransform rectBg;

	RectTransform cvsGrid;

	GameObject prefabGrid;
	GameObject prefabLine;

	Transform cvsShadow;
	Transform cvsBg;
	Transform cvsFace;
	Transform cvsColor;
	Transform cvsSelectColor;
	Transform cvsOutline;

	/// <summary>
	/// True from a click on a line cell until mouse release or a completed link; OnEnterGrid and
	/// CheckGrid ignore input while false.
	/// </summary>
	bool press = false;
	List<Color> colorList;
	int curColorIndex = 0;


	/// <summary>
	/// Line key to ordered cells: index 0 is the cell the drag started from and the last entry is
	/// the drag head. Each cell's face points toward the next cell in its list.
	/// </summary>
	Dictionary<string,List<BattleGridProxy>> dicLine = new Dictionary<string, List<BattleGridProxy>>();

	string curlineKey = "";
	/// <summary>
	/// The cell last accepted as the drag head; OnEnterGrid measures the drag direction from here.
	/// </summary>
	LastPos lastPos = new LastPos();

	RectTransform cvsNum;
	Text txtNum;

	float totalErrorTipTime = 0.3f;
	/// <summary>
	/// Error paths reset this to 0 to mark an error tip.
	/// </summary>
	float curErrorTipTime = 0;

	private RefLevel curLevel;



//模拟Tween相关变量
	float totalTxtTime = 0.2f;
	/// <summary>
	/// Simulated tween: SetNumPos resets curTxtTime, and Update then slides cvsNum toward
	/// targetTxtPos over totalTxtTime seconds.
	/// </summary>
	Vector2 lastTxtPos;
	Vector2 targetTxtPos;
	float curTxtTime;
//--方法--

	void Awake()
	{
		//初试时都不激活
		prefabGrid = Singleton<LocalAssetMgr>.Instance.Load_Prefab("battlegrid");
		prefabGrid.SetActive(false);


		// cvsNum is the moving holder of the running line-length counter txtNum, which stays
		// hidden until a drag shows it.
		cvsNum = Util.GetChildControl<RectTransform>(gameObject,"cvsgrid/cvsnum");
		txtNum = Util.GetChildControl<Text>(gameObject,"cvsgrid/cvsnum/txtNum");
		txtNum.gameObject.SetActive(false);

		cvsBg = Util.GetChildControl<Transform>(gameObject,"cvsgrid/cvsbg"); 
  
		cvsFace = Util.GetChildControl<Transform>(gameObject,"cvsgrid/cvsface");

		cvsColor = Util.GetChildControl<Transform>(gameObject,"cvsgrid/cvscolor");
		cvsSelectColor = Util.GetChildControl<Transform>(gameObject,"cvsgrid/cvsselectcolor");

		rectBg = gameObject.GetComponent<RectTransform>();
		cvsGrid = Util.GetChildControl<RectTransform>(gameObject,"cvsgrid");

		cvsShadow = Util.GetChildControl<Transform>(gameObject,"cvsgrid/cvsShadow");
		cvsOutline = Util.GetChildControl<Transform>(gameObject,"cvsgrid/cvsOutLine");

		//先只创建
		CreatGrid();

	}

	void Update()
	{
		// Releasing the mouse anywhere ends the drag, while the cells already drawn stay in
		// dicLine.
		if(Input.GetMouseButtonUp(0))
		{
			ReleaseHandle();
		}

		if(curTxtTime <= totalTxtTime)
		{
			// Lerps from the current position with a rising fraction, so the counter eases in and
			// stops updating once curTxtTime passes totalTxtTime.
			float newX = Mathf.Lerp(cvsNum.transform.localPosition.x,targetTxtPos.x,curTxtTime/totalTxtTime);
			float newY = Mathf.Lerp(cvsNum.transform.localPosition.y,targetTxtPos.y,curTxtTime/totalTxtTime);
			curTxtTime += Time.deltaTime;
			cvsNum.transform.localPosition = new Vector3(newX,newY,0);
		}

	}

	void ReleaseHandle()
	{
		// Only drag state is reset here; line contents and cell colors are kept.
		curlineKey = "";
		press = false;
		lastPos.hasInit = false;
		txtNum.gameObject.SetActive(false);
	}


	//注册消息
	public void InitMsg()
	{
		// Handlers stay registered until ClearMsg removes the same three.
		Send.RegisterMsg(SendType.EnterGrid,OnEnterGrid);
    	Send.RegisterMsg(SendType.ClickGrid,OnClickGrid);
        Send.RegisterMsg(SendType.OpenGrid,OnOpenGird);
	}

	public void ClearMsg()
	{
	 	Send.UnregisterMsg(SendType.EnterGrid,OnEnterGrid);
    	Send.UnregisterMsg(SendType.ClickGrid,OnClickGrid);
        Send.UnregisterMsg(SendType.OpenGrid,OnOpenGird);
	}

	//设置数据
	public void SetData(RefLevel reflevel)
	{
        // Needs Awake to have built arrGrid; each puzzle entry's colorIndex indexes colorList, and
        // its x,y index arrGrid.
        curLevel = reflevel;
		colorList = ToolMgr.GetColorList(reflevel.ColorList);
		SetSize(reflevel.Size.x,reflevel.Size.y);

		for(int i=0; i<reflevel.PuzzleList.Count;i++)
		{
			PuzzleXY data = reflevel.PuzzleList[i];
			if(arrGrid[data.x][data.y] == null)
			{
				//动态扩展
				CreatOne(data.x,data.y);
			}

			arrGrid[data.x][data.y].SetColor(data.colorIndex,colorList[data.colorIndex]);
			arrGrid[data.x][data.y].SetNum(data.num);

		}
		DrawBoundary();

	}

	/// <summary>
	/// Hides every cell in the current size, shows only the DrawList cells, then flags each shown
	/// cell's sides that face the board edge or a hidden neighbor so ShowOutLine draws the border
	/// there. Neighbors are judged by GameObject active state as it stands after the Show calls
	/// above.
	/// </summary>
	void DrawBoundary()
	{
		for(int i = 0; i < curSizeX; i++)
		{
			for(int j = 0; j < curSizeY; j++)
			{
				arrGrid[i][j].Show(false);
			}
		}

		for(int i = 0; i < curLevel.DrawList.Count; i++)
		{
			IntXYZ data = curLevel.DrawList[i];
			arrGrid[data.x][data.y].Show(true);
		}

		for(int i=0;i<curLevel.DrawList.Count;i++)
		{
			IntXYZ data = curLevel.DrawList[i];
			bool left =  data.x == 0 || !arrGrid[data.x-1][data.y].gameObject.activeSelf;;
			bool right =  data.x == curSizeX-1 || !arrGrid[data.x+1][data.y].gameObject.activeSelf;
			bool up =  data.y == curSizeY-1 || !arrGrid[data.x][data.y+1].gameObject.activeSelf;
			bool down =  data.y == 0 || !arrGrid[data.x][data.y-1].gameObject.activeSelf;
			arrGrid[data.x][data.y].ShowOutLine(left,right,up,down);
		}
	}
	/// <summary>
	/// Example: a 10x6 level keeps max side 10, canvas 640, cell 64, background 760x504 (10*64+120,
	/// 6*64+120). A 25x25 level gets canvas 950 and cell 38.
	/// </summary>
	void SetSize(int _sizeX,int _sizeY)
	{
		//夹紧
		curSizeX = Mathf.Clamp(_sizeX,MinX,MaxX);
		curSizeY = Mathf.Clamp(_sizeY,MinY,MaxY);

		int maxQuareSize = Mathf.Max(curSizeX,curSizeY);

		curCvsSize = DefaultGridSize * maxQuareSize;
		curCvsSize = Mathf.Min(curCvsSize,MaxCvsSize);
		curGridSize = Mathf.RoundToInt(curCvsSize / maxQuareSize);

		rectBg.sizeDelta = new Vector2(curSizeX*curGridSize+120,curSizeY*curGridSize+120);

		//网格
		cvsGrid.sizeDelta = new Vector2(curSizeX * curGridSize,curSizeY*curGridSize);
		//设置相应格子的大小,并且关闭掉未开启的格子
		for(int x=0;x<curSizeX;x++)
		{
			// Cells outside the level's width or height are hidden, and those inside get the new
			// cell size.
			for(int y = 0; y<MaxY ; y++)
			{
				if(y<curSizeY)
				{
					arrGrid[x][y].SetSize(curGridSize,cvsGrid.sizeDelta,curSizeX,curSizeY);
				}
				else
				{
					arrGrid[x][y].Show(false);
				}
			}
		}

		for(int x = curSizeX; x<MaxX; x++)
		{
			for(int y=0; y<MaxY;y++)
			{
				arrGrid[x][y].Show(false);
			}
		}

		// Counter scales with the cell, e.g. 38/64 on a 25-wide board.
		Util.SetScale(txtNum.transform,curGridSize/DefaultGridSize );


	}

	//清除所有信息
	public void ClearData()
	{
		// Clears all 25x25 cells, not just the current size, so any later SetData starts from
		// blank cells.
		int maxX = arrGrid.Length;
		int maxY = arrGrid[0].Length;
		for(int i = 0; i<maxX; i++)
		{
			for(int j = 0; j < maxY;j++)
			{
				arrGrid[i][j].ClearData();
			}
		}

		curlineKey = "";
		press = false;
		lastPos.hasInit = false;
		txtNum.gameObject.SetActive(false);


		foreach (string key in dicLine.Keys)
		{
			dicLine[key].Clear();
		}
		dicLine.Clear();
	}

	void CreatGrid()
	{
		arrGrid = new BattleGridProxy[MaxX][];
		for(int i=0; i<MaxX;i++)
		{
			arrGrid[i] = new BattleGridProxy[MaxY];
			for(int j=0; j<MaxY;j++)
			{
				CreatOne(i,j);
			}
		}
		
	}

	void CreatOne(int x,int y)
	{
		// Each cell's color, face, selection, shadow and outline parts are moved into shared layer
		// containers, so every layer draws in its container's order rather than per cell.
		GameObject go = Instantiate(prefabGrid);
		go.SetActive(true);
		go.transform.SetParent(cvsBg,false);

		BattleGridProxy gp = go.GetComponent<BattleGridProxy>();
		gp.imgColor.transform.SetParent(cvsColor,false);
		gp.goFace.transform.SetParent(cvsFace,false);
		gp.maskSelectColor.SetParent(cvsSelectColor,false);
		gp.transShadow.SetParent(cvsShadow,false);
		gp.transOutLine.SetParent(cvsOutline,false);
		//init
		gp.InitPos(x,y);
		//save
		arrGrid[x][y] = gp;
	}


	void OnEnterGrid(object[] objs)
	{
		// objs holds the entered cell's x and y.
		int curX = (int)objs[0];
		int curY = (int)objs[1];

		if(!press)
			return;

		// For a cell in the same row or column as the head, each cell from the head toward it is
		// tried in turn; e.g. head (2,3) and entry (5,3) try (3,3), (4,3), (5,3). The last
		// accepted one becomes the new head.
		Face face = GetFace(curX,curY,lastPos.x,lastPos.y);

		int tryX = -1;
		int tryY = -1;

		switch(face)
		{
			// Diagonal entries try only the entered cell itself, where CheckGrid's adjacency
			// fallback may still attach it.
			case Face.None :
				//打印下警告
				if(curX == lastPos.x && curY == lastPos.y)
				{
					curErrorTipTime = 0;//显示下错误提示
					Debug.Log("none the same pos:" + curX+"/" + curY+"/" +lastPos.x+"/" + lastPos.y);
				}
				else if(CheckGrid(curX,curY))
				{
					tryX = curX;
					tryY = curY;
				}


			break;

			case Face.Right :

				int right = curX - lastPos.x;
				for(int i = 0; i < right; i++)
				{
					int tempX = lastPos.x + 1 + i;
					int tempY = curY;
					if(CheckGrid(tempX,tempY))
					{
						tryX = tempX;
						tryY = tempY;
					}
				}

			break;

			case Face.Left :

				int left = lastPos.x - curX;

				for(int i = 0; i < left; i++)
				{
					int tempX = lastPos.x - 1 - i;
					int tempY = curY;
					if(CheckGrid(tempX,tempY))
					{
						tryX = tempX;
						tryY = tempY;
					}
				}



			break;

			case Face.Up :

				int up = curY - lastPos.y;


				for(int i = 0; i < up; i++)
				{
					int tempX = curX;
					int tempY = lastPos.y + 1 + i;
					if(CheckGrid(tempX,tempY))
					{
						tryX = tempX;
						tryY = tempY;
					}
				}


			break;

			case Face.Down :

				int down = lastPos.y - curY;


				for(int i = 0; i< down; i++)
				{
					int tempX = curX;
					int tempY = lastPos.y - 1 - i;
					if(CheckGrid(tempX,tempY))
					{
						tryX = tempX;
						tryY = tempY;
					}
				}

			break;

		}

		if(tryX!=-1 && tryY!=-1)
		{
			lastPos.SetData(tryX,tryY);
		}
		return;

	}

	/// <summary>
	/// Returns true when the cell was added to the current line or the line was cut back to it, and
	/// false on any rejected move.
	/// </summary>
	bool CheckGrid(int x, int y)
	{
		if(!press)
			return false;

		BattleGridProxy targetGrid = arrGrid[x][y];

		List<BattleGridProxy> curLinelist = dicLine[curlineKey];
		int curLineNum = curLinelist.Count;

		BattleGridProxy firstGrid =curLinelist[0];

		//进入的格子在线段上
		if(targetGrid.inLine)
		{

			//一定有多节
			if(curLinelist.Count >= 2 && targetGrid.LineKey.Equals(firstGrid.LineKey) && targetGrid != curLinelist[curLineNum-1])
			{
				// A line already at its number length was a completed link, so the link is undone
				// before trimming.
				if(firstGrid.num == curLineNum)
				{
					if(curLinelist[0].complete)//这其实分为在前一后一两种情况
						Send.SendMsg(SendType.CancelLink);

					for( int k=0; k<curLinelist.Count;k++)
					{
						curLinelist[k].ClearBgImage(true);
					}
				}

				//击回操作
				for(int i = curLineNum - 1; i > 0; i--)
				{
					if(targetGrid == curLinelist[i])
						break;

					RemoveLine(curlineKey,curLinelist[i]);
					if(i-1 >=0)
					{
						curLinelist[i-1].SetFace(Face.None,true);
						
					}

					SetNumPos(i,targetGrid);
				}

				// A trim can leave only one numbered cell in the line, so the key may be renamed
				// to that cell's key.
				curlineKey =  AdjustKey(curlineKey);
				return true;
			}


			string targetKey = targetGrid.LineKey;


			// Joining: the entered cell lies in another line of the same color whose start has the
			// same number.
			if(targetGrid.colorIndex == curColorIndex && !targetKey.Equals(firstGrid.LineKey))
			{
				//穿梭操作
				List<BattleGridProxy> targetLineList = dicLine[targetKey];
				BattleGridProxy targetFirst = targetLineList[0];

				if(targetFirst.num == firstGrid.num)
				{
					// The joined line must end exactly at the number; e.g. number 6 with lines of
					// 4 and 2 cells.
					if(targetLineList.Count + curLinelist.Count == firstGrid.num)
					{
						if(GetFaceGrid(targetLineList[targetLineList.Count - 1],curLinelist[curLinelist.Count-1]) != Face.None
							&& targetGrid == targetLineList[targetLineList.Count-1])
						{

					
							BattleGridProxy lastNum = curLinelist[curLinelist.Count-1];
					
							Face face = GetFaceGrid(targetGrid,lastNum);
							lastNum.SetFace(face,true);

							// Reverses the other line so its tail, the entered cell, comes first
							// and is appended next to the current head, keeping faces pointing
							// forward.
							BackFace(targetLineList);

							for(int i=0; i<targetLineList.Count;i++)
							{
								AddLine(curlineKey,targetLineList[i]);
							}
						
							dicLine[targetKey].Clear();

							LinkSuccess(curLinelist);	
							return true;
						}
						else
						{
							curErrorTipTime = 0;
							Debug.Log("face is none");
						}
					}
					else
					{		
						curErrorTipTime = 0;
					}
				}

			}


			return false;

		}
		else
		{
			//检测数字是否为有效数据
			 
			if(targetGrid.num != 0)
			{
				//不在线段上的数字格子
				//不同色
				if(targetGrid.num != firstGrid.num || targetGrid.colorIndex != firstGrid.colorIndex)
				{
					curErrorTipTime = 0;
					return false;

				}

				//长度不对
				if(curLineNum + 1 != targetGrid.num)
				{
					curErrorTipTime = 0;
					return false;
				}

			}
	
			BattleGridProxy lastGrid =curLinelist[curLineNum-1];

			Face face = GetFaceGrid(targetGrid,lastGrid);

			if(face == Face.None)
			{
				//补充下回击操作
				if(firstGrid == arrGrid[lastPos.x][lastPos.y])
				{
						for(int i=0;i<curLinelist.Count;i++)
					{
						Face f = GetFaceGrid(targetGrid,curLinelist[i]);
						if(f != Face.None)
						{
							//超出的打掉
							for(int j = curLineNum - 1; j > 0; j--)
							{
								if(curLinelist[i] == curLinelist[j])
									break;

								RemoveLine(curlineKey,curLinelist[j]);
								if(j-1 >=0)
								{
									curLinelist[j-1].SetFace(Face.None,true);
									
								}

								SetNumPos(j,curLinelist[i]);
							}

							curlineKey = AdjustKey(curlineKey);

							curLinelist[i].SetFace(f,true);
							AddLine(curlineKey,targetGrid);	
							targetGrid.SetColor(curColorIndex,colorList[curColorIndex]);

							curLineNum = curLinelist.Count;

							if(targetGrid.num == curLineNum && targetGrid.colorIndex == firstGrid.colorIndex)
							{
								LinkSuccess(curLinelist);
							}
							else
							{
								SetNumPos(curLineNum,targetGrid);
							}

							return true;
						}

					}
				}

					Debug.Log(string.Format("not face:{0},{1},{2},{3}",targetGrid.x,targetGrid.y,lastGrid.x,lastGrid.y));
				return false;
			}


			// A line already holding its number of cells cannot grow further.
			if(curLineNum >= firstGrid.num)
			{
				//数字已满，错误提示
				curErrorTipTime = 0;
				return false;
			}

		
			//开始执行操作放进线中
		
			lastGrid.SetFace(face, true);
			AddLine(curlineKey,targetGrid);
			targetGrid.SetColor(curColorIndex,colorList[curColorIndex]);
			curLineNum ++;
			if(targetGrid.num == curLineNum && targetGrid.colorIndex == firstGrid.colorIndex)
			{
				LinkSuccess(curLinelist);	
			}
			else
			{
				SetNumPos(curLineNum,targetGrid);
			}

			return true;

		}

	}

	/// <summary>
	/// Marks all cells as linked, asks BattleMgr to open the pair by both endpoint coordinates, and
	/// ends the drag so further entered cells are ignored.
	/// </summary>
	void LinkSuccess(List<BattleGridProxy> curLinelist)
	{
		txtNum.gameObject.SetActive(false);
		for(int k=0; k<curLinelist.Count;k++)
		{
			curLinelist[k].ShowBgImage(true);
		}
		Singleton<ToolMgr>.Instance.PlayRandomLinkSuccess();

		Singleton<BattleMgr>.Instance.TryOpen(curLinelist[0].x,curLinelist[0].y,curLinelist[curLinelist.Count-1].x,curLinelist[curLinelist.Count-1].y);
		CheckEnd();
		ReleaseHandle();
	}

	void SetNumPos(int lineNum,BattleGridProxy grid)
	{
		// Hidden while the line is only its start cell.
		txtNum.gameObject.SetActive(lineNum != 1);

		curTxtTime = 0;
		// The slide restarts from the previous target to 15 units above the cell, scaled by the
		// cell's x scale.
		lastTxtPos = targetTxtPos;
		targetTxtPos = grid.transform.localPosition + new Vector3(0,15,0) * grid.transform.localScale.x;
		cvsNum.transform.localPosition = lastTxtPos;
		txtNum.text = lineNum.ToString();
	}

	void OnOpenGird(object[] objs)
	{
	    // objs[0] carries both endpoint coordinates of the opened pair.
	    var key = (UnknowKey)objs[0];
        if (key == null)
        {
            Debug.LogError("null");
            return;
        }

        arrGrid[key.x1][key.y1].ShowNum();
        arrGrid[key.x2][key.y2].ShowNum();

	}

	void OnClickGrid(object[] objs)
	{
		int x = (int)objs[0];
		int y = (int)objs[1];

		// A cell without a line key only moves lastPos and starts no drag.
		string curKey = arrGrid[x][y].LineKey;

		if(curKey != "")//有线
		{
			if(dicLine.ContainsKey(curKey))//还存在线段的情况
			{
				if(dicLine[curKey].Count == 0)
				{
					AddLine(curKey,arrGrid[x][y]);				
				}
				else if(dicLine[curKey].Count == 1)//可以换线
				{
					// A line of one cell is dropped and restarted from the clicked cell under the
					// key that cell holds afterward.
					RemoveLine(curKey,dicLine[curKey][0]);
					curKey = arrGrid[x][y].LineKey;
					AddLine(curKey,arrGrid[x][y]);
				}
				else if(arrGrid[x][y] == dicLine[curKey][0] && dicLine[curKey][dicLine[curKey].Count - 1].num > 1)
				{
					// Clicking the start of a multi-cell line reverses it so the clicked end
					// becomes the head and drawing continues from there.
					BackFace(dicLine[curKey]);
				}
			}
			else
			{
				dicLine.Add(curKey,new List<BattleGridProxy>());
				AddLine(curKey,arrGrid[x][y]);		
			}
			press = true;
			curColorIndex = arrGrid[x][y].colorIndex;
			curlineKey = curKey;

			Singleton<ToolMgr>.Instance.PlayRandomDraw();
			//显示线段数并位移到该位置
			SetNumPos(dicLine[curlineKey].Count,arrGrid[x][y]);
			// The repeated call sets lastTxtPos to the new target too, so the counter jumps to the
			// clicked cell instead of sliding.
			SetNumPos(dicLine[curlineKey].Count,arrGrid[x][y]);

		
		}

		lastPos.SetData(x,y);


	}

	/// <summary>
	/// Example: A(Right) B(Right) C(None) gives B Left, C Left, A None, then reverses to C, B, A,
	/// so each face again points to the next cell.
	/// </summary>
	void BackFace(List<BattleGridProxy> list)
	{


		List<Face> faces = new List<Face>();
		for(int i =0; i<list.Count;i++)
		{
			faces.Add(list[i].face);
		}

		for(int i=0; i < faces.Count -1; i++)
		{
			//手动反向
			Face backFace = GetBackFace(faces[i]);
			list[i+1].SetFace(backFace,false);
		}
		list[0].SetFace(Face.None,false);
		list.Reverse();

	}

	void AddLine(string key, BattleGridProxy grid)
	{
		// inLine and LineKey are kept in step with dicLine membership, and RemoveLine undoes both.
		grid.inLine = true;
		if(!dicLine.ContainsKey(key))
		{
			dicLine.Add(key,new List<BattleGridProxy>());				
		}
		dicLine[key].Add(grid);
		grid.LineKey = key;
	}

	void RemoveLine(string key, BattleGridProxy grid)
	{
		grid.inLine = false;
		dicLine[key].Remove(grid);
		grid.LineKey = "";
	}

	//伪调整key，可能还会回击
	//伪核心：放在回击函数和穿梭函数
	string AdjustKey(string key)
	{
		List<BattleGridProxy> list = dicLine[key];
		List<BattleGridProxy> tempList = new List<BattleGridProxy>();

		for(int i=0; i<list.Count; i++)
		{
			if(list[i].num >1)
			{
				tempList.Add(list[i]);
			}
		}

		if(tempList.Count != 1)
		{
            
			return key;
		}

		string newKey = tempList[0].NumLineKey;
		if(!newKey.Equals(key))
		{
			//处理一下dic
			dicLine.Remove(key);
			for(int i=0; i<list.Count;i++)
			{
				list[i].LineKey = newKey;
			}
			dicLine[newKey] = list;

			return newKey;
		}

		return key;

	}


	/// <summary>
	/// Direction from lastGrid to grid for 4-neighbors only; e.g. lastGrid (2,3) and grid (3,3)
	/// give Right, and anything else gives None.
	/// </summary>
	Face GetFaceGrid(BattleGridProxy grid,BattleGridProxy lastGrid)
	{
		if(grid.x - 1 == lastGrid.x && grid.y == lastGrid.y)
		{
			return Face.Right;
		}
		if(grid.x + 1 == lastGrid.x && grid.y == lastGrid.y)
		{
			return Face.Left;
		}

		if(grid.y - 1 == lastGrid.y && grid.x == lastGrid.x)
		{
			return Face.Up;
		}

		if(grid.y + 1 == lastGrid.y && grid.x == lastGrid.x)
		{
			return Face.Down;
		}
			
		return Face.None;

	}

	/// <summary>
	/// Direction from (x2,y2) to (x1,y1) along a row or column at any distance; None for the same
	/// cell or a diagonal.
	/// </summary>
	Face GetFace(int x1,int y1,int x2,int y2)
	{

		if(x1 > x2 && y1 == y2)
			return Face.Right;
		if(x1 < x2  && y1 == y2)
			return Face.Left;
		if(y1 > y2 && x1 == x2)
			return Face.Up;
		if(y1 < y2 && x1 == x2)
			return Face.Down;


		return Face.None;
	}

	Face GetBackFace(Face face)
	{
		switch(face)
		{
		
			case Face.None:
				return Face.None;
			case Face.Left:
				return Face.Right;
			case Face.Right:
				return Face.Left;
			case Face.Up:
				return Face.Down;
			case Face.Down:
				return Face.Up;
			default:
				return Face.None;
		}
	}

	void CheckEnd()
	{
		for(int i=0; i<curSizeX;i++)
		{
			for(int j=0; j<curSizeY;j++)
			{
				// Cells numbered 1 are skipped; the first numbered cell without an active select
				// mask stops the check.
				if(arrGrid[i][j].num > 1 && !arrGrid[i][j].maskSelectColor.gameObject.activeSelf)
					return;

			}
		}
		Send.SendMsg(SendType.PuzzleSuccess);
	}

	public void ShowResult(float per)
	{
		for(int i=0; i<curSizeX;i++)
		{
			for(int j=0; j<curSizeY;j++)
			{
				arrGrid[i][j].ShowResult(per);
			}
		}
	}

	public void ShowAllAlphaOne()
	{
		for(int i=0; i<curSizeX;i++)
		{
			for(int j=0; j<curSizeY;j++)
			{
				arrGrid[i][j].SetAlpha(1);
			}
		}
	}

	public void ShowSpecialAlpha(int colorIndex, int num)
	{
		for(int i=0; i<curSizeX;i++)
		{
			for(int j=0; j<curSizeY;j++)
			{
				// Dims every cell, then restores full alpha for cells matching both color and
				// number, along with every cell of their lines.
				arrGrid[i][j].SetAlpha(0.7f);
			}
		}


		for(int i=0; i<curSizeX;i++)
		{
			for(int j=0; j<curSizeY;j++)
			{
				if(colorIndex == arrGrid[i][j].colorIndex && num == arrGrid[i][j].num)
				{
					arrGrid[i][j].SetAlpha(1);
					string curKey = arrGrid[i][j].LineKey;
					if(dicLine.ContainsKey(curKey))
					{
						for(int k = 0; k<dicLine[curKey].Count;k++)
						{
							dicLine[curKey][k].SetAlpha(1);
						}
					}

				}
			}
		}
	}

    public bool DrawCorrect()
    {
        for (int i = 0; i < curLevel.DrawList.Count; i++)
        {
            IntXYZ data = curLevel.DrawList[i];
            // Each DrawList entry's z is the color index the cell must hold; the first mismatch is
            // logged and fails the check.
            if (arrGrid[data.x][data.y].colorIndex != data.z)
            {
                Debug.Log("draw error:"+data.x+"/"+data.y+"/"+data.z);
                return false;
            }
        }

        return true;
    }

	public float GetNamePosY()
	{
		// Halfway between the board's top edge and 540; e.g. canvas 950 gives
		// (540-475)/2+475=507.5.
		return ((540 - curCvsSize/2)/2 + curCvsSize/2);
	}

	public float GetBestTimePosY()
	{
		// A quarter of the way up from the board's top edge; canvas 950 gives 491.25.
		return ((540 - curCvsSize/2)/4 + curCvsSize/2);
	}

	public float GetTipPosY()
	{

		// Mirror of GetNamePosY below the board; canvas 950 gives -507.5.
		return -((540 - curCvsSize/2)/2 + curCvsSize/2);
	}

}

/// <summary>
/// Holds the drag head's cell coordinates, which SetData overwrites and flags as set.
/// </summary>
public class LastPos
{
	public int x;
	public int y;
	public bool hasInit;

	public LastPos()
	{
		
		hasInit = false;
	}
	public void SetData(int _x,int _y)
	{
		this.x = _x;
		this.y = _y;
		hasInit = true;


	}

}
