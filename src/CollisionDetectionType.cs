// How check2Dcollision tests hits: by the damage script's screen position, by the mesh rectangle, or as the player.
public enum CollisionDetectionType {
	POSITION,
	COLLIDER,
	PLAYER
}
