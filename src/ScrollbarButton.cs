/*
 * Fades a clipped sprite's glow in or out. Start records its colour at full and zero alpha,
 * showGlow and hideGlow pick the target, and Update eases toward it.
 */
using UnityEngine;

public class ScrollbarButton : MonoBehaviour {
	enum Revealing {
		showing,
		hiding,
		idle
	}
	
	public tk2dClippedSprite glow;
	
	private Color baseColor;
	private Color fullyTransparentColor;
	private Revealing glowRevealing;
	void Start () {
		baseColor = new Color(glow.color.r,glow.color.g,glow.color.b,1f);
		fullyTransparentColor = new Color(glow.color.r,glow.color.g,glow.color.b,0f);
		glowRevealing = Revealing.idle;
	}
	

	void Update () {
		if (glowRevealing == Revealing.showing) {
			// Each frame closes 7.3*deltaTime of the gap, about 12% at 60 fps.
			glow.color = Color.Lerp(glow.color, baseColor, 7.3f * Time.deltaTime);
		}
		else if (glowRevealing == Revealing.hiding) {
			glow.color = Color.Lerp(glow.color, fullyTransparentColor, 7.3f * Time.deltaTime);
		}
	}
	public void showGlow() {
		glowRevealing = Revealing.showing;
	}
	public void hideGlow() {
		glowRevealing = Revealing.hiding;
	}
}
