/*
 * Drives one grid cell's visuals and touch input. Setup runs in the order InitPos, then SetSize,
 * then SetColor, SetNum and SetFace. A cell given a number starts hidden: its number text is off,
 * its color is dimmed and pointer input is ignored until ShowNum fades it in. Pointer enter and
 * down events are forwarded as EnterGrid and ClickGrid messages carrying the cell's x and y. The
 * selection fill and the direction face each keep one tracked coroutine, so a new animation stops
 * the old one before it starts. ShowResult then fades the cell toward its solved look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class BattleGridProxy : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// An explicit key set by callers. While it holds string.Empty, LineKey falls back to the
    /// numbered-cell key.
    /// </summary>
    private string m_lineKey = string.Empty;

    [HideInInspector]
    public string LineKey
    {
        // Numbered cells (num > 1) fall back to "x_y_num", for example "2_3_4"; other cells get
        // string.Empty. Assigning string.Empty, as ClearData does, brings the fallback back.
        get
        {
            if (m_lineKey == string.Empty)
            {
                return num > 1 ? string.Format("{0}_{1}_{2}", x, y, num) : string.Empty;
            }
            return m_lineKey;
        }
        set
        {
            m_lineKey = value;
        }
    }

    [HideInInspector]
    public string NumLineKey
    {
        get
        {
            return num > 1 ? string.Format("{0}_{1}_{2}", x, y, num) : string.Empty;
        }
    }

    private float defaultSize = 64;
    /// <summary>
    /// Resting alpha of the selection image. ShowResult moves it toward showColorA.
    /// </summary>
    private float defaultColorA = 200f / 255f;
    private float bgColorA = 255f / 255f;
    private float showColorA = 255f / 255;

    /// <summary>
    /// Alpha of the color image while a numbered cell is hidden (0.8), and after ShowNum has
    /// finished (1).
    /// </summary>
    private float hideAlpha = 0.8f;
    private float showAlpha = 1;

    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;
    [HideInInspector]
    public int colorIndex;
    [HideInInspector]
    public int num;
    [HideInInspector]
    public bool inLine;
    [HideInInspector]
    public Face face;

    [HideInInspector]
    public Image imgSelectColor;
    private Image imgSelectColorLight;
    [HideInInspector]
    public Transform maskSelectColor;
    [HideInInspector]
    public Image imgColor;
    private Transform maskFaceColor;
    private Image imgFaceColor;
    [HideInInspector]
    public GameObject goFace;
    [HideInInspector]
    public Text txtNum;

    private Button btnClick;
    [HideInInspector]
    public Transform transShadow;

    private Image imgBg;
    [HideInInspector]
    public Transform transOutLine;
    private Image imgOutLineUp;
    private Image imgOutLineDown;
    private Image imgOutLineLeft;
    private Image imgOutLineRight;

    private CanvasRenderer rdTxtNum;
    private Outline outLineTxtNum;

    private Coroutine coSelectColor;
    private Coroutine coFace;
    private Coroutine coShowNum;

    /// <summary>
    /// Set by SetNum and cleared by ShowNum or ClearData. While it is true, pointer events are
    /// ignored and SetAlpha keeps the color image at hideAlpha.
    /// </summary>
    private bool hide = false;
    [HideInInspector]
    public bool complete = false;

    /// <summary>
    /// Finds every layer by its child path, so the prefab must contain all of these names. The
    /// selection image starts at the resting alpha.
    /// </summary>
    void Awake()
    {
        maskSelectColor = Util.GetChildControl<Transform>(gameObject, "maskselectcolor");
        imgSelectColor = Util.GetChildControl<Image>(gameObject, "maskselectcolor/selectcolor");
        imgSelectColorLight = Util.GetChildControl<Image>(gameObject, "maskselectcolor/selectcolor/selectcolorlight");

        imgColor = Util.GetChildControl<Image>(gameObject, "color");
        maskFaceColor = Util.GetChildControl<Transform>(gameObject, "face/maskfacecolor");
        imgFaceColor = Util.GetChildControl<Image>(gameObject, "face/maskfacecolor/facecolor");
        goFace = Util.GetChildControl<Transform>(gameObject, "face").gameObject;
        txtNum = Util.GetChildControl<Text>(gameObject, "color/txtNum");

        transShadow = Util.GetChildControl<Transform>(gameObject, "imgShadow");

        imgBg = Util.GetChildControl<Image>(gameObject, "imgBg");

        transOutLine = Util.GetChildControl<Transform>(gameObject, "imgOutLine");
        imgOutLineUp = Util.GetChildControl<Image>(gameObject, "imgOutLine/imgOutLineUp");
        imgOutLineDown = Util.GetChildControl<Image>(gameObject, "imgOutLine/imgOutLineDown");
        imgOutLineLeft = Util.GetChildControl<Image>(gameObject, "imgOutLine/imgOutLineLeft");
        imgOutLineRight = Util.GetChildControl<Image>(gameObject, "imgOutLine/imgOutLineRight");

        rdTxtNum = txtNum.GetComponent<CanvasRenderer>();
        outLineTxtNum = txtNum.GetComponent<Outline>();

        Util.SetAlpha(imgSelectColor, defaultColorA);
    }

    /// <summary>
    /// Picks a checkerboard background from the parity of x + y. For example, (2,3) sums to 5,
    /// which is odd, so the cell gets gridBgTwo.
    /// </summary>
    public void InitPos(int _x, int _y)
    {
        x = _x;
        y = _y;
        gameObject.name = x + "_" + y;

        ClearData();

        string sprName = (x + y) % 2 == 0 ? "gridBgOne" : "gridBgTwo";
        UITool.SetSprite(imgBg, "UI", sprName, false);
    }

    /// <summary>
    /// Scales every layer by _size / defaultSize and centres the grid on the canvas. For example,
    /// with size 64, a 320-wide canvas and x = 0, the local x is 0*64 + 32 - 160 = -128. Each layer
    /// gets the same scale and position. The cell is also made active.
    /// </summary>
    public void SetSize(float _size, Vector2 _cvsSize, int _maxX, int _maxY)
    {
        float scale = _size / defaultSize;

        transform.localScale = new Vector3(scale, scale, scale);
        imgColor.transform.localScale = new Vector3(scale, scale, scale);

        goFace.transform.localScale = new Vector3(scale, scale, scale);
        imgSelectColor.transform.localScale = new Vector3(scale, scale, scale);
        transOutLine.localScale = new Vector3(scale, scale, scale);
        transShadow.localScale = new Vector3(scale, scale, scale);

        Vector3 sPos = new Vector3(x * _size + _size / 2f - _cvsSize.x / 2f, y * _size + _size / 2f - _cvsSize.y / 2f, 0);

        transform.localPosition = sPos;
        imgColor.transform.localPosition = sPos;

        goFace.transform.localPosition = sPos;
        maskSelectColor.transform.localPosition = sPos;
        transOutLine.localPosition = sPos;
        transShadow.localPosition = sPos;

        Show(true);
    }

    /// <summary>
    /// per runs from 0 to 1. The color, number, face and highlight fade out as 1 - per, while the
    /// selection image rises from defaultColorA to showColorA.
    /// </summary>
    public void ShowResult(float per)
    {
        Util.SetAlpha(imgColor, 1 - per);

        rdTxtNum.SetAlpha(1 - per);

        Util.SetAlpha(imgFaceColor, 1 - per);
        Util.SetAlpha(imgSelectColor, defaultColorA + (showColorA - defaultColorA) * per);

        Util.SetAlpha(imgSelectColorLight, 1 - per);
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void ShowOutLine(bool left, bool right, bool up, bool down)
    {
        imgOutLineLeft.gameObject.SetActive(left);
        imgOutLineRight.gameObject.SetActive(right);
        imgOutLineUp.gameObject.SetActive(up);
        imgOutLineDown.gameObject.SetActive(down);

        // The shadow is shown whenever at least one side of the outline is visible.
        transShadow.gameObject.SetActive(left || right || up || down);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (hide)
        { return; }

        Send.SendMsg(SendType.EnterGrid, x, y);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (hide)
        { return; }

        Send.SendMsg(SendType.ClickGrid, x, y);
        return;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Order matters here. SetColor runs before SetNum so that the number's text color is taken
    /// from the cleared color. SetNum sets hide to true, so hide is reset at the end; otherwise an
    /// empty cell would ignore the pointer.
    /// </summary>
    public void ClearData()
    {
        SetColor(-1, new Color(1, 1, 1, 0));
        SetNum(0);

        SetFace(Face.None, false);
        ShowOutLine(false, false, false, false);

        inLine = false;

        LineKey = string.Empty;

        hide = false;
    }

    /// <summary>
    /// Right means 0 degrees, Up 90, Left 180 and Down -90. Face.None hides the face and sets its
    /// alpha to 0.7, then returns before any rotation is applied.
    /// </summary>
    public void SetFace(Face _face, bool anim = true)
    {
        face = _face;

        float rotZ = 0;

        switch (face)
        {
            case Face.None:
                ClearFaceImage(anim);
                Util.SetAlpha(imgFaceColor,0.7f);
                return;
            case Face.Right:
                {
                    rotZ = 0;
                }
                break;
            case Face.Left:
                {
                    rotZ = 180;
                }
                break;
            case Face.Up:
                {
                    rotZ = 90;
                }
                break;
            case Face.Down:
                {
                    rotZ = -90;
                }
                break;
        }

        Util.SetAlpha(imgFaceColor, 1f);
        Util.SetRotZ(goFace, rotZ);

        ShowFaceImage(anim);
    }

    /// <summary>
    /// The same RGB goes to the color, selection, face and the number's outline. Alpha is left as
    /// it is. Index -1 marks an uncolored cell: its selection and face are hidden at once, with no
    /// animation.
    /// </summary>
    public void SetColor(int _colorIndex, Color color)
    {
        colorIndex = _colorIndex;
        Util.SetRGB(imgColor, color);

        Util.SetRGB(imgSelectColor, color);
        Util.SetRGB(imgFaceColor, color);
        Util.SetRGB(outLineTxtNum, color);

        if (_colorIndex == -1)
        {
            ClearBgImage(false);
            ClearFaceImage(false);
        }
    }

    /// <summary>
    /// The number text and the face always take _alpha. The color image does so only once the cell
    /// has been revealed.
    /// </summary>
    public void SetAlpha(float _alpha)
    {
        if (hide)
        {
            Util.SetAlpha(imgColor, hideAlpha);
        }
        else
        {
            Util.SetAlpha(imgColor, _alpha);
        }
        Util.SetAlpha(txtNum, _alpha);
        Util.SetAlpha(imgFaceColor, _alpha);
    }

    /// <summary>
    /// complete tracks whether the selection fill is shown or being shown. Any running fill
    /// animation is stopped first so that two coroutines never drive the same mask.
    /// </summary>
    public void ClearBgImage(bool showAnim)
    {
        complete = false;

        if (showAnim)
        {
            if (coSelectColor != null)
            { StopCoroutine(coSelectColor); }
            coSelectColor = StartCoroutine(CoShowBgImage(false));
        }
        else
        {
            maskSelectColor.gameObject.SetActive(false);
        }
    }

    public void ShowBgImage(bool showAnim)
    {
        complete = true;

        maskSelectColor.gameObject.SetActive(true);

        if (coSelectColor != null)
        {
            StopCoroutine(coSelectColor);
        }
        if (showAnim)
        {
            coSelectColor = StartCoroutine(CoShowBgImage(true));
        }
        else
        {
            Util.SetScale(maskSelectColor, 1f);
        }
    }

    /// <summary>
    /// Scales the mask over 0.3 s. The last loop frame can end with per below 1, so the final scale
    /// is snapped afterwards, and a hidden mask is deactivated.
    /// </summary>
    IEnumerator CoShowBgImage(bool show)
    {
        float animTime = 0.3f;
        float startTime = Time.time;

        while (Time.time - startTime <= animTime)
        {
            float per = (Time.time - startTime) / animTime;

            if (show)
            {
                Util.SetScale(maskSelectColor, per);
            }
            else
            {
                Util.SetScale(maskSelectColor, 1 - per);
            }
            yield return null;
        }
        if (show)
        {
            Util.SetScale(maskSelectColor, 1f);
        }
        else
        {
            Util.SetScale(maskSelectColor, 0f);
            maskSelectColor.gameObject.SetActive(false);
        }
    }

    public void ShowFaceImage(bool showAnim)
    {
        goFace.gameObject.SetActive(true);

        if (coFace != null)
        { StopCoroutine(coFace); }
        if (showAnim)
        {
            coFace = StartCoroutine(CoShowFaceImage(true));
        }
        else
        {
            maskFaceColor.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void ClearFaceImage(bool showAnim)
    {
        if (showAnim)
        {
            if (coFace != null)
            { StopCoroutine(coFace); }
            coFace = StartCoroutine(CoShowFaceImage(false));
        }
        else
        {
            goFace.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A 0.1 s horizontal wipe of the face color. When hiding, the scale is set back to 1 before
    /// the face is deactivated, so a later show starts from a full scale.
    /// </summary>
    IEnumerator CoShowFaceImage(bool show)
    {
        float animTime = 0.1f;
        float startTime = Time.time;

        while (Time.time - startTime <= animTime)
        {
            float per = (Time.time - startTime) / animTime;
            if (show)
            {
                maskFaceColor.localScale = new Vector3(per, 1f, 1f);
            }
            else
            {
                maskFaceColor.localScale = new Vector3(1 - per, 1f, 1f);
            }
            yield return null;
        }
        if (show)
        {
            maskFaceColor.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            maskFaceColor.localScale = new Vector3(1f, 1f, 1f);
            goFace.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the cell hidden and keeps the text off until ShowNum. Cells with num &gt; 1 show the
    /// dimmed color image. A num of 1 gets the full selection fill immediately; any other value
    /// clears it. The text color is derived from imgColor, so the cell's color must already be set.
    /// </summary>
    public void SetNum(int _num)
    {
        hide = true;
        if (coShowNum != null)
        { SingletonMonoBehavior<CoDelegator>.Instance.StopCoroutine(coShowNum); }

        num = _num;
        imgColor.gameObject.SetActive(_num > 1);
        Util.SetText(txtNum, num);
        txtNum.gameObject.SetActive(false);

        Util.SetAlpha(imgColor, hideAlpha);

        if (num == 1)
        {
           ShowBgImage(false);
        }
        else
        {
            ClearBgImage(false);
        }

        if (_num > 1)
        {
            txtNum.color = Singleton<ToolMgr>.Instance.GetNumColor(imgColor.color);
        }
    }

    /// <summary>
    /// Reveals the number: it re-enables input, turns on the text and runs the fade through
    /// CoDelegator rather than this component.
    /// </summary>
    public void ShowNum()
    {
        hide = false;
        txtNum.gameObject.SetActive(true);
        coShowNum = CoDelegator.Coroutine(ShowAnim());
    }

    /// <summary>
    /// Runs for 0.5 s on accumulated deltaTime. Text alpha goes from 0 to 1 and the color image
    /// from 0.8 to 1, then both are snapped to their final values.
    /// </summary>
    IEnumerator ShowAnim()
    {
        float totalAnim = 0.5f;
        float curAnim = 0;

        while (curAnim < totalAnim)
        {
            float per = curAnim / totalAnim;
            rdTxtNum.SetAlpha(per);
            Util.SetAlpha(imgColor, hideAlpha + (showAlpha - hideAlpha) * per);
            curAnim += Time.deltaTime;

            yield return null;
        }
        Util.SetAlpha(imgColor, showAlpha);
        rdTxtNum.SetAlpha(1);
        yield break;
    }
}
