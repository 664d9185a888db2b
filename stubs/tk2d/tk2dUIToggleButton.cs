// Stand-in for 2D Toolkit's tk2dUIToggleButton: an on/off switch. A click on its tk2dUIItem flips IsOn; every change
// of IsOn sends SendMessageOnToggleMethodName, with the button, to sendMessageTarget.
using UnityEngine;

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = "";
	[SerializeField] bool isOn = true;
	tk2dUIItem item;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (sendMessageTarget != null && SendMessageOnToggleMethodName.Length > 0)
				sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this, SendMessageOptions.RequireReceiver);
		}
	}

	void OnEnable()
	{
		item = GetComponent<tk2dUIItem>();
		if (item != null) item.OnClick += Flip;
	}

	void OnDisable()
	{
		if (item != null) item.OnClick -= Flip;
	}

	void Flip() { IsOn = !IsOn; }
}
