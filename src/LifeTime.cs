// How long a wave's enemy stays: SCREEN leaves the scene once it has been on screen and flown off it,
// LEVEL stays until it is destroyed.
public enum LifeTime {
	SCREEN,
	LEVEL
}
