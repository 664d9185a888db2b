// Stand-in for 2D Toolkit's tk2dUIItem: a pressable UI item. The host presses it (HostPress, HostRelease, HostClick);
// it raises OnDown, OnRelease and OnClick and sends the named messages, with itself, to sendMessageTarget. Its
// Touch follows the first touch (or the mouse) while pressed. The optional-data members are the game's own
// additions to this class: values kept on a button for the code that handles it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnReleaseMethodName = "";
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown, OnRelease, OnClick, OnHoverOver, OnHoverOut;

	public tk2dUITouch Touch { get; internal set; }

	internal bool isPressed;
	object optionalData, optionalData2, optionalData3;

	public void HostPress()
	{
		if (isPressed || !isActiveAndEnabled) return;
		isPressed = true;
		Touch = tk2dUIManager.Pointer();
		tk2dUIManager.Instance.pressed.Add(this);
		if (OnDown != null) OnDown();
		Send(SendMessageOnDownMethodName);
	}

	// releasing on the item is a click, unless the item went away while pressed
	public void HostRelease()
	{
		if (isPressed) Release(isActiveAndEnabled);
	}

	public void HostClick()
	{
		HostPress();
		HostRelease();
	}

	internal void Release(bool click)
	{
		isPressed = false;
		tk2dUIManager.Instance.pressed.Remove(this);
		if (OnRelease != null) OnRelease();
		Send(SendMessageOnReleaseMethodName);
		if (!click) return;
		if (OnClick != null) OnClick();
		Send(SendMessageOnClickMethodName);
	}

	void Send(string methodName)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
	}

	public void setOptionalData(object data) { optionalData = data; }
	public void setOptionalData2(object data) { optionalData2 = data; }
	public object getOptionalData2() { return optionalData2; }
	public void setOptionalData3(object data) { optionalData3 = data; }
	public object getOptionalData3() { return optionalData3; }
}
