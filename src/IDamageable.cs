// Something the 2D hit tests (check2Dcollision) can damage: it takes hits, tells its screen position
// and the damage it deals when it rams the player.
using UnityEngine;

public interface IDamageable<T> {
	void hit(T dmg);
	Vector2 getScreenPos();
	float getCollisionDamage();
	bool isActive();
	void stopCollide();
}
