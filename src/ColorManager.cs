/*
 * Drives a color picker dialog: the hue slider recolors the panel, the circle marker's position
 * samples a color from that panel, and the R/G/B input fields both show and set the color. Open
 * places the slider and marker from a starting color; Sure broadcasts the chosen RGB with the
 * background flag, and both buttons hide the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour {

    public ColorRGB CRGB;
    public Slider sliderCRGB;
    public ColorPanel CP;

    public ColorCircle CC;
    public Image colorShow;

    private RectTransform rt;

    private Button btnSure;
    private Button btnCancel;

    InputField iptR;
    InputField iptG;
    InputField iptB;

    int R;
    int G;
    int B;

    bool isBgColor;

    void Awake() {
        btnSure = Util.GetChildControl<Button>(gameObject, "btnSure");
        btnCancel = Util.GetChildControl<Button>(gameObject, "btnCancel");

        iptR = Util.GetChildControl<InputField>(gameObject, "iptR");
        iptG = Util.GetChildControl<InputField>(gameObject, "iptG");
        iptB = Util.GetChildControl<InputField>(gameObject, "iptB");

        btnSure.onClick.AddListener(OnSureClick);
        btnCancel.onClick.AddListener(OnCancelClick);
        // Each setShowColor call on the marker now samples the panel at its position and updates
        // the preview and fields.
        CC.getPos += new ColorCircle.RetureTextuePosition(CC_getPos);
        rt = GetComponent<RectTransform>();
    }

    void Start() {
        sliderCRGB.onValueChanged.AddListener(OnCRGBValueChanged);
    }

    //添加监听
    void AddMsg() {
        iptR.onValueChanged.AddListener(OnRGBChange);
        iptG.onValueChanged.AddListener(OnRGBChange);
        iptB.onValueChanged.AddListener(OnRGBChange);
    }
    //删除监听
    void ClearMsg() {
        iptR.onValueChanged.RemoveListener(OnRGBChange);
        iptG.onValueChanged.RemoveListener(OnRGBChange);
        iptB.onValueChanged.RemoveListener(OnRGBChange);
    }

    void CC_getPos(Vector2 pos) {
        Color getColor = CP.GetColorByPosition(pos);
        SetColor(getColor);
    }

    void SetColor(Color getColor) {
        colorShow.color = getColor;
        // Channels go from 0..1 to 0..255, e.g. r of 1 gives 255.
        R = Mathf.RoundToInt(getColor.r * 255);
        G = Mathf.RoundToInt(getColor.g * 255);
        B = Mathf.RoundToInt(getColor.b * 255);

        // Listeners are removed while writing the fields, otherwise each assignment would fire
        // OnRGBChange, which calls SetColor again.
        ClearMsg();
        iptR.text = R.ToString();
        iptG.text = G.ToString();
        iptB.text = B.ToString();
        AddMsg();
    }

    void OnCRGBValueChanged(float value) {
        Color getColor = CRGB.GetColorBySliderValue(value);
        // The panel is recolored for the new hue, then resampled at the marker's unchanged
        // position.
        CP.SetColorPanel(getColor);
        CC.setShowColor();
    }
    
    //获取输入框中的值修改界面
    void OnRGBChange(string value) {
        int R;
        // Text that fails to parse, such as empty input, yields 0; these locals hide the fields.
        int.TryParse(iptR.text, out R);    
        int G;
        int.TryParse(iptG.text, out G);        
    	int B;
        int.TryParse(iptB.text, out B);

        R = Mathf.Clamp(R,0,255);
        G = Mathf.Clamp(G, 0, 255);
        B = Mathf.Clamp(B, 0, 255);

        // HSVChange moves the slider and marker and shows their sampled color; SetColor then
        // overwrites it with the exact typed values.
        HSVChange(ToolMgr.GetColor(R, G,B));
        SetColor(ToolMgr.GetColor(R, G, B));
    }

    void OnSureClick() {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        // Sends the R, G, B fields, the last color shown.
        Send.SendMsg(SendType.ColorPanelSelect, new object[] { new IntXYZ(R, G, B), isBgColor });
        Show(false);
    }
    void OnCancelClick() {
        SingletonMonoBehavior<SoundManager>.Instance.PlaySound("click");
        Show(false);
    }

    public void Open(Color curColor, bool _isBgColor) {
        isBgColor = _isBgColor;
        Show(true);
        HSVChange(curColor);
    }

    void HSVChange(Color curColor) {//根据某一种颜色，设置取色条位置，和颜色区域的位置
        float h, s, v;

        Color.RGBToHSV(curColor, out h, out s, out v);

        sliderCRGB.value = h;
        // Called directly so the panel updates even when setting the value raises no change event.
        OnCRGBValueChanged(h);

        // Maps s and v from 0..1 to minus half through plus half of the panel size, e.g. s 0.5, v
        // 1 on a 200x100 panel gives (0, 50).
        Vector2 pos = new Vector2(CP.rt.sizeDelta.x * s - CP.rt.sizeDelta.x / 2, CP.rt.sizeDelta.y * v  -  CP.rt.sizeDelta.y / 2);
        CC.transform.localPosition = pos;
        CC.setShowColor();
    }

    public void Show(bool _show) {
        gameObject.SetActive(_show);
        if (_show) {
            // Input listeners stay registered only while the dialog is visible.
            AddMsg();
        }
        else {
            ClearMsg();
        }
    }
}
