// Which time scale of CommonScript an effect follows.
public enum ScaleType {
	GAME,
	PLAYER
}
