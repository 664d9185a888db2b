// What the explosion pools in CommonScript size and read back: implemented by the explosion effects
// (_2DExplosion, HTExplosion).
using UnityEngine;

public interface Explosion {
	void setSize(Vector3 size);
	Vector3 getSize();
}
