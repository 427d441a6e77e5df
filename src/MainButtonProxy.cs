/*
 * Caches the Button and the CanvasRenderers of this object and of its child "Text" once, when
 * Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainButtonProxy : MonoBehaviour {
	[HideInInspector]
	public Button button;
	[HideInInspector]
	public CanvasRenderer rdButton;
	[HideInInspector]
	public CanvasRenderer rdText;

	void Awake () {
		button=gameObject.GetComponent<Button>();
		rdButton=gameObject.GetComponent<CanvasRenderer>();
		rdText=Util.GetChildControl<CanvasRenderer>(gameObject,"Text");
	}
	
}
