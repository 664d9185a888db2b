/*
 * Empty MonoBehaviour; adding it gives its object no behaviour.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

}
