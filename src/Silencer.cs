using UnityEngine;

//added ability to have a silencer that stops the extinction, should be attached to the main parent, not on the particle system, but rather
//attached to the namesake of where it is and is there to prevent destruction on null parents oposed to destruction effects on parent score
public class Silencer : MonoBehaviour {
	public bool LetThrouhProjectiles;
}
