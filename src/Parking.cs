/*
 * Ends a parking attempt on collision: touching "Ground" flags failure and touching "Place1" flags
 * level completion. Both are static flags that the level controller reads and clears.
 */
using UnityEngine;

public class Parking : MonoBehaviour {

    public static int i = 0;
    public static bool missionFailed;
    public bool countFalse;
    public static bool watchVideoCanvasTrig;

    void Start () {}

    void Update () {}

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Ground")
        {
            missionFailed = true;
        }
        if (col.gameObject.tag == "Place1")
        {
            gameplay.levelComplete = true;
            // Disabling the target stops a second contact from raising completion again.
            col.gameObject.SetActive(false);
        }
    }

}
