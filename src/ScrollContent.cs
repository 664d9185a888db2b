/*
 * Builds a vertical list of shop items inside a named child container of the tk2d scrollable area
 * on this object. initData creates one shop_list_item prefab per inventory item and hands each
 * ShopListItem to the calling ShopScript. It then stacks the items top-down with fixed margins and
 * gaps, and stores the list and the total content height in static dictionaries keyed by container
 * name. The first call on an instance also shifts the masks, the shadow and the collider once, and
 * caches the reference Y values that later calls reuse.
 */
using UnityEngine;
using System.Collections.Generic;
public class ScrollContent : MonoBehaviour {

	public static float SHOP_SCROLL_AREA_TOP_MARGIN = 20; 
	public static float SHOP_SCROLL_AREA_BOTTOM_MARGIN = 15; 
	public static float SHOP_ITEM_V_OFFSET = 20; // vertical offset between items
	private float yOffset;

	private bool initialized = false;

	/// <summary>
	/// Static, so all instances share these maps; entries are added with Dictionary.Add, so
	/// building the same container name twice without resetData throws.
	/// </summary>
	public static Dictionary<string,List<GameObject>> shopListItems = new Dictionary<string,List<GameObject>>(); // key - container's name, value - list of shop items
	public static Dictionary<string,float> contentSizes = new Dictionary<string, float>();

	private float contentTopLeftY;
	private float scrollAreaY;

	// Use this for initialization
	void Start () {
	}

	public static void resetData(){
		shopListItems = new Dictionary<string, List<GameObject>>();
		contentSizes = new Dictionary<string, float>();
	}

