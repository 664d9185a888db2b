/*
 * Lays out and shows one dialog bubble. setData picks the left or right orientation and parents
 * the content under the matching slide-in Animator, and setText and setName size the sliced
 * backgrounds to fit the text. When animate's slide-in ends, the item either asks the manager for
 * the close button (on the last item) or shows the continue prompt. setName reads
 * data.orientation, so setData must run before it.
 */
using System.Collections;
using UnityEngine;

public class DialogItem : MonoBehaviour
{

	public tk2dSprite faceImg;
	public tk2dTextMesh text;
	public tk2dSlicedSprite textBg;
	public tk2dTextMesh continueText;
	public GameObject content;
	public GameObject face;
	public tk2dSlicedSprite nameBg;
	public Animator fromLeftAnimation;
	public Animator fromRightAnimation;
	public tk2dTextMesh name;
	private DialogManager.DialogItemData data;
	public DialogManager manager;
	private Bounds estimatedBoundsForString;
	public static float VERTICAL_OFFSET = 40;
	private bool wasShown = false;

	void Start () {}
		
	void Update () {}
		
	public void setText(string _text) {
		text.text = _text;
		estimatedBoundsForString = text.GetEstimatedMeshBoundsForString (_text);
		// Adds the height of the background's bottom border, plus 15 above and 15 below the text.
		float bgtopOffset = textBg.CurrentSprite.GetBounds ().size.y * textBg.borderBottom;
		float paddings = 15;
		textBg.dimensions = new Vector2(textBg.dimensions.x, estimatedBoundsForString.size.y + paddings*2 + bgtopOffset);
		// The prompt text is loaded and hidden only if the bubble had not finished showing;
		// wasShown is then cleared for the new text.
		if (!wasShown) {
			continueText.text = LocalizationManager.i.GetText(LString.TAP);
			continueText.gameObject.SetActive(false);		
		}
		wasShown = false;
	}
		
	public void setName(string _name) {
		name.text = _name;
		float xOffset = nameBg.CurrentSprite.GetBounds ().size.x * nameBg.borderLeft;
		float xOffset1 = nameBg.CurrentSprite.GetBounds ().size.x * nameBg.borderRight;
		float estWidth = name.GetEstimatedMeshBoundsForString (name.text).size.x;
		// The name background's width is the text width plus 20 plus both border widths. The name
		// is then placed that far inward from the background's pivot: to the right for Left, to
		// the left otherwise.
		nameBg.dimensions = new Vector2 (estWidth + 20 + xOffset + xOffset1, nameBg.dimensions.y);
		if (data.orientation == DialogManager.DialogOrientation.Left) {
			name.transform.position = new Vector3(nameBg.transform.position.x + estWidth*0.5f + xOffset + 20, name.transform.position.y, name.transform.position.z);
		} else {
			name.transform.position = new Vector3(nameBg.transform.position.x - estWidth*0.5f - xOffset1 - 20, name.transform.position.y, name.transform.position.z);
		}
	}
		
	public void setData(DialogManager.DialogItemData _data) {
		data = _data;
		if (data.orientation == DialogManager.DialogOrientation.Left) {
			content.transform.parent = fromLeftAnimation.gameObject.transform;
			// The Animator object is disabled so nothing plays until animate enables it.
			fromLeftAnimation.gameObject.SetActive(false);
		} else {
			// Right-side bubbles mirror the name and face on x and move the text left by the face
			// collider width less 10.
			name.transform.localScale = new Vector3 (-1, name.transform.localScale.y, name.transform.localScale.z);
			face.transform.localScale = new Vector3 (-1, face.transform.localScale.y, face.transform.localScale.z);
			text.transform.localPosition = new Vector3 (text.transform.localPosition.x - faceImg.gameObject.GetComponent<BoxCollider> ().bounds.size.x + 10, text.transform.localPosition.y, text.transform.localPosition.z);
				
			content.transform.parent = fromRightAnimation.gameObject.transform;
			fromRightAnimation.gameObject.SetActive(false);
		}
	}
		
	public void animate() {
		Debug.Log ("animate");
		if (data.orientation == DialogManager.DialogOrientation.Left) {
			fromLeftAnimation.gameObject.SetActive(true);
			StartCoroutine(checkForAnimationEnd(fromLeftAnimation.gameObject));			
		} else {
			fromRightAnimation.gameObject.SetActive(true);
			StartCoroutine(checkForAnimationEnd(fromRightAnimation.gameObject));
		}	
	}

	private IEnumerator checkForAnimationEnd(GameObject animationParentObject)
	{
		// Polls every 0.1 s until layer 0 reaches normalizedTime 1, then waits another half
		// second.
		while (animationParentObject.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime < 1f) {
			yield return new WaitForSeconds(0.1f);		
		}

		yield return new WaitForSeconds (0.5f);

		if (data.nextItem == null) {
			if (manager != null) {
				manager.showCloseButton();
			}
		} else if(!wasShown) {
			continueText.gameObject.SetActive(true);
		}
		wasShown = true;
	}

	public void hideContinueText() {
		continueText.gameObject.SetActive(false);
		wasShown = true;
	}
		
	public bool wasDialogShown() {
		return wasShown;
	}

		
	public void setFace(string spriteName) {
		faceImg.SetSprite (spriteName);
	}
		
	public float getHeight() {
		float height = 0;
		// Takes the taller of the text background plus 45 and the face collider, then adds
		// VERTICAL_OFFSET: a background of 100 and a face of 80 give 145 + 40 = 185.
		if (textBg.dimensions.y > faceImg.gameObject.GetComponent<BoxCollider> ().size.y) {
			height = textBg.dimensions.y + 45;
		} else {
			height = faceImg.gameObject.GetComponent<BoxCollider> ().size.y;
		}
		return height + VERTICAL_OFFSET;
	}
}
