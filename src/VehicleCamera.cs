using UnityEngine;

public class VehicleCamera : MonoBehaviour {

	public static bool camSwitchTrig;
	public Transform[] cameraSwitchView;
	private int currentView = 0;

	void Update()
	{
		// gameplay.CamSwitch sets the trigger; the active camera moves to its next view point.
		if (camSwitchTrig)
		{
			currentView = (currentView + 1) % cameraSwitchView.Length;
			transform.position = cameraSwitchView[currentView].position;
			camSwitchTrig = false;
		}
	}
}
