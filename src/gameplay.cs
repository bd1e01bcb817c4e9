/*
 * Runs one parking level. At start it activates the selected car, its camera and the parking
 * target for the current level argument. Each frame it counts down a 300-second timer, shows the
 * coin total and reacts to static flags raised by collision code. A completion pays coins into the
 * "Totalscore" preference according to time left, marks the level done and, after a delay, shows
 * the success canvas. A ground hit, running out of time or health below 10 shows the failure
 * canvas, and button handlers pause, resume, restart, leave or advance through the level manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using MadLevelManager;


public class gameplay : MonoBehaviour {


	private int totalscore;
	public Text txtscore;
	public Text successScore;
	public Canvas success;
	public Canvas failed;
	public Canvas paused;
	/// <summary>
	/// Static so collision code can raise it. Update clears it after handling, and Start resets it
	/// because a static value outlives scene reloads.
	/// </summary>
	public static bool levelComplete = false;
	/// <summary>
	/// Set only by MarkLevelCompleted; WaitForAnimation uses it to choose between advancing and
	/// returning to level selection.
	/// </summary>
	public bool completed = false;
	public float health  = 100f;
	private bool park = false;
    public GameObject[] playerCars;
    public GameObject[] Carcameras;
    public Canvas ScoreAndTime;
	public bool scoreMinus;
    public GameObject[] locations;

    public GameObject[] parkings;
    public AudioClip otherClip;
    public bool NextLevelRewardVideo;
    public GameObject CarControls;
    public Text TxtTimer;
    public GameObject civilian;
    /// <summary>
    /// Seconds remaining, read by both the completion bonus tiers and the time-out failure check.
    /// </summary>
    float myTimer = 300f;
    float newTimer = 1f;
    /// <summary>
    /// Set on completion so the countdown stops changing after the bonus is paid.
    /// </summary>
    bool stoptimer;

    void Start () 
	{
        CarControls.SetActive(true);
		levelComplete = false;
		
		Screen.orientation = ScreenOrientation.Landscape;
		Time.timeScale = 1;
		totalscore = PlayerPrefs.GetInt("Totalscore");
        // Each canvas starts hidden, so only an outcome or the pause button later shows one.
        success = success.GetComponent<Canvas>();
		success.enabled = false;
		paused = paused.GetComponent<Canvas>();
        paused.enabled = false;
        failed = failed.GetComponent<Canvas>();
        failed.enabled = false;
		ScoreAndTime = ScoreAndTime.GetComponent<Canvas>();
     
        // for disabling all the game objects and enabling the requird ones according to the level
        for (int i = 0; i < parkings.Length; i++)
        {
            parkings[i].SetActive(false);
        }
        // Carcameras is indexed with playerCars.Length, so it needs at least as many entries as
        // playerCars.
        for (int i = 0; i < playerCars.Length; i++)
        {
            playerCars[i].SetActive(false);
            Carcameras[i].SetActive(false);
        }
        // inappurchase.count picks the car and must be a valid index into both playerCars and
        // Carcameras.
        playerCars[inappurchase.count].SetActive(true);
        Carcameras[inappurchase.count].SetActive(true);

        // "L1" keeps the car's scene position and uses parkings[0]. "Ln" for n from 2 to 12 moves
        // the car to locations[n-2] and enables parkings[n-1]; for example, "L5" uses locations[3]
        // and parkings[4]. An argument matching none leaves every parking disabled.
        if (MadLevel.arguments == "L1")
        {
            parkings[0].SetActive(true);
        }
        if (MadLevel.arguments == "L2")
        {
            parkings[1].SetActive(true);

            playerCars[inappurchase.count].transform.position = locations[0].transform.position;
        }
        if (MadLevel.arguments == "L3")
        {
            parkings[2].SetActive(true);
            playerCars[inappurchase.count].transform.position = locations[1].transform.position;
        }
        if (MadLevel.arguments == "L4")
        {
            parkings[3].SetActive(true);
            playerCars[inappurchase.count].transform.position = locations[2].transform.position;
        }
        if (MadLevel.arguments == "L5")
        {
            playerCars[inappurchase.count].transform.position = locations[3].transform.position;
            parkings[4].SetActive(true);

        }
        if (MadLevel.arguments == "L6")
        {
            playerCars[inappurchase.count].transform.position = locations[4].transform.position;
            parkings[5].SetActive(true);
            // Only this level also turns the car 90 degrees about its vertical axis.
            playerCars[inappurchase.count].transform.Rotate(0, 90, 0);
        }
        if (MadLevel.arguments == "L7")
        {
            playerCars[inappurchase.count].transform.position = locations[5].transform.position;
            parkings[6].SetActive(true);
        }
        if (MadLevel.arguments == "L8")
        {
            playerCars[inappurchase.count].transform.position = locations[6].transform.position;
            parkings[7].SetActive(true);
        }
        if (MadLevel.arguments == "L9")
        {
            playerCars[inappurchase.count].transform.position = locations[7].transform.position;
            parkings[8].SetActive(true);
        }
        if (MadLevel.arguments == "L10")
        {
            playerCars[inappurchase.count].transform.position = locations[8].transform.position;
            parkings[9].SetActive(true);
        }
        if (MadLevel.arguments == "L11")
        {
            playerCars[inappurchase.count].transform.position = locations[9].transform.position;
            parkings[10].SetActive(true);
        }
        if (MadLevel.arguments == "L12")
        {
            playerCars[inappurchase.count].transform.position = locations[10].transform.position;
            parkings[11].SetActive(true);
        }
    }

    void Update() 
	{
		// Re-read every frame so both labels show awards written later in this method.
		totalscore = PlayerPrefs.GetInt("Totalscore");  // total sccore in form of coins

		txtscore.text = totalscore.ToString();
		successScore.text = totalscore.ToString();

		// The flag is cleared at the end of this block, so each completion pays its bonus once.
		if (levelComplete) 
		{
            stoptimer = true;
			MarkLevelCompleted ();		
			StartCoroutine (successwind ());
            CarControls.SetActive(false);
            // Bonus tiers by seconds left: above 130 pays 1500, above 110 pays 1300, above 90 pays
            // 1200, above 70 pays 1000, otherwise 800. Finishing with 120 seconds left therefore
            // adds 1300.
            if (myTimer > 130)
            {
                totalscore = PlayerPrefs.GetInt("Totalscore");
                PlayerPrefs.SetInt("Totalscore", totalscore + 1500);
            }
            else if (myTimer > 110)
            {
                int totalscore = PlayerPrefs.GetInt("Totalscore");
                PlayerPrefs.SetInt("Totalscore", totalscore + 1300);
            }
            else if (myTimer > 90)
            {
                int totalscore = PlayerPrefs.GetInt("Totalscore");
                PlayerPrefs.SetInt("Totalscore", totalscore + 1200);
            }
            else if (myTimer > 70)
            {
                int totalscore = PlayerPrefs.GetInt("Totalscore");
                PlayerPrefs.SetInt("Totalscore", totalscore + 1000);
            }
            else
            {
                int totalscore = PlayerPrefs.GetInt("Totalscore");
                PlayerPrefs.SetInt("Totalscore", totalscore + 800);
            }

            levelComplete = false;
		}

		// Clearing the static flag means each ground hit is handled once; neither the timer nor
		// timeScale is touched here.
		if (Parking.missionFailed == true) 
		{
            CarControls.SetActive(false);
			failed.enabled = true;
            Parking.missionFailed = false;
		}

        // Handled once, then cleared; it only raises NextLevelRewardVideo and hides the controls.
        if (Parking.watchVideoCanvasTrig)
        {
            NextLevelRewardVideo = true;
            CarControls.SetActive(false);
            Parking.watchVideoCanvasTrig = false;
        }

        if (!stoptimer)
        {
            // While timeScale is 0 (paused or failed), deltaTime is 0, so the countdown stops as
            // well.
            myTimer -= Time.deltaTime;
        }

        int timerInt = Mathf.FloorToInt(myTimer);
        TxtTimer.text = timerInt.ToString();
        // A success canvas already showing blocks a late time-out failure; timeScale 0 then halts
        // physics and scaled-time waits.
        if (myTimer < 0 && !success.enabled)
        {
            failed.enabled = true;
            Time.timeScale = 0;
        }


        // Each raise of scoreMinus removes 20 health once. Starting at 100, four hits leave 20,
        // and the fifth brings it to 0, below the failure threshold of 10.
        if (scoreMinus == true)
        {
            health = health - 20;
            scoreMinus = false;
        }

        if (health < 10 && !success.enabled)
        {
            failed.enabled = true;
            Time.timeScale = 0;
        }
    }

    // function for calling the next level
    public void nextlevel()
	{
        Parking.missionFailed = false;
        // The ad call and hiding the success canvas happen at once, while loading waits 2 seconds
        // in the coroutine.
        allAds.adMobIntWithUnity();
        StartCoroutine(WaitForAnimation());
		success.enabled = false;
	}

	public void CamSwitch()
	{
		VehicleCamera.camSwitchTrig = true;
	}

	// function for restarting the current level
	public void Restart()
	{
        allAds.adMobIntWithUnity();
        // Reloads the active scene so Start runs again and rebuilds the level from the same
        // argument.
        Application.LoadLevel(Application.loadedLevel);
        failed.enabled = false;
	}
	
	public void Resume()
	{
		Time.timeScale = 1;
		paused.enabled = false;
	}
	
	public void pause()
	{
        paused.enabled = true;
		// Timescale 0 freezes the countdown and scaled waits until Resume restores 1.
		Time.timeScale = 0;
	}

	//function for loading the mainscreen
	public void mainmenu()
	{
        Application.LoadLevel("mainmenu");
	}
	
	
	//function to rate this game
	public void rateus()
	{
		// Opens the store listing through the market URI scheme with the package name held by
		// allAds.
		Application.OpenURL ("market://details?id="+allAds.PACKAGE_NAME);
	}

    public void BellBtn()
    {
        AudioSource.PlayClipAtPoint(otherClip, transform.position);
        // The coroutine is started by its name string, so renaming EnableCivilian requires
        // changing this literal too.
        StartCoroutine("EnableCivilian");
    }

    /// <summary>
    /// Waits one scaled second, then shows success only if no failure canvas appeared meanwhile,
    /// and in either case freezes the selected car's rigidbody.
    /// </summary>
    IEnumerator successwind()
	{
		yield return new WaitForSeconds (1f);	
		if (failed.enabled == false) 
		{
			success.enabled = true;	
		}
		playerCars[inappurchase.count].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
	}

	IEnumerator EnableCivilian()
	{
		// The civilian comes out once the horn clip has played.
		yield return new WaitForSeconds (otherClip.length);
		civilian.SetActive(true);
	}

	private void MarkLevelCompleted()
	{
		// Stores completion in the level manager's profile under the current level name,
		// independent of this scene's state.
		MadLevelProfile.SetCompleted(MadLevel.currentLevelName, true);
		completed = true;
	}
	
	private IEnumerator WaitForAnimation()
	{
		// Scaled time, so this wait does not finish while timeScale is 0.
		yield return new WaitForSeconds(2f);
		
		if (completed)
		{
			// An extension continuation is tried first, then the next level in the group,
			// otherwise the level select screen.
			if (MadLevel.hasExtension && MadLevel.CanContinue())
			{
				MadLevel.Continue();
			} 
			else if (MadLevel.HasNextInGroup(MadLevel.Type.Level))
			{
                MadLevel.LoadNextInGroup(MadLevel.Type.Level);
			} 
			else 
			{
				LoadLevelSelectScreen();
			}
		}
		else
		{
            LoadLevelSelectScreen();
		}
	}
	
	/// <summary>
	/// Prefers a level named "MainLevel". Otherwise it loads the lowest-order level of type Other
	/// in the current group, and logs an error when there is none.
	/// </summary>
	public void LoadLevelSelectScreen()
	{
		// try to use main level
		if (MadLevel.activeConfiguration.FindLevelByName("MainLevel") != null)
		{
			MadLevel.LoadLevelByName("MainLevel");
			return;
		}
		string groupName = MadLevel.currentGroupName;
		MadLevelConfiguration.Group group = MadLevel.activeConfiguration.FindGroupByName(groupName);
		
		// find first real level
		var levels = MadLevel.activeConfiguration.levels
			.Where(level => level.groupId == group.id && level.type == MadLevel.Type.Other)
				.OrderBy(level => level.order);
		var startLevel = levels.FirstOrDefault();
		
		if (startLevel != null)
		{
			MadLevel.LoadLevelByName(startLevel.name);
		} 
		else 
		{
			Debug.LogError("Cannot found level to get back to :-(");
		}
	}
}
