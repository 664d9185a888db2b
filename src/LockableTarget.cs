/*
 * Marks a part that the player's lock-on may aim at. The boss scripts switch the component on while
 * the part may be locked on and off while it may not.
 */
using UnityEngine;

public class LockableTarget : MonoBehaviour {
}
