/*
 * Connects a snapping scroll area to the shop. It registers itself as the area's delegate and
 * forwards layout settings to it. On each snap it tells the ShopScript controller which content to
 * show.
 */
using UnityEngine;

public class SwipeButtonListController : MonoBehaviour, SwipeButtonListDelegate {
	private ScrollableAreaWithSnap scrollArea;
	private int itemsOffset;
	public ShopScript controller;
	
	void Start () {
		scrollArea = GetComponent<ScrollableAreaWithSnap>();
		// Registration happens in Start, so the setter methods below need Start to have run first;
		// before that, scrollArea is still null.
		scrollArea.setDelegate(this);
	}

	public void setController(ShopScript theController){
		controller = theController;
	}

	public void listDidSnapToItem(tk2dUIItem item) {
		if (controller == null || item == null){
			return;
		}
		string optData = (string)item.getOptionalData3();
		controller.changeContent(optData);
		controller.setAnimationsOut(item);
	}

	public void setSnapPoints(int[] points){
		scrollArea.setSnapPoints(points);
	}

	public void setItemsInScroll(tk2dUIItem[] _items){
		scrollArea.setItemsInScroll(_items);
	}

	public void setItemsVerticalSpace(int space){
		scrollArea.setItemsSpace(space);
	}

	public void setScrollPercentWithoutEvent(float percent){
		scrollArea.SetScrollPercentWithoutEvent(percent);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
