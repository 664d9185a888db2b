/*
 * Runs an endless-looking row of equipment-category buttons inside a snapping scroll area. Start
 * clones the button set twice, lays left copies, originals and right copies out in one row spaced
 * by verticalSpace, tags each with its inventory type, content name and row index, and hands the
 * row and its snap points to the parent ScrollableAreaWithSnap. It also pushes the Content_0 and
 * Content_2 originals one step outward so they can slide in later. animateArrivalOfButtons slides
 * them back, setAnimationsOutWithSnappedItem then animateLeavingOfButtons push a chosen button's
 * two neighbours outward, and Update eases whichever animation is active.
 */
using UnityEngine;

public class InfiniteDraggableButtonsList : MonoBehaviour {
	
	private tk2dUIItem[] leftCopyDraggableItems;
	private tk2dUIItem[] rightCopyDraggableItems;
	public tk2dUIItem[] draggableItems;
	private ScrollableAreaWithSnap parentObject;
	
	/// <summary>
	/// Horizontal spacing between buttons in world units, used both for layout and as the slide
	/// distance.
	/// </summary>
	public int verticalSpace; 
	
	/// <summary>
	/// Row order is left copies, then originals, then right copies; each item's index here is
	/// stored as its optional data 2.
	/// </summary>
	private tk2dUIItem[] allDraggableItems;
	
	private float[] animationsInX;
	private float[] animationsOutX;
	
	private Collider viewPort;
	private float viewPortWidth;
	
	private float allItemsW;
	
	private Vector3[] backupPositions;
	
	[HideInInspector]
	public bool animatingArrival = false;
	private bool animatingLeaving = false;
	
	/// <summary>
	/// Snap x for each row slot: the item's x plus half its collider width, truncated to int.
	/// </summary>
	private int[] snapPoints;
	
	
	private tk2dUIItem[] itemsToAnimateOut;
	
	/// <summary>
	/// Arrival targets are worked out only on the first arrival, from the pushed-out start
	/// positions.
	/// </summary>
	private bool animationInInitialized = false;
	private bool animationOutInitialized = false;
	
