/*
 * Runs a pixel-grid level editor: a fixed 25 × 25 pool of GridProxy cells, of which only the first
 * curSizeX × curSizeY are shown, stores a palette index into colorList per cell, with -1 meaning
 * empty. Grid messages for clicks and pointer entry, toolbar buttons and keyboard shortcuts drive
 * the current EditorState tool, and each edit sets needDraw so Update rebuilds the preview texture
 * once per frame. Saving runs CoSave as a coroutine that splits same-colored regions into random
 * paths and records both ends of each in puzzleList; SaveFile then writes a tab-separated record
 * and a PNG. Loading either parses such a record or turns an image into a drawing by grouping near
 * colors into the palette. The saving flag blocks clicks, resizing and clearing until the
 * coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrawWindow : BaseWindowWrapper<DrawWindow>
{
    /// <summary>
    /// Upper bound for columns: CreatGrid, the preview texture and arrayColor are all sized to MaxX
    /// × MaxY once, and resizing only shows or hides cells of that fixed pool.
    /// </summary>
    private const int MaxX = 25;

    private const int MaxY = 25;

    /// <summary>
    /// Lower bound for columns; the sliders map their 0–1 value as 5 + value * 20 and back as (size
    /// - 5) / 20, which spans exactly MinX..MaxX only while these stay 5 and 25.
    /// </summary>
    private const int MinX = 5;

    private const int MinY = 5;

    /// <summary>
    /// Cap on the drawing area's longer side; SetSize shrinks cells below DefaultGridSize once the
    /// longer side times 64 would exceed it.
    /// </summary>
    private const float MaxCvsSize = 950f;

    private const float DefaultGridSize = 64f; //基础格子大小

    /// <summary>
    /// File name from the file dialog, kept for saves and loads alike; OnCreat proposes it again
    /// while it is set, and SaveFile empties it after writing.
    /// </summary>
    private string saveName = string.Empty;

    /// <summary>
    /// Cell pool indexed [x][y], always MaxX by MaxY; only cells with x &lt; curSizeX and y &lt;
    /// curSizeY count as the drawing.
    /// </summary>
    private GridProxy[][] arrGrid;

    private RectTransform rectBg;

    private RectTransform cvsGrid;

    private GameObject prefabGrid;

    /// <summary>
    /// Set by OnClickGrid and cleared in Update on left mouse release; OnEnterGrid acts only while
    /// it is set, which turns a press-and-drag into repeated use of the tool.
    /// </summary>
    private bool press = false;

    private Button btnCreat;

    /// <summary>
    /// 当前选中颜色index
    /// </summary>
    private int colorIndex = 0;

    /// <summary>
    /// 所有颜色列表
    /// </summary>
    [HideInInspector] public List<IntXYZ> colorList = new List<IntXYZ>();

    /// <summary>
    /// 临时传递搜索格子
    /// </summary>
    private GridProxy searchGrid;

    private ColorSelectProxy colorSelectProxy;

    private Image imgSelectColor;

    private Button btnBack;

    private Button btnSelectColor;

    /// <summary>
    /// X方向格子数
    /// </summary>
    private int curSizeX;

    /// <summary>
    /// Y方向格子数
    /// </summary>
    private int curSizeY;

    /// <summary>
    ///  当前格子大小
    /// </summary>
    private float curGridSize;

    /// <summary>
    /// 编辑器当前操作方式
    /// </summary>
    [HideInInspector] public EditorState editorState = EditorState.Draw;

    private Button btnDraw;

    private Button btnBrush;

    private Button btnClear;

    private Button btnMove;

    private Button btnBucket;

    private Button btnPicker;

    private Image imgSelectTool;

    private InputField iptName;

    private InputField iptAuthor;

    private Text txtX;

    private Text txtY;

    private Slider sldX;

    private Slider sldY;

    private Image imgBg;

    private Image imgBgColor;

    private Button btnBgColor;

    /// <summary>
    /// Cell last under the pointer in Move mode: OnClickGrid sets it, and each EnterGrid shifts the
    /// drawing by the step from it and then advances it.
    /// </summary>
    private IntXY clickPos;

    private Button btnLoad;

    private Button btnLoadPng;

    private Button btnOpenFolder;

    private Button btnClearAll;

    private ColorManager colorMgr;

    /// <summary>
    /// Passed to SelectColor as setPos in OnOpen; it stays false until the first SelectColor call,
    /// so the marker is left in place on the first open and snapped to swatch 0 on later ones.
    /// </summary>
    private bool needPos;

    private FileUIProxy fileUIProxy;

    /// <summary>
    /// 是否正在保存
    /// </summary>
    private bool saving = false;

    /// <summary>
    /// 是否已保存过
    /// </summary>
    private bool hasSave = false;

    /// <summary>
    /// Dirty flag for the preview: edits set it and Update consumes it, so any number of changes in
    /// one frame rebuild the texture once.
    /// </summary>
    private bool needDraw = true;

    /// <summary>
    /// 搜索
    /// </summary>
    private List<GridProxy> searchList = new List<GridProxy>();

    /// <summary>
    /// Color distance threshold used by IsNear when a PNG is turned into a palette; larger values
    /// merge more shades into one entry.
    /// </summary>
    private int m_cvParam = 50;

    /// <summary>
    /// Path长度
    /// </summary>
    private int endNum = 12;

    /// <summary>
    /// Bounds for endNum, recomputed by CoSave from the current size before any path is built.
    /// </summary>
    private int minEndNum;

    private int maxEndNum;

    /// <summary>
    /// Appended to the chosen name by LoadPng; the text loader uses the name as given.
    /// </summary>
    private string m_fileExtension = string.Empty;

    public int CvParam
    {
        get
        {
            return m_cvParam;
        }
        set
        {
            m_cvParam = value;
        }
    }

    public string FileExtension
    {
        get
        {
            return m_fileExtension;
        }
        set
        {
            m_fileExtension = value;
        }
    }

    /// <summary>
    /// 存档关卡列表（x,y,路径长度,颜色index）
    /// </summary>
    private List<IntXYZ> puzzleList = new List<IntXYZ>();

    /// <summary>
    /// CreatGrid parents every cell under cvsBg but moves each cell's imgColor under cvsColor, so
    /// cell backgrounds and color images sit in two separate layers.
    /// </summary>
    private Transform cvsBg;

    private Transform cvsColor;

    private RawImage riPreview;

    /// <summary>
    /// Overwritten in InitCtrl with the preview's position from the scene; RefreshPreview offsets
    /// from these to center non-square drawings.
    /// </summary>
    private float defaultPreviewPosX = -115f;

    private float defaultPreviewPosY = -160f;

    private Texture2D texture;

    private const float PreviewSize = 230f;

    /// <summary>
    /// Staging buffer indexed [x, y] for RefreshPreview, sized to the full texture.
    /// </summary>
    private Color[,] arrayColor;

    /// <summary>
    /// Replaced in InitCtrl by the component found on imgBg; the keyboard shortcuts call
    /// TrySetCursor on it after switching tools.
    /// </summary>
    private DrawGridProxy drawGridProxy = new DrawGridProxy();

    protected override void InitCtrl()
    {
        this.rectBg = Util.GetChildControl<RectTransform>(this.gameObject, "imgBg");
        this.cvsGrid = Util.GetChildControl<RectTransform>(this.gameObject, "imgBg/cvsgrid");
        this.cvsBg = Util.GetChildControl<Transform>(this.gameObject, "imgBg/cvsgrid/cvsbg");
        this.cvsColor = Util.GetChildControl<Transform>(this.gameObject, "imgBg/cvsgrid/cvscolor");
        this.prefabGrid = Singleton<LocalAssetMgr>.Instance.Load_Prefab("grid");
        this.btnCreat = Util.GetChildControl<Button>(this.gameObject, "btncreat");
        this.btnLoad = Util.GetChildControl<Button>(this.gameObject, "btnLoad");
        this.btnLoadPng = Util.GetChildControl<Button>(this.gameObject, "btnLoadPng");
        this.btnOpenFolder = Util.GetChildControl<Button>(this.gameObject, "btnOpenFolder");
        this.btnBack = Util.GetChildControl<Button>(this.gameObject, "btnback");
        this.btnClearAll = Util.GetChildControl<Button>(this.gameObject, "btnClearAll");
        this.colorSelectProxy = new ColorSelectProxy(Util.GetChildControl<Transform>(this.gameObject, "cvsLeft/cvscolor"));
        this.imgSelectColor = Util.GetChildControl<Image>(this.gameObject, "cvsLeft/imgSelectColor");
        this.btnSelectColor = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/imgSelectColor");
        this.btnDraw = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/cvstool/btnPaint");
        this.btnBrush = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/cvstool/btnBigPaint");
        this.btnMove = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/cvstool/btnMove");
        this.btnClear = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/cvstool/btnClear");
        this.btnBucket = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/cvstool/btnBucket");
        this.btnPicker = Util.GetChildControl<Button>(this.gameObject, "cvsLeft/cvstool/btnPicker");
        this.imgSelectTool = Util.GetChildControl<Image>(this.gameObject, "cvsLeft/cvstool/imgSelectTool");
        this.iptName = Util.GetChildControl<InputField>(this.gameObject, "cvsright/iptName");
        this.iptAuthor = Util.GetChildControl<InputField>(this.gameObject, "cvsright/iptAuthor");
        this.txtX = Util.GetChildControl<Text>(this.gameObject, "cvsright/txtX");
        this.txtY = Util.GetChildControl<Text>(this.gameObject, "cvsright/txtY");
        this.sldX = Util.GetChildControl<Slider>(this.gameObject, "cvsright/sldX");
        this.sldY = Util.GetChildControl<Slider>(this.gameObject, "cvsright/sldY");
        this.imgBg = Util.GetChildControl<Image>(this.gameObject, "bg");
        this.imgBgColor = Util.GetChildControl<Image>(this.gameObject, "cvsright/imgBgColor");
        this.btnBgColor = Util.GetChildControl<Button>(this.gameObject, "cvsright/imgBgColor");
        this.colorMgr = Util.GetChildControl<ColorManager>(this.gameObject, "colorpanel");
        this.fileUIProxy = Util.GetChildControl<FileUIProxy>(this.gameObject, "fileui");
        this.riPreview = Util.GetChildControl<RawImage>(this.gameObject, "cvsright/riPreview");
        this.drawGridProxy = Util.GetChildControl<DrawGridProxy>(this.gameObject, "imgBg");

        this.InitColor();
        this.CreatGrid();

        // One texture pixel per cell at the maximum size; point filtering and clamp wrapping keep
        // each cell a hard-edged square when the RawImage is scaled.
        this.texture = new Texture2D(MaxX, MaxY);
        this.texture.wrapMode = TextureWrapMode.Clamp;
        this.texture.filterMode = FilterMode.Point;
        this.riPreview.texture = this.texture;

        this.arrayColor = new Color[MaxX, MaxY];

        this.defaultPreviewPosX = this.riPreview.rectTransform.localPosition.x;
        this.defaultPreviewPosY = this.riPreview.rectTransform.localPosition.y;
    }

    /// <summary>
    /// Runs on every open: back to the draw tool, every cell cleared with the default palette
    /// restored, grey background, and the color panel and file dialog closed.
    /// </summary>
    protected override void OnPreOpen()
    {
        this.SetState(EditorState.Draw);
        this.OnClearAll();
        this.InitDefaultBg();
        this.colorMgr.Show(false);
        this.fileUIProxy.Close();
    }

    protected override void OnOpen()
    {
        this.SelectColor(0, this.needPos, true);
        this.SetState(EditorState.Draw);
    }

    private void InitDefaultBg()
    {
        Color color = ToolMgr.GetColor(215, 215, 215);
        this.SetBgColor(color);
    }

    /// <summary>
    /// Keeps the canvas background and the right-hand swatch in step; SaveFile reads the background
    /// color back from the swatch.
    /// </summary>
    private void SetBgColor(Color color)
    {
        this.imgBg.color = color;
        this.imgBgColor.color = color;
    }

    /// <summary>
    /// Releasing the left button anywhere ends a drag; the preview rebuild happens here, at most
    /// once per frame, rather than inside each handler.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            this.press = false;
        }

        if (this.needDraw)
        {
            this.RefreshPreview();
            this.needDraw = false;
        }

        this.InputListener();
    }

    private void InputListener()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            this.OnDrawClick();
            this.drawGridProxy.TrySetCursor();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            this.OnBrushClick();
            this.drawGridProxy.TrySetCursor();
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            this.OnBucketClick();
            this.drawGridProxy.TrySetCursor();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            this.OnClearClick();
            this.drawGridProxy.TrySetCursor();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            this.OnMoveClick();
            this.drawGridProxy.TrySetCursor();
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            this.OnPickerClick();
            this.drawGridProxy.TrySetCursor();
        }
    }

    /// <summary>
    /// Every message and listener added here is removed by ClearMsg with the same delegate, so a
    /// new handler needs a matching line in both methods.
    /// </summary>
    protected override void InitMsg()
    {
        Send.RegisterMsg(SendType.EnterGrid, this.OnEnterGrid);
        Send.RegisterMsg(SendType.ClickGrid, this.OnClickGrid);
        Send.RegisterMsg(SendType.ColorSelect, this.OnColorSelect);
        Send.RegisterMsg(SendType.ColorPanelSelect, this.OnColorPanelSelect);
        Send.RegisterMsg(SendType.FileSure, this.OnFileSure);

        this.btnCreat.onClick.AddListener(this.OnCreat);
        this.btnBack.onClick.AddListener(this.OnBack);
        this.colorSelectProxy.InitMsg();
        this.sldX.onValueChanged.AddListener(this.OnSldXChange);
        this.sldY.onValueChanged.AddListener(this.OnSldYChange);
        this.btnDraw.onClick.AddListener(this.OnDrawClick);
        this.btnBrush.onClick.AddListener(this.OnBrushClick);
        this.btnMove.onClick.AddListener(this.OnMoveClick);
        this.btnClear.onClick.AddListener(this.OnClearClick);
        this.btnBucket.onClick.AddListener(this.OnBucketClick);
        this.btnPicker.onClick.AddListener(this.OnPickerClick);

        this.btnLoad.onClick.AddListener(this.OnLoadClick);
        this.btnLoadPng.onClick.AddListener(this.OnLoadPngClick);
        this.btnOpenFolder.onClick.AddListener(this.OnOpenFolder);
        this.btnClearAll.onClick.AddListener(this.OnClearAll);
        this.btnBgColor.onClick.AddListener(this.OnBgColorClick);
        this.btnSelectColor.onClick.AddListener(this.OnSelectColor);
    }

    protected override void ClearMsg()
    {
        Send.UnregisterMsg(SendType.EnterGrid, this.OnEnterGrid);
        Send.UnregisterMsg(SendType.ClickGrid, this.OnClickGrid);
        Send.UnregisterMsg(SendType.ColorSelect, this.OnColorSelect);
        Send.UnregisterMsg(SendType.ColorPanelSelect, this.OnColorPanelSelect);
        Send.UnregisterMsg(SendType.FileSure, this.OnFileSure);

        this.btnCreat.onClick.RemoveListener(this.OnCreat);
        this.btnBack.onClick.RemoveListener(this.OnBack);
        this.colorSelectProxy.ClearMsg();
        this.sldX.onValueChanged.RemoveListener(this.OnSldXChange);
        this.sldY.onValueChanged.RemoveListener(this.OnSldYChange);
        this.btnDraw.onClick.RemoveListener(this.OnDrawClick);
        this.btnBrush.onClick.RemoveListener(this.OnBrushClick);
        this.btnMove.onClick.RemoveListener(this.OnMoveClick);
        this.btnClear.onClick.RemoveListener(this.OnClearClick);
        this.btnBucket.onClick.RemoveListener(this.OnBucketClick);
        this.btnPicker.onClick.RemoveListener(this.OnPickerClick);

        this.btnLoad.onClick.RemoveListener(this.OnLoadClick);
        this.btnLoadPng.onClick.RemoveListener(this.OnLoadPngClick);
        this.btnOpenFolder.onClick.RemoveListener(this.OnOpenFolder);
        this.btnClearAll.onClick.RemoveListener(this.OnClearAll);
        this.btnBgColor.onClick.RemoveListener(this.OnBgColorClick);
        this.btnSelectColor.onClick.RemoveListener(this.OnSelectColor);
    }

    /// <summary>
    /// 初始化颜色信息
    /// </summary>
    private void InitColor()
    {
        this.colorList.Clear();
        this.colorList = Singleton<ToolMgr>.Instance.GetDefaultColorList();

        //默认从colorindex为0开始
        this.colorSelectProxy.SetData(this.colorList);
    }

    /// <summary>
    /// 创建最大格子
    /// </summary>
    private void CreatGrid()
    {
        this.arrGrid = new GridProxy[MaxX][];
        for (int x = 0; x < MaxX; x++)
        {
            this.arrGrid[x] = new GridProxy[MaxY];
            for (int y = 0; y < MaxY; y++)
            {
                GameObject go = GameObject.Instantiate(this.prefabGrid);
                go.SetActive(true);
                go.transform.SetParent(this.cvsBg, false);

                GridProxy grid = go.GetComponent<GridProxy>();
                // The color image leaves its cell and joins the shared cvsColor layer, while the
                // cell keeps its reference to it.
                grid.imgColor.transform.SetParent(this.cvsColor, false);
                // The cell stores its coordinates; GetCanMoveList and SaveFile read them back as x
                // and y.
                grid.SetData(x, y);

                this.arrGrid[x][y] = grid;
            }
        }

        // Starts at the minimum 5 × 5.
        this.SetSize(MinX, MinY);
    }

    /// <summary>
    /// 设置关卡大小
    /// </summary>
    /// <param name="_sizeX"></param>
    /// <param name="_sizeY"></param>
    private void SetSize(int _sizeX, int _sizeY)
    {
        this.curSizeX = Mathf.Clamp(_sizeX, MinX, MaxX);
        this.curSizeY = Mathf.Clamp(_sizeY, MinY, MaxY);

        int max = Mathf.Max(this.curSizeX, this.curSizeY);
        float size = DefaultGridSize * max;
        size = Mathf.Min(size, MaxCvsSize);
        this.curGridSize = Mathf.RoundToInt(size / max);

        this.rectBg.sizeDelta = new Vector2(this.curSizeX * this.curGridSize + 120, this.curSizeY * this.curGridSize + 120);
        this.cvsGrid.sizeDelta = new Vector2(this.curSizeX * this.curGridSize, this.curSizeY * this.curGridSize);

        // In visible columns, rows below curSizeY get the new cell size and canvas size and the
        // rest are hidden; this method never clears cell data.
        for (int x = 0; x < this.curSizeX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                if (y < this.curSizeY)
                {
                    this.arrGrid[x][y].SetSize(this.curGridSize, this.cvsGrid.sizeDelta);
                }
                else
                {
                    this.arrGrid[x][y].Show(false);
                }
            }
        }

        // Columns past curSizeX are hidden entirely.
        for (int x = this.curSizeX; x < MaxX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                this.arrGrid[x][y].Show(false);
            }
        }

        this.txtX.text = "X:" + this.curSizeX;
        this.txtY.text = "Y:" + this.curSizeY;
    }

    /// <summary>
    /// Grid message carrying a cell's x and y when the pointer enters it. It does nothing unless a
    /// press started on the grid, and then repeats the click action for the current tool, except
    /// that Move shifts the drawing instead of setting an anchor. Draw and Brush read
    /// colorList[colorIndex], so colorIndex must stay within the palette.
    /// </summary>
    private void OnEnterGrid(params object[] objs)
    {
        int x = (int)objs[0];
        int y = (int)objs[1];
        if (this.press == false)
        {
            return;
        }

        switch (this.editorState)
        {
            //画笔
            case EditorState.Draw:
                this.arrGrid[x][y].SetColor(this.colorIndex, this.colorList[this.colorIndex]);
                break;
            //大画笔
            case EditorState.Brush:
                // Nine cells centered on the pointer; those outside the visible size are skipped,
                // so in a corner only 4 get painted.
                List<IntXY> gridlist = new List<IntXY>();
                gridlist.Add(new IntXY(x - 1, y - 1));
                gridlist.Add(new IntXY(x - 1, y));
                gridlist.Add(new IntXY(x - 1, y + 1));

                gridlist.Add(new IntXY(x, y - 1));
                gridlist.Add(new IntXY(x, y));
                gridlist.Add(new IntXY(x, y + 1));

                gridlist.Add(new IntXY(x + 1, y - 1));
                gridlist.Add(new IntXY(x + 1, y));
                gridlist.Add(new IntXY(x + 1, y + 1));
                for (int i = 0; i < gridlist.Count; i++)
                {
                    IntXY a = gridlist[i];
                    if (a.x >= 0 && a.x < this.curSizeX &&
                        a.y >= 0 && a.y < this.curSizeY)
                    {
                        this.arrGrid[a.x][a.y].SetColor(this.colorIndex, this.colorList[this.colorIndex]);
                    }
                }
                break;
            //橡皮擦
            case EditorState.Clear:
                // Index -1 with no color is the empty cell that every other method tests for.
                this.arrGrid[x][y].SetColor(-1, null);
                break;
            //移动
            case EditorState.Move:
                // Example: anchor (3,4), pointer enters (5,4): TryMoveAll(2,0) runs and the anchor
                // becomes (5,4), so the next step is measured from there.
                this.TryMoveAll(x - clickPos.x, y - clickPos.y);
                clickPos = new IntXY(x, y);
                break;
            //填充
            case EditorState.Bucket:
                this.BucketHandle(this.colorIndex, x, y);
                break;
            //吸色
            case EditorState.Picker:
                // Picking from an empty cell does nothing; otherwise the index is broadcast with
                // false, so OnColorSelect selects it without changing the tool.
                if (arrGrid[x][y].colorIndex >= 0)
                {
                    SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
                    Send.SendMsg(SendType.ColorSelect, arrGrid[x][y].colorIndex, false);
                }
                break;
        }

        this.needDraw = true;
    }

    /// <summary>
    /// Fills, from (x, y), the region of cells sharing that cell's index. Returning when it already
    /// equals targetColor is required: SearchBucket relies on recolored cells no longer matching
    /// originColor, and without this it would recurse without end. On an empty cell originColor is
    /// -1, so the empty region gets filled.
    /// </summary>
    private void BucketHandle(int targetColor, int x, int y)
    {

        int originColor = this.arrGrid[x][y].colorIndex;
        if (originColor == targetColor)
        {
            return;
        }
        SearchBucket(originColor, targetColor, x, y);
    }

    /// <summary>
    /// 搜索需要变色的格子
    /// </summary>
    /// <param name="originColor"></param>
    /// <param name="targetColor"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    private void SearchBucket(int originColor, int targetColor, int x, int y)
    {
        if (x < 0 || x >= this.curSizeX)
        {
            return;
        }
        if (y < 0 || y >= this.curSizeY)
        {
            return;
        }
        int tempColor = this.arrGrid[x][y].colorIndex;
        if (tempColor != originColor)
        {
            return;
        }
        //上色
        this.arrGrid[x][y].SetColor(targetColor, this.colorList[targetColor]);

        List<IntXY> posList = new List<IntXY>();
        posList.Add(new IntXY(x - 1, y));
        posList.Add(new IntXY(x + 1, y));
        posList.Add(new IntXY(x, y - 1));
        posList.Add(new IntXY(x, y + 1));
        //继续搜索
        for (int i = 0; i < posList.Count; i++)
        {
            IntXY a = posList[i];
            this.SearchBucket(originColor, targetColor, a.x, a.y);
        }
    }

    /// <summary>
    /// 全局偏移
    /// </summary>
    /// <param name="moveX"></param>
    /// <param name="moveY"></param>
    private void TryMoveAll(int moveX, int moveY)
    {
        if (moveX == 0 && moveY == 0)
        {
            return;
        }

        int xMin = curSizeX;
        int xMax = -1;
        int yMin = curSizeY;
        int yMax = -1;

        for (int x = 0; x < curSizeX; x++)
        {
            for (int y = 0; y < curSizeY; y++)
            {
                if (this.arrGrid[x][y].colorIndex != -1)
                {
                    xMin = Mathf.Min(xMin, x);
                    xMax = Mathf.Max(xMax, x);
                    yMin = Mathf.Min(yMin, y);
                    yMax = Mathf.Max(yMax, y);
                }
            }
        }

        // Example: width 10, painted columns 2..6, moveX 5: the allowed range is -2..3, so the
        // shift becomes 3. With nothing painted the box stays inverted, the range is
        // -curSizeX..curSizeX, and the loops below find nothing to move.
        moveX = Mathf.Clamp(moveX, -xMin, curSizeX - xMax - 1);
        moveY = Mathf.Clamp(moveY, -yMin, curSizeY - yMax - 1);

        if (moveX == 0 && moveY == 0)
        {
            return;
        }

        // Two passes: all painted cells are read and cleared first, then painted at their targets,
        // so no cell is overwritten before its own color has been read.
        List<IntXYZ> list = new List<IntXYZ>();
        for (int x = 0; x < curSizeX; x++)
        {
            for (int y = 0; y < curSizeY; y++)
            {
                if (this.arrGrid[x][y].colorIndex != -1)
                {
                    list.Add(new IntXYZ(x + moveX, y + moveY, this.arrGrid[x][y].colorIndex));
                    this.arrGrid[x][y].ClearData();
                }
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            IntXYZ xyz = list[i];
            this.arrGrid[xyz.x][xyz.y].SetColor(xyz.z, this.colorList[xyz.z]);
        }

        this.needDraw = true;
    }

    /// <summary>
    /// Grid message carrying a cell's x and y when it is clicked. Clicks are ignored while CoSave
    /// runs, since it walks the cells across frames. Otherwise the current tool acts once and press
    /// is set so OnEnterGrid continues the stroke.
    /// </summary>
    private void OnClickGrid(params object[] objs)
    {
        if (this.saving)
        {
            return;
        }
        // The first click after a save wipes the endpoint numbers CoSave left on the cells, as
        // they describe the drawing as it was saved.
        if (this.hasSave && !this.saving)
        {
            this.hasSave = false;
            for (int x = 0; x < this.curSizeX; x++)
            {
                for (int y = 0; y < this.curSizeY; y++)
                {
                    if (this.arrGrid[x][y].num != 0)
                    {
                        this.arrGrid[x][y].SetNum(0);
                    }
                }
            }
        }

        int cur_x = (int)objs[0];
        int cur_y = (int)objs[1];

        switch (this.editorState)
        {
            //画笔
            case EditorState.Draw:
                this.arrGrid[cur_x][cur_y].SetColor(this.colorIndex, this.colorList[this.colorIndex]);
                Singleton<ToolMgr>.Instance.PlayRandomDraw();
                break;
            //大画笔
            case EditorState.Brush:
                List<IntXY> gridlist = new List<IntXY>();
                gridlist.Add(new IntXY(cur_x - 1, cur_y - 1));
                gridlist.Add(new IntXY(cur_x - 1, cur_y));
                gridlist.Add(new IntXY(cur_x - 1, cur_y + 1));

                gridlist.Add(new IntXY(cur_x, cur_y - 1));
                gridlist.Add(new IntXY(cur_x, cur_y));
                gridlist.Add(new IntXY(cur_x, cur_y + 1));

                gridlist.Add(new IntXY(cur_x + 1, cur_y - 1));
                gridlist.Add(new IntXY(cur_x + 1, cur_y));
                gridlist.Add(new IntXY(cur_x + 1, cur_y + 1));
                for (int i = 0; i < gridlist.Count; i++)
                {
                    IntXY a = gridlist[i];
                    if (a.x >= 0 && a.x < this.curSizeX &&
                        a.y >= 0 && a.y < this.curSizeY)
                    {
                        this.arrGrid[a.x][a.y].SetColor(this.colorIndex, this.colorList[this.colorIndex]);
                    }
                }
                Singleton<ToolMgr>.Instance.PlayRandomDraw();
                break;
            //填充
            case EditorState.Bucket:
                this.BucketHandle(this.colorIndex, cur_x, cur_y);
                break;
            //吸色
            case EditorState.Picker:
                if (arrGrid[cur_x][cur_y].colorIndex >= 0)
                {
                    SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
                    Send.SendMsg(SendType.ColorSelect, arrGrid[cur_x][cur_y].colorIndex, false);
                }
                break;
            //橡皮擦
            case EditorState.Clear:
                this.arrGrid[cur_x][cur_y].SetColor(-1, null);
                Singleton<ToolMgr>.Instance.PlayRandomDraw();
                break;
            //移动
            case EditorState.Move:
                // Move only records the anchor here; the shifting happens as the pointer enters
                // other cells.
                clickPos = new IntXY(cur_x, cur_y);
                break;
        }

        // press is set for every tool, so Bucket and Picker also repeat while dragging across
        // cells.
        this.press = true;
        this.needDraw = true;
    }

    /// <summary>
    /// Payload is a palette index and whether a non-painting tool should fall back to Draw; the
    /// picker sends it with false.
    /// </summary>
    private void OnColorSelect(params object[] objs)
    {
        int i = (int)objs[0];
        bool selectColor = (bool)objs[1];
        this.SelectColor(i, true, selectColor);
    }

    /// <summary>
    /// Payload is the chosen color and a background flag: with the flag set the color becomes the
    /// background, otherwise it replaces the selected palette entry.
    /// </summary>
    private void OnColorPanelSelect(params object[] objs)
    {
        IntXYZ xyz = (IntXYZ)objs[0];
        bool bg = (bool)objs[1];

        if (bg)
        {
            Color color = ToolMgr.GetColor(xyz);
            this.SetBgColor(color);
        }
        else
        {
            this.ChangeColor(this.colorIndex, xyz);
        }
    }

    /// <summary>
    /// Replaces one palette slot and repaints its swatch and every cell in the whole pool using
    /// that slot, hidden ones included, so cell colors stay tied to the palette.
    /// </summary>
    private void ChangeColor(int colorIndex, IntXYZ color)
    {
        this.colorList[colorIndex] = color;
        this.colorSelectProxy.colorSelectList[colorIndex].SetColor(color);
        for (int x = 0; x < MaxX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                GridProxy grid = this.arrGrid[x][y];
                if (grid.colorIndex == colorIndex)
                {
                    grid.SetColor(colorIndex, color);
                }
            }
        }
        this.needDraw = true;
    }

    /// <summary>
    /// Confirmation from the file dialog with its mode and name. The name is kept in saveName even
    /// for loads, so a later save proposes the loaded name. A second save while one is running is
    /// refused.
    /// </summary>
    private void OnFileSure(params object[] objs)
    {
        FileUIType fileUIType = (FileUIType)objs[0];
        string str = (string)objs[1];
        this.saveName = str;

        switch (fileUIType)
        {
            case FileUIType.SaveFile:
                if (this.saving)
                {
                    Debug.LogError("saving");
                }
                else
                {
                    CoDelegator.Coroutine(this.CoSave());
                }
                break;
            case FileUIType.LoadFile:
                this.LoadFile(this.saveName);
                break;
            case FileUIType.LoadPng:
                this.LoadPng(this.saveName);
                break;
        }
    }

    /// <summary>
    /// Sets the active index and, when setPos is true, moves the marker onto its swatch. With
    /// selectColor true, any tool other than Draw, Brush or Bucket is swapped for Draw, since only
    /// those three use the color.
    /// </summary>
    private void SelectColor(int index, bool setPos, bool selectColor)
    {
        this.colorIndex = index;
        if (setPos)
        {
            this.imgSelectColor.transform.position = this.colorSelectProxy.colorSelectList[index].go.transform.position;
        }
        this.needPos = true;
        if (this.editorState != EditorState.Draw && this.editorState != EditorState.Brush && this.editorState != EditorState.Bucket && selectColor)
        {
            this.SetState(EditorState.Draw);
        }
    }

    /// <summary>
    /// Opens the save dialog. A new name is only made when none is kept: the name field, or puzzle_
    /// followed by a timestamp if that is empty.
    /// </summary>
    private void OnCreat()
    {
        if (string.IsNullOrEmpty(this.saveName))
        {
            this.saveName = string.IsNullOrEmpty(this.iptName.text) ? "puzzle_" + TimeMgr.GetTimeStamp(false) : this.iptName.text;
        }
        this.fileUIProxy.Open(FileUIType.SaveFile, this.saveName);
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
    }

    /// <summary>
    /// Closes this window and returns to MainWindow.
    /// </summary>
    private void OnBack()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        CameraFilterPack_Blur_Movie.Instance.Play();
        Singleton<WindowMgr>.Instance.CloseWindow<DrawWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<MainWindow>();

    }

    /// <summary>
    /// Maps the 0–1 slider to 5..25 columns: 0.5 gives 15, and 0.52 gives 15.4, rounded to 15.
    /// Ignored while saving, because the path pass reads curSizeX and curSizeY across frames.
    /// </summary>
    private void OnSldXChange(float value)
    {
        if (this.saving)
        {
            return;
        }
        int sizeX = Mathf.RoundToInt((5 + value * 20));

        this.SetSize(sizeX, this.curSizeY);
        this.needDraw = true;
    }

    private void OnSldYChange(float value)
    {
        if (this.saving)
        {
            return;
        }
        int sizeY = Mathf.RoundToInt((5 + value * 20));

        this.SetSize(this.curSizeX, sizeY);
        this.needDraw = true;
    }

    private void OnDrawClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.SetState(EditorState.Draw);
    }

    private void OnBrushClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.SetState(EditorState.Brush);
    }

    private void OnClearClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.SetState(EditorState.Clear);
    }

    private void OnMoveClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.SetState(EditorState.Move);
    }

    private void OnBucketClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.SetState(EditorState.Bucket);
    }

    private void OnPickerClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.SetState(EditorState.Picker);
    }

    /// <summary>
    /// Clears every cell of the pool, not just the visible ones, and restores the default palette;
    /// refused while saving, though the click sound still plays. OnPreOpen and both loaders also
    /// call it.
    /// </summary>
    private void OnClearAll()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        if (this.saving)
        {
            Debug.LogError("保存中");
            return;
        }

        for (int x = 0; x < arrGrid.Length; x++)
        {
            for (int y = 0; y < arrGrid[x].Length; y++)
            {
                this.arrGrid[x][y].ClearData();
            }
        }

        this.InitColor();
        this.needDraw = true;
    }

    private void OnLoadClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.fileUIProxy.Open(FileUIType.LoadFile, string.Empty);
    }

    private void OnLoadPngClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.fileUIProxy.Open(FileUIType.LoadPng, string.Empty);
    }

    /// <summary>
    /// Creates the editor folder if it is missing and hands its path to the operating system shell
    /// to show it.
    /// </summary>
    private void OnOpenFolder()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");

        System.IO.DirectoryInfo TheFolder = new System.IO.DirectoryInfo(Singleton<LocalAssetMgr>.Instance.EditorFilePath);
        if (!TheFolder.Exists)
        {
            TheFolder.Create();
        }

        //打开文件夹
        System.Diagnostics.Process.Start(Singleton<LocalAssetMgr>.Instance.EditorFilePath);
    }

    /// <summary>
    /// Opens the color panel at the current background color with the background flag set.
    /// </summary>
    private void OnBgColorClick()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        this.colorMgr.Open(this.imgBg.color, true);
    }

    /// <summary>
    /// Clicking the current-color swatch while a tool other than Draw or Brush is active only
    /// switches to Draw; in Draw or Brush it opens the color panel on the selected entry to edit
    /// it.
    /// </summary>
    private void OnSelectColor()
    {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        if (this.editorState != EditorState.Draw && this.editorState != EditorState.Brush)
        {
            this.SetState(EditorState.Draw);
            return;
        }
        this.colorMgr.Open(ToolMgr.GetColor(this.colorList[this.colorIndex]), false);
    }

    /// <summary>
    /// Moves the highlight image under the chosen tool's button, makes it the first child so the
    /// button's other graphics draw over it, and centers it.
    /// </summary>
    private void SetState(EditorState state)
    {
        Vector3 pos = Vector3.zero;
        switch (state)
        {
            case EditorState.Draw:
                this.imgSelectTool.transform.SetParent(this.btnDraw.transform, false);
                break;
            case EditorState.Brush:
                this.imgSelectTool.transform.SetParent(this.btnBrush.transform, false);
                break;
            case EditorState.Clear:
                this.imgSelectTool.transform.SetParent(this.btnClear.transform, false);
                break;
            case EditorState.Move:
                this.imgSelectTool.transform.SetParent(this.btnMove.transform, false);
                break;
            case EditorState.Bucket:
                this.imgSelectTool.transform.SetParent(this.btnBucket.transform, false);
                break;
            case EditorState.Picker:
                this.imgSelectTool.transform.SetParent(this.btnPicker.transform, false);
                break;
        }
        this.editorState = state;

        this.imgSelectTool.transform.SetAsFirstSibling();
        this.imgSelectTool.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Builds the puzzle paths before writing. saving blocks clicks, resizing, clear-all and
    /// another save until the end, and hasSave lets the next click clear the numbers. Every cell's
    /// visited flag and number are reset, then two passes over the visible cells start a path at
    /// unvisited painted cells, yielding a frame after each path. SaveFile runs only once all cells
    /// are covered.
    /// </summary>
    private IEnumerator CoSave()
    {
        this.hasSave = true;
        this.saving = true;
        this.puzzleList.Clear();
        for (int xi = 0; xi < this.arrGrid.Length; xi++)
        {
            for (int yi = 0; yi < this.arrGrid[xi].Length; yi++)
            {
                this.arrGrid[xi][yi].hasSearch = false;
                this.arrGrid[xi][yi].SetNum(0);
            }
        }
        int xMax = this.curSizeX;
        int yMax = this.curSizeY;

        // Path length bounds from the size. 5 × 5: sqrt 25 = 5, 5 / 25 × 6 + 2 = 3.2, so min 3;
        // max (5 + 5) / 2 + 3 = 8. 10 × 10: min round(4.4) = 4, max 13 capped to 12. 25 × 25: min
        // 8, max 12.
        minEndNum = Mathf.Max(Mathf.RoundToInt((Mathf.Sqrt(xMax * yMax) / 25 * 6) + 2), 2);
        maxEndNum = Mathf.Min((xMax + yMax) / 2 + 3, 12);

        // 孤独点 的第一轮
        for (int x = 0; x < xMax; x++)
        {
            for (int y = 0; y < yMax; y++)
            {
                GridProxy curGrid = this.arrGrid[x][y];
                if (curGrid.hasSearch)
                {
                    continue;
                }
                if (curGrid.colorIndex == -1)
                {
                    // Empty cells are only marked visited; they never join a path.
                    curGrid.hasSearch = true;
                    continue;
                }
                // The first pass starts only from cells with exactly one unvisited same-colored
                // neighbor, so dead ends become path ends instead of being left over after
                // neighboring paths pass them. Isolated cells, with no such neighbor, wait for the
                // second pass.
                List<GridProxy> canMoveList = this.GetCanMoveList(curGrid);
                if (canMoveList.Count != 1)
                {
                    continue;
                }
                this.CreatOnePath(curGrid);
                yield return null;
            }
        }
        // 普通点
        for (int x = 0; x < xMax; x++)
        {
            for (int y = 0; y < yMax; y++)
            {
                GridProxy curGrid = this.arrGrid[x][y];
                if (curGrid.hasSearch)
                {
                    continue;
                }
                if (curGrid.colorIndex == -1)
                {
                    curGrid.hasSearch = true;
                    continue;
                }
                // Second pass: every painted cell still unvisited starts a path, which may be a
                // single cell.
                this.CreatOnePath(curGrid);
                yield return null;
            }
        }
        this.SaveFile();
        this.saving = false;
    }

    /// <summary>
    /// Writes the level as one tab-separated line: id, name, author, "x;y", background "r;g;b"
    /// scaled to 0–255, palette, path ends, painted cells, LevelType.Mod and 0, each followed by a
    /// tab. Palette slots are renumbered to compact indices in order of first use, scanning columns
    /// then rows: if cells use slot 7 and then slot 2, 7 becomes 0 and 2 becomes 1. Then the text
    /// file and a PNG are created under saveName.
    /// </summary>
    private void SaveFile()
    {
        int sizeX = this.curSizeX;
        int sizeY = this.curSizeY;
        long id = TimeMgr.GetTimeStamp(false);
        // Empty name and author fields fall back to fixed defaults; the id is a timestamp.
        string name = string.IsNullOrEmpty(this.iptName.text) ? "puzzle" : this.iptName.text;
        string author = string.IsNullOrEmpty(this.iptAuthor.text) ? "no one" : this.iptAuthor.text;
        string str = string.Empty;
        //ID
        str += string.Format("{0}\t", id);
        //name
        str += string.Format("{0}\t", name);
        //author
        str += string.Format("{0}\t", author);

        //长度宽度
        str += string.Format("{0};{1}\t", sizeX, sizeY);

        str += string.Format("{0};{1};{2}\t", Mathf.RoundToInt((this.imgBgColor.color.r * 255)),
            Mathf.RoundToInt((this.imgBgColor.color.g * 255)),
            Mathf.RoundToInt((this.imgBgColor.color.b * 255)));

        //颜色Dic -->  index-(x,y,z,正确颜色index)
        Dictionary<int, IntXYZ> newColorDic = new Dictionary<int, IntXYZ>();
        List<IntXYZ> drawList = new List<IntXYZ>();
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                int index = this.arrGrid[x][y].colorIndex;
                if (index != -1 && !newColorDic.ContainsKey(index))
                {
                    newColorDic.Add(index, this.colorList[index]);
                    // IntXYZ must be a class, as a struct could not be assigned through the
                    // dictionary indexer, so this stores the compact index on the palette entry
                    // shared with colorList.
                    newColorDic[index].index = newColorDic.Count - 1;
                }
            }
        }
        //颜色列表
        bool hasInfo = false;
        foreach (int key in newColorDic.Keys)
        {
            IntXYZ xyz = newColorDic[key];
            // Each entry is the palette triple plus its original slot; LoadFileCallBack restores
            // colors through each entry's index, while the two lists below name colors by compact
            // index.
            str += string.Format("{0},{1},{2},{3};",
                xyz.x, xyz.y, xyz.z, key);
            hasInfo = true;
        }
        if (hasInfo)
        {
            // The trailing ';' is dropped only when an entry was written, so an empty section
            // leaves two adjacent tabs.
            str = str.Remove(str.Length - 1);
        }

        str += "\t";

        //存档关卡列表
        hasInfo = false;
        for (int i = 0; i < this.puzzleList.Count; i++)
        {
            IntXYZ xyz = this.puzzleList[i];
            // Path entries carry the original slot, set in CreatOnePath, and are renumbered here;
            // each is x, y, path length and color.
            int newIndex = newColorDic[xyz.index].index;
            str += string.Format("{0},{1},{2},{3};", xyz.x, xyz.y, xyz.z, newIndex);
            hasInfo = true;
        }
        if (hasInfo)
        {
            str = str.Remove(str.Length - 1);
        }

        str += "\t";

        hasInfo = false;
        //摆放列表
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                GridProxy grid = this.arrGrid[x][y];
                if (grid.colorIndex != -1)
                {
                    int newIndex = newColorDic[grid.colorIndex].index;
                    // Each painted cell is written as x, y and compact index; drawList keeps the
                    // same triples for the PNG.
                    str += string.Format("{0},{1},{2};", grid.x, grid.y, newIndex);
                    hasInfo = true;
                    drawList.Add(new IntXYZ(grid.x, grid.y, newIndex));
                }
            }
        }
        if (hasInfo)
        {
            str = str.Remove(str.Length - 1);
        }

        str += "\t";

        str += string.Format("{0}\t", LevelType.Mod);

        str += string.Format("{0}\t", 0);

        Debug.Log(str);
        Singleton<LocalAssetMgr>.Instance.CreateOrOpenFile(this.saveName, str);

        List<IntXYZ> sendList = new List<IntXYZ>(newColorDic.Values);
        // The PNG is built from the compact palette and the painted cells at the current size.
        Texture2D texture = ToolMgr.GetTexture2D(sendList, drawList, sizeX, sizeY);

        Singleton<LocalAssetMgr>.Instance.CreatPng(this.saveName, texture);

        // Emptied so the next save proposes a new name.
        this.saveName = string.Empty;

    }

    /// <summary>
    /// Random walk from curGrid through unvisited neighbors of the same color. searchGrid is the
    /// cursor shared with CheckPath: it is added to searchList, then CheckPath picks the next cell
    /// or sets it to null. Both ends get the path length as their number, and puzzleList receives
    /// one entry per end as (x, y, length, original slot). Example with endNum 4: A, B, C, D are
    /// added, CheckPath(D) stops because the count has reached 4, and A and D show 4. A lone cell
    /// gives a path of 1 whose two entries are the same cell.
    /// </summary>
    private void CreatOnePath(GridProxy curGrid)
    {
        searchList.Clear();
        searchGrid = curGrid;
        //路径长度
        this.endNum = ToolMgr.RangeWithMax(this.minEndNum, this.maxEndNum);
        while (this.searchGrid != null)
        {
            searchList.Add(searchGrid);
            CheckPath(this.searchGrid);
        }

        this.searchList[0].SetNum(this.searchList.Count);
        this.searchList[this.searchList.Count - 1].SetNum(searchList.Count);


        IntXYZ one = new IntXYZ();
        one.x = this.searchList[0].x;
        one.y = this.searchList[0].y;
        one.z = this.searchList[0].num;
        one.index = this.searchList[0].colorIndex;
        IntXYZ two = new IntXYZ();
        two.x = this.searchList[this.searchList.Count - 1].x;
        two.y = this.searchList[this.searchList.Count - 1].y;
        two.z = this.searchList[this.searchList.Count - 1].num;
        two.index = this.searchList[this.searchList.Count - 1].colorIndex;
        this.puzzleList.Add(one);
        this.puzzleList.Add(two);
    }

    /// <summary>
    /// Marks the cell visited first, so it can never be picked again, even when it ends the path.
    /// The walk stops at a dead end or once searchList reaches endNum; otherwise a random neighbor
    /// from GetCanMoveList becomes the next cell.
    /// </summary>
    private void CheckPath(GridProxy curGrid)
    {
        curGrid.hasSearch = true;

        List<GridProxy> canMoveList = this.GetCanMoveList(curGrid);

        if (canMoveList.Count == 0)
        {
            this.searchGrid = null;
            return;
        }
        if (this.searchList.Count >= this.endNum)
        {
            this.searchGrid = null;
            return;
        }
        this.searchGrid = canMoveList[ToolMgr.Range(0, canMoveList.Count)];
    }

    /// <summary>
    /// Returns the up, down, left and right neighbors inside the visible size that are not yet
    /// visited and share curGrid's color index; edge cells simply have fewer candidates.
    /// </summary>
    private List<GridProxy> GetCanMoveList(GridProxy curGrid)
    {
        int x = curGrid.x;
        int y = curGrid.y;

        int maxX = this.curSizeX - 1;
        int maxY = this.curSizeY - 1;

        List<PosInfo> posList = new List<PosInfo>();
        List<GridProxy> canMoveGrid = new List<GridProxy>();

        if (x != 0)
        {
            posList.Add(new PosInfo(x - 1, y));
        }
        if (x != maxX)
        {
            posList.Add(new PosInfo(x + 1, y));
        }

        if (y != 0)
        {
            posList.Add(new PosInfo(x, y - 1));
        }
        if (y != maxY)
        {
            posList.Add(new PosInfo(x, y + 1));
        }

        for (int i = 0; i < posList.Count; i++)
        {
            PosInfo pos = posList[i];
            GridProxy grid = this.arrGrid[pos.x][pos.y];
            if (!grid.hasSearch && grid.colorIndex == curGrid.colorIndex)
            {
                canMoveGrid.Add(grid);
            }
        }

        return canMoveGrid;
    }

    /// <summary>
    /// The loader passes the file's text to LoadFileCallBack.
    /// </summary>
    private void LoadFile(string fileName)
    {
        Singleton<LocalAssetMgr>.Instance.LoadFile(Singleton<LocalAssetMgr>.Instance.EditorFilePath, fileName, LoadFileCallBack);
    }

    /// <summary>
    /// Rebuilds the editor from a saved record. OnClearAll resets cells and palette first. Setting
    /// a slider value fires its change handler only when the value differs, and the explicit
    /// SetSize covers the case where it does not; size 15 gives (15 - 5) / 20 = 0.5. Palette
    /// entries go back to their slots through ChangeColor before any cell is painted.
    /// </summary>
    private void LoadFileCallBack(string str)
    {
        RefLevel result = Singleton<ToolMgr>.Instance.GetModLevel(str);

        this.OnClearAll();

        this.sldX.value = (result.Size.x - 5) / 20f;
        this.sldY.value = (result.Size.y - 5) / 20f;
        this.iptName.text = result.Name;
        this.iptAuthor.text = result.AuthorName;
        this.SetSize(result.Size.x, result.Size.y);

        this.SetBgColor(ToolMgr.GetColor(result.BGColor));
        for (int i = 0; i < result.ColorList.Count; i++)
        {
            IntXYZ xyz = result.ColorList[i];
            this.ChangeColor(xyz.index, xyz);
        }
        for (int i = 0; i < result.DrawList.Count; i++)
        {
            IntXYZ xyz = result.DrawList[i];
            // z is a position in ColorList, and that entry's index is the palette slot whose color
            // is used.
            this.arrGrid[xyz.x][xyz.y].SetColor(result.ColorList[xyz.z].index, this.colorList[result.ColorList[xyz.z].index]);
        }
        this.needDraw = true;
    }

    /// <summary>
    /// The chosen name gets FileExtension appended, and the loaded texture goes to LoadPngCallBack.
    /// </summary>
    private void LoadPng(string fileName)
    {
        Singleton<LocalAssetMgr>.Instance.LoadPng(Singleton<LocalAssetMgr>.Instance.EditorFilePath, fileName + this.FileExtension, LoadPngCallBack);
    }

    /// <summary>
    /// 判断是否近似一个颜色，否则返回
    /// </summary>
    /// <param name="one"></param>
    /// <param name="two"></param>
    /// <returns></returns>
    private bool IsNear(IntXYZ one, IntXYZ two)
    {
        float dis = (one.x - two.x) * (one.x - two.x) + (one.y - two.y) * (one.y - two.y) + (one.z - two.z) * (one.z - two.z);
        float cv = this.CvParam * this.CvParam;
        return dis <= cv;
    }

    /// <summary>
    /// 根据图片生成游戏关卡
    /// </summary>
    /// <param name="texture"></param>
    private void LoadPngCallBack(Texture2D texture)
    {
        int width = Mathf.Clamp(texture.width, MinX, MaxX);
        int height = Mathf.Clamp(texture.height, MinY, MaxY);
        // GetPixels returns rows from the bottom up, so i % width is x and i / width is y, and
        // pixel row 0 lands in grid row 0.
        Color[] colors = texture.GetPixels(0, 0, width, height);
        this.OnClearAll();

        this.sldX.value = (width - 5) / 20f;
        this.sldY.value = (height - 5) / 20f;
        this.SetSize(width, height);

        int maxColor = this.colorList.Count;
        List<IntXYZ> xyzList = new List<IntXYZ>();
        for (int i = 0; i < colors.Length; i++)
        {
            Color color = colors[i];
            int x = i % width;
            int y = i / width;

            if (color.a <= 0.3f)
            {
                this.arrGrid[x][y].ClearData();
                continue;
            }

            IntXYZ xyz = ToolMgr.GetXYZ(color);
            bool isNewColor = true;
            // A pixel joins the first earlier color within range, not the closest one, and each
            // entry keeps the color of the pixel that created it.
            for (int j = 0; j < xyzList.Count; j++)
            {
                if (this.IsNear(xyz, xyzList[j]))
                {
                    isNewColor = false;
                    this.arrGrid[x][y].SetColor(j, xyzList[j]);
                    break;
                }
            }
            if (isNewColor)
            {
                // When the palette is full, the new color is not added and the pixel takes the
                // last entry instead.
                if (xyzList.Count < maxColor)
                {
                    xyzList.Add(xyz);
                }
                this.arrGrid[x][y].SetColor(xyzList.Count - 1, xyzList[xyzList.Count - 1]);
            }
        }

        int curColor = xyzList.Count;

        // The palette becomes the colors found, in order of first appearance; the unused slots are
        // reset to white.
        for (int i = 0; i < curColor; i++)
        {
            this.colorList[i] = xyzList[i];
            this.colorSelectProxy.colorSelectList[i].SetColor(this.colorList[i]);
        }

        for (int i = curColor; i < maxColor; i++)
        {
            this.colorList[i] = ToolMgr.GetXYZ(Color.white);
            this.colorSelectProxy.colorSelectList[i].SetColor(this.colorList[i]);
        }
        this.needDraw = true;
    }

    /// <summary>
    /// Copies cell colors into the 25 × 25 texture: painted cells use their image color, empty
    /// visible cells a faint 5% black, and cells outside the size are transparent. The visible
    /// block sits in the texture's lower-left corner, so the preview is scaled by 25 / longer side
    /// and offset to center it.
    /// </summary>
    private void RefreshPreview()
    {
        for (int x = 0; x < MaxX; x++)
        {
            for (int y = 0; y < MaxY; y++)
            {
                if (x < this.curSizeX && y < this.curSizeY)
                {
                    if (this.arrGrid[x][y].colorIndex != -1)
                    {
                        this.arrayColor[x, y] = this.arrGrid[x][y].imgColor.color;
                    }
                    else
                    {
                        this.arrayColor[x, y] = new Color(0, 0, 0, 0.05f);
                    }
                }
                else
                {
                    this.arrayColor[x, y] = new Color(0, 0, 0, 0);
                }

            }
        }

        List<Color> curColorList = new List<Color>();
        // SetPixels expects rows from the bottom with x varying fastest, hence y in the outer loop
        // and x in the inner one.
        for (int y = 0; y < MaxY; y++)
        {
            for (int x = 0; x < MaxX; x++)
            {
                curColorList.Add(this.arrayColor[x, y]);
            }
        }
        this.texture.SetPixels(curColorList.ToArray());
        this.texture.Apply();

        int max = Mathf.Max(this.curSizeX, curSizeY);
        float scale = 25f / max;

        Util.SetScale(this.riPreview.transform, scale);
        // Shifts along the shorter side by half its shortfall as a share of PreviewSize. Example
        // 10 × 5: scale 2.5, resetX 0, resetY 5, giving an offset of 5 / 10 / 2 × 230 = 57.5
        // upward.
        float resetX = Mathf.Max(0, this.curSizeY - this.curSizeX);
        float resetY = Mathf.Max(0, this.curSizeX - this.curSizeY);
        this.riPreview.rectTransform.localPosition = new Vector3(this.defaultPreviewPosX + resetX / max / 2 * PreviewSize, defaultPreviewPosY + resetY / max / 2 * PreviewSize);
    }
}