	public void initData(InventoryItem[] items, ShopScript fromScript, string nameOfContainer){
		tk2dUIScrollableArea area = gameObject.GetComponent<tk2dUIScrollableArea>();
		GameObject container = area.gameObject.transform.FindChild(nameOfContainer).gameObject;

		List<GameObject> itemsList = new List<GameObject>();
		for (int i=0;i < items.Length;i++){
			GameObject shopListItemPrefab = (GameObject)Instantiate (Resources.Load ("prefabs/shop/shop_list_item"), new Vector3(container.transform.position.x, container.transform.position.y, container.transform.position.z), Quaternion.identity);
			ShopListItem shopListItem = shopListItemPrefab.GetComponent<ShopListItem>();
			fromScript.shopListItems.Add(shopListItem);
			shopListItem.setItemData(items[i], fromScript);
			itemsList.Add(shopListItemPrefab);
			shopListItem.refreshEquipped();
		}
		shopListItems.Add(nameOfContainer, itemsList);

		tk2dUIScrollbar scroller = area.scrollBar;
		GameObject scrollArea = area.gameObject;
		GameObject scroller1 = scroller.gameObject;

		// Positive when Screen.height / X.i.ratioW is less than X.i.BASE_HEIGHT; it is recomputed
		// on every call.
		yOffset = X.i.BASE_HEIGHT - Screen.height / X.i.ratioW;

		GameObject topMask = GameObject.Find ("TopMask");
		GameObject bottomMask = GameObject.Find ("BottomMask");
		GameObject topMaskShadow = GameObject.Find("table_top_shadow");

		tk2dUIMask bottomMaskUI = bottomMask.GetComponent<tk2dUIMask>();

		BoxCollider scrollAreaBC = gameObject.GetComponent<BoxCollider>();


		if (!initialized) {
			// Taken before the collider is shrunk below, so it is the original top edge lowered by
			// yOffset, and it is cached for later containers.
			contentTopLeftY = container.transform.position.y - yOffset + scrollAreaBC.size.y/2;
		}
		Vector3 contentTopLeft = new Vector3(/*center*/container.transform.position.x - scrollAreaBC.size.x / 2, contentTopLeftY, container.transform.position.z);


		if (!initialized) {
			scrollAreaY = scrollArea.transform.position.y;
			setOffset(bottomMask, 0, -yOffset);
			setOffset(topMaskShadow, 0, yOffset);
	
			// The height shrinks by yOffset while the centre rises by yOffset/2, which keeps the
			// top edge fixed and lifts the bottom edge; for example, height 400, centre 0 and
			// yOffset 40 give height 360 and centre 20, with the top still at 200.
			setRelativeSize(scrollAreaBC, 0, -yOffset);
			setOffset(scrollAreaBC, 0, -yOffset);
		}

		// Uses the cached scrollAreaY, so repeated calls place the area at the same height instead
		// of stacking shifts.
		scrollArea.transform.position = new Vector3(scrollArea.transform.position.x, scrollAreaY - yOffset, scrollArea.transform.position.z);

		float contentHeight = 0;

		for (int i=0;i < items.Length;i++){
			GameObject shopListItem = itemsList[i];
			Vector3 itemTopLeft = new Vector3(contentTopLeft.x + 30, contentTopLeft.y, contentTopLeft.z);
			float itemHeight = shopListItem.GetComponent<BoxCollider>().size.y;
			float itemWidth = shopListItem.GetComponent<BoxCollider>().size.x;
			if (i == 0){
				itemTopLeft.y -= SHOP_SCROLL_AREA_TOP_MARGIN;
				contentHeight += SHOP_SCROLL_AREA_TOP_MARGIN+itemHeight;
			}else{
				// Item i starts TOP_MARGIN + i * (height + V_OFFSET) below the top, which assumes
				// uniform item heights; with height 100 the items sit at -20, -140 and -260, and
				// three items give contentHeight 20+100+120+120+15 = 375.
				itemTopLeft.y -= itemHeight * i + i*SHOP_ITEM_V_OFFSET + SHOP_SCROLL_AREA_TOP_MARGIN;
				contentHeight += itemHeight + SHOP_ITEM_V_OFFSET;
			}

			shopListItem.transform.position = itemTopLeft;
			shopListItem.transform.parent = container.transform;
		}
		contentHeight += SHOP_SCROLL_AREA_BOTTOM_MARGIN;

		contentSizes.Add (nameOfContainer, contentHeight);

		if (!initialized) {
			initialized = true;
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException if initData has not run for this name since the last resetData.
	/// </summary>
	public List<GameObject> getShopListItems(string containerName){
		return shopListItems[containerName];
	}

	/// <summary>
	/// Matches the exact runtime type, so subclasses and other objects are left untouched; offsets
	/// are subtracted, and a collider centre moves by half of them.
	/// </summary>
	public static void setOffset(UnityEngine.Object obj, float _xOffset, float _yOffset){
		if (obj.GetType() == typeof(GameObject)){
			GameObject gameObject = (GameObject) obj;
			gameObject.transform.position = new Vector3(gameObject.transform.position.x - _xOffset, gameObject.transform.position.y - _yOffset, gameObject.transform.position.z);
		} else if (obj.GetType() == typeof(BoxCollider)){
			BoxCollider boxCollider = (BoxCollider) obj;
			boxCollider.center = new Vector3(boxCollider.center.x - _xOffset/2, boxCollider.center.y - _yOffset/2, boxCollider.center.z);
		} else if (obj.GetType() == typeof(Transform)){
			Transform transform = (Transform) obj;
			transform.position = new Vector3(transform.position.x - _xOffset, transform.position.y - _yOffset, transform.position.z);
		}
		
	}

	public static void setRelativeSize(BoxCollider obj, float _xValue, float _yValue){
		obj.size = new Vector3(obj.size.x + _xValue, obj.size.y + _yValue, obj.size.z);
	}

	public static void setRelativeSize(tk2dSlicedSprite obj, float _xValue, float _yValue){
		obj.dimensions = new Vector2(obj.dimensions.x + _xValue, obj.dimensions.y + _yValue);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