	// Use this for initialization
	void Start () {
		animationsInX = new float[2];
		animationsOutX = new float[2];
		// The row is only built under a parent, since the scroll area and the viewport collider
		// live on it.
		if(transform.parent){
			
			allItemsW = 0;
			
			parentObject = transform.parent.gameObject.GetComponent<ScrollableAreaWithSnap>();
			
			viewPortWidth = transform.parent.gameObject.GetComponent<Collider>().bounds.size.x;
			
			int totalItems = draggableItems.Length * 3;
			
			float viewPortSide = viewPortWidth/2f;
			
			leftCopyDraggableItems = new tk2dUIItem[draggableItems.Length];
			rightCopyDraggableItems = new tk2dUIItem[draggableItems.Length];
			
			for(int i = 0; i < draggableItems.Length; i++){
				
				allItemsW += verticalSpace;
				
				draggableItems[i].transform.parent = null;
				
				leftCopyDraggableItems[i] = (tk2dUIItem)Instantiate(draggableItems[i]);
				rightCopyDraggableItems[i] = (tk2dUIItem)Instantiate(draggableItems[i]);
				
				
				// Each button and both its copies get the same inventory type and content name;
				// buttons with other names get neither.
				switch(draggableItems[i].name){
					case "Armor_button":
						draggableItems[i].setOptionalData(X.InventoryItemType.Armor);
						leftCopyDraggableItems[i].setOptionalData(X.InventoryItemType.Armor);
						rightCopyDraggableItems[i].setOptionalData(X.InventoryItemType.Armor);
						
						draggableItems[i].setOptionalData3("Content_0");
                        leftCopyDraggableItems[i].setOptionalData3("Content_0");
                        rightCopyDraggableItems[i].setOptionalData3("Content_0");
						break;
					case "Shields_button":
						
						draggableItems[i].setOptionalData(X.InventoryItemType.Shield);
                        leftCopyDraggableItems[i].setOptionalData(X.InventoryItemType.Shield);
                        rightCopyDraggableItems[i].setOptionalData(X.InventoryItemType.Shield);
						
						draggableItems[i].setOptionalData3("Content_2");
                        leftCopyDraggableItems[i].setOptionalData3("Content_2");
                        rightCopyDraggableItems[i].setOptionalData3("Content_2");
						break;
					case "Weapons_button":
						
						draggableItems[i].setOptionalData(X.InventoryItemType.WeaponPrimary);
                        leftCopyDraggableItems[i].setOptionalData(X.InventoryItemType.WeaponPrimary);
                        rightCopyDraggableItems[i].setOptionalData(X.InventoryItemType.WeaponPrimary);
						
						draggableItems[i].setOptionalData3("Content_1");
                        leftCopyDraggableItems[i].setOptionalData3("Content_1");
                        rightCopyDraggableItems[i].setOptionalData3("Content_1");
						break;
					case "Mods_button":
						
						draggableItems[i].setOptionalData(X.InventoryItemType.Mods);
                        leftCopyDraggableItems[i].setOptionalData(X.InventoryItemType.Mods);
                        rightCopyDraggableItems[i].setOptionalData(X.InventoryItemType.Mods);
						
						draggableItems[i].setOptionalData3("Content_3");
                        leftCopyDraggableItems[i].setOptionalData3("Content_3");
                        rightCopyDraggableItems[i].setOptionalData3("Content_3");
						break;
				}
			}
			
			float allDraggabbleW = 0;
			
			
			allDraggableItems = new tk2dUIItem[totalItems];
			snapPoints = new int[allDraggableItems.Length];
			backupPositions = new Vector3[allDraggableItems.Length];
			// With four buttons and verticalSpace 100, slots 0-3 hold left copies at x 0 to 300,
			// slots 4-7 the originals at 400 to 700, and slots 8-11 right copies at 800 to 1100;
			// an 80-wide collider makes slot 4 snap at 440.
			for(int i = 0; i < allDraggableItems.Length; i++){
				
				if(i < draggableItems.Length)
					allDraggableItems[i] = leftCopyDraggableItems[i];
				
				if(i >= draggableItems.Length && i < draggableItems.Length * 2)
					allDraggableItems[i] = draggableItems[i - draggableItems.Length];
				
				if(i >= draggableItems.Length * 2)
					allDraggableItems[i] = rightCopyDraggableItems[i - (draggableItems.Length * 2)];
				
				
				allDraggableItems[i].transform.parent = gameObject.transform;
				allDraggableItems[i].transform.position = new Vector3(allDraggabbleW + (i * verticalSpace), allDraggableItems[i].transform.position.y ,allDraggableItems[i].transform.position.z);
				
				snapPoints[i] = (int)(allDraggableItems[i].transform.position.x + allDraggableItems[i].GetComponent<Collider>().bounds.size.x/2f);
				
				allDraggableItems[i].setOptionalData2(i);
			}
			
			// Content_0 starts one step left and Content_2 one step right of its slot; snap points
			// were taken before this shift, so they still mark the home slots.
			for(int i = 0; i < draggableItems.Length; i++){
				if(((string)draggableItems[i].getOptionalData3()).Equals("Content_0")){
					draggableItems[i].transform.position = new Vector3(draggableItems[i].transform.position.x - verticalSpace,draggableItems[i].transform.position.y,draggableItems[i].transform.position.z);
				}else if(((string)draggableItems[i].getOptionalData3()).Equals("Content_2")){
					draggableItems[i].transform.position = new Vector3(draggableItems[i].transform.position.x + verticalSpace,draggableItems[i].transform.position.y,draggableItems[i].transform.position.z);
				}
			}
			
			parentObject.setSnapPoints(snapPoints);
			parentObject.setItemsInScroll(allDraggableItems);
			parentObject.setItemsSpace(verticalSpace);
		}
		
		// Scroll starts halfway along the row, where the original set sits.
		parentObject.SetScrollPercentWithoutEvent(0.5f);
		setEnabledSwipe(false);
	}
	/// <summary>
	/// Swipe scrolling is always turned off here; val only decides whether force buttons are
	/// allowed.
	/// </summary>
	public void setEnabledSwipe(bool val){
		parentObject.disableSwipeScrolling = true;
		parentObject.allowSwipeScrolling = false;
		parentObject.allowForceButtons = val;
	}
	
	public ScrollableAreaWithSnap getScrollableAreaWithSnap(){
		return parentObject;
	}
	
	 private void OnDisable(){
    }
   
