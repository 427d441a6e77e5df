/*
 * Drives one cell of the drawing grid. SetData assigns x and y and clears the cell. SetSize scales
 * and places both the cell and its separate color image on the canvas. SetColor and SetNum update
 * the fill and an optional number label. Pointer enter and press forward the cell's coordinates
 * through Send.SendMsg as EnterGrid and ClickGrid messages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

/// <summary>
/// 单个网格点
/// </summary>
public class GridProxy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler {
	[HideInInspector]
	public Image imgColor;
	Text txtNum;
	Outline outLineTxtNum;
	Button btnClick;
	[HideInInspector]
	public int x;
	[HideInInspector]
	public int y;
	[HideInInspector]
	public int colorIndex;
	[HideInInspector]
	public bool hasSearch;
	[HideInInspector]
	public int num;

	Image imgBgDown;
	Image imgBgLeft;
	Image imgBg;
	float DefaultSize = 64;

	void Awake () {
		imgColor = Util.GetChildControl<Image> (gameObject, "color");
		txtNum = Util.GetChildControl<Text> (gameObject, "color/txtNum");
		txtNum.gameObject.SetActive (false);
		outLineTxtNum = txtNum.GetComponent<Outline> ();
		imgBg = Util.GetChildControl<Image> (gameObject, "imgBg");
		imgBgDown = Util.GetChildControl<Image> (gameObject, "imgBg/imgBgDown");
		imgBgLeft = Util.GetChildControl<Image> (gameObject, "imgBg/imgBgLeft");
	}

	/// <summary>
	/// Scale is relative to a 64-unit cell, and positions are cell centres measured from the canvas
	/// centre. For example, size 32 on a canvas 320 wide with x 0 gives 0 + 16 - 160 = -144.
	/// </summary>
	public void SetSize(float _size, Vector2 _cvsSize) {
		float scale = _size / DefaultSize;
        
		transform.localScale = new Vector3 (scale, scale, scale);
		imgColor.transform.localScale = new Vector3 (scale, scale, scale);

		var pos = new Vector3 ((x * _size + _size / 2f) - _cvsSize.x / 2f, (y * _size + _size / 2f) - _cvsSize.y / 2f, 0);
        
		transform.localPosition = pos;
		imgColor.transform.localPosition = pos;

        
		Show (true);

		// Left and bottom border images show only on the first column and the first row.
		imgBgLeft.gameObject.SetActive (x == 0);
		imgBgDown.gameObject.SetActive (y == 0);
	}

	public void Show(bool show) {
		gameObject.SetActive (show);
		imgColor.gameObject.SetActive (show);
	}

	public void SetData(int _x, int _y) {
		x = _x;
		y = _y;
		// The object name becomes the coordinates, e.g. 3_5.
		name = x + "_" + y;

		ClearData ();

		string _bg = (x + y) % 2 == 0 ? "gridBgThree" : "gridBgThree";
		UITool.SetSprite (imgBg, "UI", _bg, false);
	}

	public void OnPointerEnter(PointerEventData eventData) {
        Send.SendMsg (SendType.EnterGrid, new object[]{
			x,
			y
        });
    }

	public void OnPointerDown (PointerEventData eventData) {
		Send.SendMsg (SendType.ClickGrid, new object[]{
			x,
			y
		});
    }

	public void OnPointerExit(PointerEventData eventData) {
	}

	public void SetColor(int _colorIndex, IntXYZ color) {
		colorIndex = _colorIndex;
		// Index -1 marks an empty cell shown as transparent white, so color is not read; ClearData
		// passes null here.
		if (_colorIndex == -1) {
			imgColor.color = new Color(1,1,1,0);
		} else {
			imgColor.color = ToolMgr.GetColor(color);
		}
	}
	
	public void ClearData() {
		SetColor(-1, null);
		hasSearch = false;
		SetNum (0);
	}

	/// <summary>
	/// A number above zero shows the label, with text colour from ToolMgr based on the current fill
	/// and an outline matching the fill; zero or less hides it. Set the colour first, since the
	/// current fill is read here.
	/// </summary>
	public void SetNum(int _num) {
		num = _num;
		txtNum.gameObject.SetActive (_num > 0);
		Util.SetText (txtNum, num);
		if (_num > 0) {
			txtNum.color = Singleton<ToolMgr>.Instance.GetNumColor (imgColor.color);
			Util.SetRGB (outLineTxtNum, imgColor.color);
		}
	}

}
