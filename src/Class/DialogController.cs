/*
 * Shows a modal dialog built from the title, text and callbacks held on LocalMode.Instance. Awake
 * moves the object under the GameGUI canvas and finds its Title, Desc, OK and Cancel children.
 * Start fills in the text, wires the buttons and freezes game time. Either button runs its stored
 * callback, if any, and then Close restores the time scale, clears both callbacks and destroys the
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogController : MonoBehaviour {

	private Text title = null;
	private Text desc = null;
	private Button ok = null;
	private Button cancel = null;
	private Transform canvas = null;

	void Awake()
    {
		canvas = UITools.RecursiveSearch(GameObject.Find("GameGUI").transform, "Canvas");
		transform.SetParent(canvas);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		// The Title and Desc texts sit on the first child of the named node, while OK and Cancel
		// carry their Button directly.
		title = UITools.RecursiveSearch(transform, "Title").GetChild(0).GetComponent<Text>();
		desc = UITools.RecursiveSearch(transform, "Desc").GetChild(0).GetComponent<Text>();
		ok = UITools.RecursiveSearch(transform, "OK").GetComponent<Button>();
		cancel = UITools.RecursiveSearch(transform, "Cancel").GetComponent<Button>();
	}

	// Use this for initialization
	void Start () {
		Show();
		// Runtime listeners are cleared first so that each click adds exactly one call.
		ok.onClick.RemoveAllListeners();
		cancel.onClick.RemoveAllListeners();
		ok.onClick.AddListener(OKCall);
		cancel.onClick.AddListener(CancelCall);
		Time.timeScale = 0.0f;
	}

	private void CancelCall()
    {
		if(LocalMode.Instance.DialogCancelCall != null)
			LocalMode.Instance.DialogCancelCall();
		Close();
	}

	private void OKCall()
    {
		if(LocalMode.Instance.DialogOKCall != null)
			LocalMode.Instance.DialogOKCall();
		Close();
	}

	private void Show()
    {
		title.text = LocalMode.Instance.DialogTitle == null ? string.Empty : LocalMode.Instance.DialogTitle;
		desc.text = LocalMode.Instance.DialogDesc == null ? string.Empty : LocalMode.Instance.DialogDesc;
	}

	private void Close()
    {
		Time.timeScale = 1.0f;
		// Both callbacks are cleared so the next dialog cannot run stale handlers from this one.
		LocalMode.Instance.DialogOKCall = null;
		LocalMode.Instance.DialogCancelCall = null;
		GameObject.Destroy(gameObject);
	}
}