	/// <summary>
	/// Clears both animation flags on re-enable, leaving buttons wherever they last stopped.
	/// </summary>
	void OnEnable(){
		animatingArrival = false;
		animatingLeaving = false;
	}
	
	/// <summary>
	/// Picks the items in the slots either side of theItem, so theItem's index must lie between 1
	/// and the row length minus 2. Must run before animateLeavingOfButtons, which reads these two
	/// items.
	/// </summary>
	public void setAnimationsOutWithSnappedItem(tk2dUIItem theItem){
		int theItemSnapIndex = (int)theItem.getOptionalData2();
		
		itemsToAnimateOut = new tk2dUIItem[2];
		itemsToAnimateOut[0] = allDraggableItems[theItemSnapIndex - 1];
		itemsToAnimateOut[1] = allDraggableItems[theItemSnapIndex + 1];
	}
	
	//Called by the NAV BAR so that the Graphics get animated in.
	public void animateArrivalOfButtons(){
		animatingArrival = true;
		animatingLeaving = false;
		
		// Targets undo the one-step shift from Start; the flag keeps later calls from recomputing
		// them from already-moved positions.
		if(!animationInInitialized){
			for(int i = 0; i < draggableItems.Length; i++){
				if(((string)draggableItems[i].getOptionalData3()).Equals("Content_0")){
					animationsInX[0] = draggableItems[i].transform.position.x + verticalSpace;
				}else if(((string)draggableItems[i].getOptionalData3()).Equals("Content_2")){
					animationsInX[1] = draggableItems[i].transform.position.x - verticalSpace;
				}
			}
		}
		animationInInitialized = true;
	}
	
	/// <summary>
	/// Targets are one step outward from where the neighbours are now, the left one leftward and
	/// the right one rightward.
	/// </summary>
	public void animateLeavingOfButtons(){
		animatingArrival = false;
		animatingLeaving = true;
		
		animationsOutX[0] = itemsToAnimateOut[0].transform.position.x - verticalSpace;
		animationsOutX[1] = itemsToAnimateOut[1].transform.position.x + verticalSpace;
	}
	
	/// <summary>
	/// Both animations ease with Lerp at rate deltaTime*5: at 60 frames per second about 8% of the
	/// remaining gap closes each frame. Only the Content_0 button or the left neighbour is checked;
	/// once it is within 1.5 units both flags drop and its partner stops where it is.
	/// </summary>
	void Update(){
		if(animatingArrival){
			for(int i = 0; i < draggableItems.Length; i++){
				if(((string)draggableItems[i].getOptionalData3()).Equals("Content_0")){
					float xtolerp = Mathf.Lerp(draggableItems[i].transform.position.x,animationsInX[0],Time.deltaTime * 5f);
					
					if(Mathf.Abs(animationsInX[0]- xtolerp) < 1.5f){
						animatingArrival = false;
				        animatingLeaving = false;
					}
					
					draggableItems[i].transform.position = new Vector3(xtolerp, draggableItems[i].transform.position.y, draggableItems[i].transform.position.z);	
					
				}else if(((string)draggableItems[i].getOptionalData3()).Equals("Content_2")){
					draggableItems[i].transform.position = new Vector3(Mathf.Lerp(draggableItems[i].transform.position.x,animationsInX[1],Time.deltaTime * 5f), draggableItems[i].transform.position.y, draggableItems[i].transform.position.z);	
				}
			}
		}else if(animatingLeaving){

			float xtolerp = Mathf.Lerp(itemsToAnimateOut[0].transform.position.x,animationsOutX[0],Time.deltaTime * 5f);
					
			if(Mathf.Abs(animationsOutX[0]- xtolerp) < 1.5f){
				animatingArrival = false;
			    animatingLeaving = false;
			}
				
			itemsToAnimateOut[0].transform.position = new Vector3(xtolerp, itemsToAnimateOut[0].transform.position.y, itemsToAnimateOut[0].transform.position.z);		
			itemsToAnimateOut[1].transform.position = new Vector3(Mathf.Lerp(itemsToAnimateOut[1].transform.position.x,animationsOutX[1],Time.deltaTime * 5f) , itemsToAnimateOut[1].transform.position.y, itemsToAnimateOut[1].transform.position.z);
		}
	}
}
