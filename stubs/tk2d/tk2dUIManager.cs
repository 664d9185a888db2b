// Stand-in for 2D Toolkit's tk2dUIManager: the one UI input manager, made on first use. Every frame it moves the
// touches of the pressed items to the current touch (or mouse) and raises OnInputUpdate; it cancels presses under
// an item and names the camera that draws a control (the enabled tk2dCamera whose culling mask holds its layer).
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	internal readonly List<tk2dUIItem> pressed = new List<tk2dUIItem>();

	public event Action OnInputUpdate;
	public event Action<float> OnScrollWheelChange;

	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}

	public static tk2dUIManager Instance__NoCreate { get { return instance; } }

	internal static tk2dUITouch Pointer()
	{
		return new tk2dUITouch { position = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition };
	}

	void Update()
	{
		pressed.RemoveAll(item => item == null);
		foreach (tk2dUIItem item in pressed) item.Touch = Pointer();
		if (OnInputUpdate != null) OnInputUpdate();
	}

	// presses on items below this one end without a click
	public void OverrideClearAllChildrenPresses(tk2dUIItem item)
	{
		foreach (tk2dUIItem other in pressed.ToArray())
			for (Transform t = other.transform.parent; t != null; t = t.parent)
				if (t == item.transform)
				{
					other.Release(false);
					break;
				}
	}

	public Camera GetUICameraForControl(GameObject control)
	{
		tk2dCamera.enabledCameras.RemoveAll(ui => ui == null);
		foreach (tk2dCamera ui in tk2dCamera.enabledCameras)
		{
			Camera cam = ui.GetComponent<Camera>();
			if (cam != null && cam.enabled && (cam.cullingMask & (1 << control.layer)) != 0) return cam;
		}
		return Camera.main;
	}
}
