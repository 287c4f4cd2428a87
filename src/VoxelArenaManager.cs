/*
 * Runs an arena match. It reads mode settings from PlayerPrefs, creates a fixed pool of hidden
 * opponent cars and, on a repeating timer, moves a random inactive car to a random spawn point
 * until maxOpponents are out. VoxelDamageManager reports damage, kills and recycling back here,
 * and these reports update the score, the kill counter, the player health slider and the flashing
 * labels. Dead opponents are reset, parked at inactivePosition and become available again, and
 * currentOpponentCount tracks how many cars are out. totalDamage holds the damage score or, in
 * tank run, the cash collected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class VoxelArenaManager : MonoBehaviour {


	public VoxelDamageManager vdmPlayer;
    public Slider playerSlider;

    [Header("Leaderboards")]
    public string leaderboardID;


    [Header("UI Variables")]
	public Text oppCounterLabel;
	public Text dmgCounterLabel;

	public GameObject redTextLabel;
	public GameObject greenTextLabel;
	Text redText;
	Text greenText;

    public Text scoreLabel;
    public MiniMap minimap;

    [Header("Transforms")]
    public Transform spawnPositionsParent;
    public Transform inactivePosition;
    public Transform[] spawnPositions;
    public Transform[] allAiTransforms;
    /// <summary>
    /// inactiveAiTransforms starts as the whole pool in PoolAllCars. ActivateOpponents then
    /// rebuilds it from each car's isActive flag on every call, and that call is also the only
    /// place activeAiTransforms is written.
    /// </summary>
    public Transform[] activeAiTransforms;
    public Transform[] inactiveAiTransforms;

    [Header("Opponent Debug")]
    public int deadOpponentCount; // Deaths
    public int currentOpponentCount; //Spawned opponent at once
    public int totalDamage;
    /// <summary>
    /// Holds the raw PlayerPrefs string. Only the exact value "Yes" turns on special behaviour,
    /// here in Start, in PoolAllCars and in UpdateScore.
    /// </summary>
    string isItSpecial;
	public bool isItWar;
    public bool isItTank;
    public bool isTankRun;
    bool isTankSpawned;

	[Header("Wave Config")]
    public int totalWaves = 3;
    public int currentWave = 1;
    public int maxOpponents = 3;
    public int maxPoolSize = 15;
    public float spawnDelay = 10.0f;

	// Use this for initialization
	void Start () {
		scoreLabel.gameObject.AddComponent<Shadow>();

        isItSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");
        if (isItSpecial == "Yes") {
            //Tank run configs
            isItTank = true;
        }

        int prefsSpawnDelay = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar");
        // A stored value of 0 or less, or a missing key, keeps the inspector delay.
        if (prefsSpawnDelay > 0)
        {
            spawnDelay = prefsSpawnDelay;
        }

        // Only the key's presence is checked; its stored value is never read.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "TankRunMode"))
        {
            scoreLabel.text = "Cash Collected: $0";
            isTankRun = true;
            StartCoroutine(SpawnTankDelayed());
        }

        //Take spawn positions into array
        spawnPositions = new Transform[spawnPositionsParent.childCount];
        // Spawn points are the direct children of spawnPositionsParent, taken in hierarchy order.
        int i = 0;
        foreach (Transform enemySpawnChild in spawnPositionsParent)
        {
            spawnPositions[i] = enemySpawnChild;
            
			i++;
        }


        //Setting up player values
        StartCoroutine(PreparePlayerValues());
        

        // PoolAllCars reads spawnDelay and isItSpecial, so both must be set above. maxOpponents is
        // read only by the timer, whose first call comes 5 s later, so setting it further down
        // still takes effect.
        PoolAllCars();
        currentWave = 1;

        //Init Values
        currentOpponentCount = 0;
        deadOpponentCount = 0;
        totalDamage = 0;
        // Zero passes through UpdateScore unchanged, so the label starts at "Total Damage: $0". In
        // tank run UpdateScore does nothing, and the cash text set above stays.
        UpdateScore(totalDamage);
        UpdateOppCounter(deadOpponentCount);
		
		//Create UI stuff
        redText = redTextLabel.GetComponentInChildren<Text>();
        greenText = greenTextLabel.GetComponentInChildren<Text>();

        int prefsMaxOpponents = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar");
		if (prefsMaxOpponents > 0)
        {
            maxOpponents = prefsMaxOpponents;
        }
        // Tank run forces two opponents at once, overriding any stored limit.
        if (isTankRun)
        {
            maxOpponents = 2;
        }
        

		int warModeIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "WarMode");
		// Only a stored value of exactly 1 enables war mode.
		if (warModeIndex == 1) {
			isItWar = true;
		}
		
		
	}


    /// <summary>
    /// Spawns at most one tank, after spawnDelay, at any of the spawn points.
    /// </summary>
    IEnumerator SpawnTankDelayed()
    {
        if (!isTankSpawned)
        {
            yield return new WaitForSeconds(spawnDelay);

            int spawnedCarIndex = UnityEngine.Random.Range(0, maxOpponents);
            // The upper bound is exclusive, so the index always falls inside spawnPositions, which
            // has one entry per child.
            int spawnPositionIndex = UnityEngine.Random.Range(0, spawnPositionsParent.childCount);
            Instantiate(VehicleList.Instance.aiTankEnemy, spawnPositions[spawnPositionIndex].position, spawnPositions[spawnPositionIndex].rotation);
			
		}
	}



	void PoolAllCars()
	{
        allAiTransforms = new Transform[maxPoolSize];
        inactiveAiTransforms = new Transform[maxPoolSize];

        int playerIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
        int opponentCarLimiter = playerIndex + 4;  //Sets opponent car data random range from smaller data sets for new players
        // Example with 10 opponent cars: CarIndex 3 gives a limiter of 7, so cars 0–6 can appear.
        // CarIndex 5 gives 9, which reaches Length − 1, so the limiter becomes 10 and every car
        // can appear.
        if (opponentCarLimiter >= VehicleList.Instance.opponentCars.Length - 1)
        {
            opponentCarLimiter = VehicleList.Instance.opponentCars.Length;
        }

        for (int i = 0; i < maxPoolSize; i++)
        {
                int randomCarInt = UnityEngine.Random.Range(0, opponentCarLimiter);
            GameObject opponentCar = Instantiate(VehicleList.Instance.opponentCars[randomCarInt], inactivePosition.position, inactivePosition.rotation);

            allAiTransforms[i] = opponentCar.transform;
            // poolCarIndex equals the car's slot in allAiTransforms, and RecycleOpponent uses it
            // to find the car again.
            opponentCar.GetComponent<VoxelDamageManager>().poolCarIndex = i;
            opponentCar.GetComponent<VoxelDamageManager>().isActive = false;
            // Cars wait hidden at inactivePosition until ActivateNewOpponent moves them and shows
            // them.
            opponentCar.SetActive(false);

            //Change exploder in crypto mode
            if (isItSpecial == "Yes")
            {
                // In special mode, each opponent's Exploder child gets a 0.6 radius and targets
                // only its own car.
                var explodeData = opponentCar.transform.Find("Exploder").GetComponent<PicaVoxel.Exploder>();
                explodeData.ExplosionRadius = 0.6f;
                explodeData.ExplodeTarget = PicaVoxel.Exploder.ExplodeTargets.SelfOnly;
            }


            inactiveAiTransforms[i] = opponentCar.transform;
             
        }

        
        // The first activation runs after 5 s and then every spawnDelay seconds; each call brings
        // out at most one opponent.
        InvokeRepeating("ActivateOpponents", 5.0f, spawnDelay);
    }
	

    IEnumerator InstantiateDelayed(int maxOpponentIndex)
    {
		int i = 0;


        while (i < maxPoolSize)
        {
            yield return new WaitForSeconds(0.1f);

            int randomCarInt = UnityEngine.Random.Range(0, maxOpponentIndex);
            GameObject opponentCar = Instantiate(VehicleList.Instance.opponentCars[randomCarInt], inactivePosition.position, inactivePosition.rotation);

            allAiTransforms[i] = opponentCar.transform;
            opponentCar.GetComponent<VoxelDamageManager>().poolCarIndex = i;
            opponentCar.GetComponent<VoxelDamageManager>().isActive = false;

            opponentCar.SetActive(false);

            inactiveAiTransforms[i] = opponentCar.transform;



            i++;
        }

        yield return new WaitForSeconds(0.1f);
    }


	void ActivateOpponents(){

        // While the cap is reached or the game is not running, nothing spawns, and the timer
        // simply tries again at the next interval.
        if (currentOpponentCount >= maxOpponents || !GameManager.I.inGame)
        {
            return;
        }

        //Pick random opponent from inactive list
        int randInd = UnityEngine.Random.Range(0, inactiveAiTransforms.Length);
        // The pick uses the inactive array from the previous call, or the whole pool on the first
        // call.
        GameObject opponent = inactiveAiTransforms[randInd].gameObject;
        opponent.GetComponent<VoxelDamageManager>().isActive = true;
        // currentOpponentCount counts the cars currently out; RecycleOpponent decrements it.
        currentOpponentCount += 1;

        // Example: a pool of 15 with two cars already active gives counts of 3 and 12 after the
        // new pick is marked, and both arrays are recreated at those sizes.
        int activeCount = 0;
        int inactiveCount = 0;

        //Get all active/inactive total
        foreach (Transform aiChild in allAiTransforms)
        {
            if (aiChild.gameObject.GetComponent<VoxelDamageManager>().isActive) {
                activeCount++;
            }
            if (!aiChild.gameObject.GetComponent<VoxelDamageManager>().isActive){
                inactiveCount++;
            }
        }

        activeAiTransforms = new Transform[activeCount];
        inactiveAiTransforms = new Transform[inactiveCount];
        int activeIndex = 0;
        int i = 0;

        //Populate active/inactive Transforms
        foreach (Transform aiChild in allAiTransforms)
        {
            if (aiChild.GetComponent<VoxelDamageManager>().isActive)
            {
                activeAiTransforms[activeIndex] = aiChild;
                activeIndex++;
            }
            if (!aiChild.GetComponent<VoxelDamageManager>().isActive)
            {
                inactiveAiTransforms[i] = aiChild;
                i++;
            }
        }


        ActivateNewOpponent(opponent);
    }

    void ActivateNewOpponent(GameObject g)
    {

        //Get Spawn Point Random
        int r = UnityEngine.Random.Range(0, spawnPositionsParent.childCount);
		g.transform.position = spawnPositions [r].position;
		g.transform.rotation = spawnPositions [r].rotation;
        // DisableAI made recycled cars kinematic, so physics is switched back on before the car is
        // shown.
        g.GetComponent<Rigidbody>().isKinematic = false;
        g.SetActive(true);
		minimap.RegisterNewMiniMapBlip(g);

		StartCoroutine (ShowGreenLabel ("Opponent ready!"));
    }

    IEnumerator PreparePlayerValues()
	{
        //To avoid uGUI exception
        yield return new WaitForSeconds(0.5f);
        // The half-second wait comes before the player object is read; Update waits a full second
        // before using vdmPlayer.
        GameObject player = GameManager.I.playerObject;
		vdmPlayer = player.GetComponent<VoxelDamageManager>();


		playerSlider.maxValue = vdmPlayer.totalHP;
		playerSlider.value = vdmPlayer.totalHP;
	}

    void Update()
    {
		// The 1 s guard keeps Update from reading vdmPlayer before PreparePlayerValues assigns it
		// at 0.5 s.
		if (GameManager.I.inGame && Time.timeSinceLevelLoad > 1.0f)
        {
            // Example: totalHP 1000 with 250 destroyed chunks shows 750.
            playerSlider.value = vdmPlayer.totalHP - vdmPlayer.destroyedChunks;
            
        }
        
    }

	public void RecycleOpponent(int opponentIndex)
	{
        GameObject oppForRecycling = null;
        // Scans the whole pool and skips the player; if several cars match, the last one found is
        // used.
        foreach (Transform opp in allAiTransforms)
        {
            VoxelDamageManager vdmOpp = opp.gameObject.GetComponent<VoxelDamageManager>();
            if (vdmOpp.poolCarIndex == opponentIndex && !vdmOpp.isPlayer)
            {
                oppForRecycling = opp.gameObject;
            }
                
        }
        if (oppForRecycling == null) {  //<= Just crushed
             return;}

        #region == Cleanup Opponent ==

        //Initial Values
        VoxelDamageManager vdmRecycledOpp = oppForRecycling.GetComponent<VoxelDamageManager>();
		// These resets clear the car's damage count, rebuild its volume and turn its effects off,
		// so it starts undamaged on its next activation.
		vdmRecycledOpp.voxelVolume.Rebuild();
		vdmRecycledOpp.destroyedChunks = 0;
		vdmRecycledOpp.explosionParticle.SetActive(false);
		vdmRecycledOpp.fireParticle.SetActive(false);
		vdmRecycledOpp.smokeParticle.SetActive(false);
		// The health drop below takes the car's transform before the car is moved to
		// inactivePosition, so the pickup appears where the car died.
		vdmRecycledOpp.hpCanvas.SetActive(true);

		//Powerup Drop
		gameObject.GetComponent<PowerUpManagerVoxel>().DropHealth(oppForRecycling.transform);

		//Reposition AI
		oppForRecycling.transform.position = inactivePosition.position;
		oppForRecycling.transform.rotation = inactivePosition.rotation;
		// Clearing isDead and isActive lets ActivateOpponents pick the car again, and the
		// decrement frees a slot under maxOpponents.
		vdmRecycledOpp.isDead = false;
		vdmRecycledOpp.isActive = false;
		oppForRecycling.GetComponent<SAICSmartAICar>().navigator.Resume();
		oppForRecycling.GetComponent<SAICSmartAICar>().enabled = true;
		currentOpponentCount -= 1;
        #endregion
    }

	public void ShowGreen(string text)
	{
		StartCoroutine (ShowGreenLabel (text));
	}

	public void ShowRed(string text)
	{
		StartCoroutine (ShowRedLabel (text));
	}

	public void ShowRedLoop(string text)
	{
		StartCoroutine (ShowRedLabelLoop (text));
	}

	IEnumerator ShowRedLabelLoop(string text)
	{
		// This variant shows the label but never hides it.
		redText.text = text;
		redTextLabel.SetActive (true);
        yield return new WaitForSeconds(0.1f);

	}

	IEnumerator ShowRedLabel(string text)
	{
		// Overlapping calls share one label: the newest text is shown, and the first coroutine to
		// finish hides the label.
		redText.text = text;
		redTextLabel.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		redTextLabel.SetActive (false);
	}

	IEnumerator ShowGreenLabel(string text)
	{
		greenText.text = text;
		greenTextLabel.SetActive (true);
		yield return new WaitForSeconds (1.0f);
		greenTextLabel.SetActive (false);
	}

	void CoinCollected(GameObject puv)
	{
		// Coins add to totalDamage, the same total the damage score uses, and the label shows it
		// as cash.
		totalDamage += puv.GetComponent<PowerUpVoxel>().coinValue;
		scoreLabel.text = "Cash Collected: $" + totalDamage;
	}

	/// <summary>
	/// Converts chunk damage to score, rounding each division up: 45 chunks give 12 normally or 6
	/// in special mode. War mode then halves and rounds up, so 12 becomes 6. Tank run ignores
	/// damage.
	/// </summary>
	public void UpdateScore(int amount)
    { 
        if (!isTankRun)
        {
			if (isItSpecial == "Yes") {
				amount = Mathf.CeilToInt (amount/8f);
			} else {
				amount = Mathf.CeilToInt (amount/4f);
			}

			if (isItWar) {
				amount = Mathf.CeilToInt (amount / 2f);
			}

            totalDamage += amount;   //Damage becomes 25% for opponents and 12.5% in special mode
			scoreLabel.text = "Total Damage: $" + totalDamage;
		} 
        
    }

    public void UpdateOppCounter(int amount)
    {
        // DisableAI passes 1 for each kill.
        deadOpponentCount += amount;
        oppCounterLabel.text = "Opponents crushed: " + deadOpponentCount;
    }



    public void UpdatePlayerBoost()
    {
		StartCoroutine (ActivateBoostParticles ());
        
		PlayerHandler ph = vdmPlayer.gameObject.GetComponent<PlayerHandler>();
        // Boost rises by 50, and no cap is applied here.
        ph.currentBoost += 50;

		StartCoroutine (ShowGreenLabel ("Boost added!!!"));
    }

    //Gets 1/3 Damage Back
    public void UpdatePlayerHealth()
    {
		StartCoroutine (ActivateBoostParticles ());
        // This uses integer division, so totalHP 1000 removes 333 chunks. Starting from 200 gives
        // −133, which is clamped to 0 and switches the smoke off. A result above 0 leaves the
        // smoke as it was.
        vdmPlayer.destroyedChunks -= vdmPlayer.totalHP / 3;


        if (vdmPlayer.destroyedChunks <= 0)
        {
            vdmPlayer.destroyedChunks = 0;
			vdmPlayer.smokeParticle.SetActive (false);
        }
        vdmPlayer.voxelVolume.Rebuild();


		StartCoroutine (ShowGreenLabel ("33% HP repaired!!!"));
    }

	IEnumerator ActivateBoostParticles()
	{
		// Both boost and repair call this, so both light the boost particles for 1 s.
		PlayerHandler ph = vdmPlayer.gameObject.GetComponent< PlayerHandler >();
        ph.boostParticles.SetActive(true);
		yield return new WaitForSeconds (1.0f);
		ph.boostParticles.SetActive(false);
	}

    ///Ai Hit by player Update, Notifies the Exploder chunk destroy
    public void UpdatePlayerHealthByAiHit(int amount)
	{
		// This only adds to the player's count; the game-over check is in
		// VoxelDamageManager.UpdateChunks.
		vdmPlayer.destroyedChunks += amount;
	}



}
