// A tab button of the shop: clicked (its tk2dUIItem sends ButtonClicked), it turns on, its sibling
// tabs off, and tells its delegate with its tk2dUIItem.
using UnityEngine;

public class CustomToggleButton : MonoBehaviour
{
	public CustomToggleButtonDelegate theDelegate;
	public bool isOn = false;

	public void ButtonClicked()
	{
		if (transform.parent != null)
		{
			foreach (Transform sibling in transform.parent)
			{
				CustomToggleButton tab = sibling.GetComponent<CustomToggleButton>();
				if (tab != null)
				{
					tab.isOn = false;
				}
			}
		}
		isOn = true;

		if (theDelegate != null)
		{
			theDelegate.customToggleButtonDidTurnedOn(GetComponent<tk2dUIItem>());
		}
	}
}
