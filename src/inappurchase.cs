using UnityEngine;

public class inappurchase : MonoBehaviour {

	// The car the player chose; the car shop is not part of this project.
	public static int count = 0;
}
