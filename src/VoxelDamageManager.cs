/*
 * Tracks voxel damage for one car, player or opponent, by counting destroyed chunks against
 * totalHP. A collision moves the PicaVoxel Exploder to the contact point and explodes it.
 * UpdateChunks takes the chunk counts reported for this car, passes score and player damage on to
 * VoxelArenaManager, shows smoke past half HP and triggers death. An opponent's death plays
 * effects, adds to the kill count and may add time, then hands the car to RecycleOpponent about
 * 16.5 s later. The player's death ends the game after 3 s.
 */
using UnityEngine;
using System.Collections;
using PicaVoxel;

public class VoxelDamageManager : MonoBehaviour {

    [Header("References")]
    public Exploder exploder;
    public Volume voxelVolume;
    public GameObject hpCanvas; //Hit points canvas
    public int poolCarIndex;

    [Header("Player or AI?")]
    public bool isPlayer;

	[Header("Damage Variables")]
    public int activeChunks;
    /// <summary>
    /// For the player, ApplyUpgradeValues adds a stored resist value to this.
    /// </summary>
    public int totalHP = 1000;
    public int smokeDamageAmount = 500;
    public int destroyedChunks;
    
    public bool isDead;
    public bool isActive = true;


    [Header("Particle Effects")]
	public GameObject smokeParticle;
    public GameObject fireParticle;
    public GameObject explosionParticle;

    /// <summary>
    /// After one collision is handled, others are ignored for 0.0625 s, until ReEnableCollision
    /// clears this flag.
    /// </summary>
    bool isCollided;

    public bool isSuperBounceOn;

    [Header("Super Bounce")]
    public float rigidHitForce = 500000;
    public float rigitHitRadius = 3.0f;

    // Initialization
    void Start()
    {
        exploder = transform.Find("Exploder").GetComponent<Exploder>();
        
        if (voxelVolume != null)
        {
            StartCoroutine(DummyFirstExplosion());
        }

        ApplyUpgradeValues();
		smokeParticle.SetActive (false);
        fireParticle.SetActive (false);
        explosionParticle.SetActive (false);


        int superBounceTemp = 0;
        // Only a stored value of 1 turns super bounce on; a missing key leaves it off.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_superBounceMode"))
        {
            superBounceTemp = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_superBounceMode");
        }
        else{
            superBounceTemp = 0;
        }
        if (superBounceTemp == 1)
        {
            isSuperBounceOn = true;
        }
        
    }

    void ApplyUpgradeValues()
    {
        if (isPlayer)
        {
			int playerCarIndex = 0;
			float resistValue = 0.0f;


			if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix() + "CarIndex"))
            {
				playerCarIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex");
            }
			// The resist value is stored per car index; with no CarIndex key, the value for car 0
			// is used.
			if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix() + "ResistValue_" + (playerCarIndex).ToString()))
            {
				resistValue = PlayerPrefs.GetFloat (VehicleList.Instance.getPrefsPrefix() + "ResistValue_" + (playerCarIndex).ToString());
            }

            Debug.Log("Setting maxHP: " + totalHP + ", + " + Mathf.CeilToInt(resistValue));
            // Example: totalHP 1000 with a resist of 12.3 becomes 1013.
            totalHP += Mathf.CeilToInt(resistValue);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (isCollided)
        {
            return;
        }

        isCollided = true;
        StartCoroutine(ReEnableCollision());

		// With super bounce on, a body whose root has a Rigidbody gets half of rigidHitForce as an
		// explosion force from the contact point, lowered by up to 0.2.
		if (col.transform.root.GetComponent<Rigidbody>() && isSuperBounceOn) {   //Null check for touching the floors or maybe different reason

            // This return leaves the whole method, so an opponent touching a root tagged "Player"
            // with super bounce on also skips its own voxel explosion.
            if (!isPlayer && col.transform.root.tag == "Player") { return; }
			Vector3 colPoint = col.contacts[0].point;
			float random = UnityEngine.Random.Range(-0.2f, 0.0f);
			colPoint += new Vector3(0, random, 0);
			col.transform.root.GetComponent<Rigidbody>().AddExplosionForce(rigidHitForce/2, colPoint, rigitHitRadius, 0.0f);
		}

        Transform COM = null;
        if (isPlayer) {
            COM = gameObject.GetComponent<EVP.VehicleController>().centerOfMass;
		} 
		else {
				COM = gameObject.GetComponent<SAICSmartAICar>().COM;
		}

		// Any car with a VehicleController can trigger this, including opponents that have one.
		if (gameObject.GetComponent<EVP.VehicleController>() && gameObject.GetComponent<EVP.VehicleController>().speed > 100)
        {
            AchievementsManager.Instance.HandleAchievement("Speed");
        }

		if (isPlayer) {
			// Only the player skips these contacts; opponents explode on floor contacts too.
			if (col.gameObject.tag == "Floor" || col.gameObject.tag == "MapFloor" || col.gameObject.layer == 8) { // Ugly as f**k, but is to avoid certain bugs. 
				return;  //Just ignoring ground and powerup disabled state
			}
		} 

        exploder.transform.position = col.contacts[0].point;
		exploder.transform.position += new Vector3 (0, 0.25f, 0);  //Offset to avoid too much ground destroy

        exploder.Explode(new Vector3(0, 3, 0));
    }

    IEnumerator ReEnableCollision()
    {
        yield return new WaitForSeconds(0.0625f);
        isCollided = false;
    }

    IEnumerator DummyFirstExplosion()
    {
        //Delayed first explosion
		if (isPlayer) {
			yield return new WaitForSeconds (0.1f);
		} else {
			yield return new WaitForSeconds (0.5f);
		}
        // The wait is 0.1 s for the player and 0.5 s for opponents. The explosion then uses a zero
        // vector at the Exploder's current position, and the volume is rebuilt 0.5 s later.
        exploder.Explode(Vector3.zero);

		yield return new WaitForSeconds(0.5f);
        voxelVolume.Rebuild();
    }

	public void AIisDead()
	{
        // isActive becomes false while the car is still visible, but currentOpponentCount drops
        // only when the car is recycled.
        isDead = true;
		isActive = false;
		
		explosionParticle.SetActive (true);
		fireParticle.SetActive (true);
		SoundEffects (MenuHandlerGameplay.Instance.blastSFX);

        AddTimeForCrash();

        //Achievement
        AchievementsManager.Instance.HandleAchievement("Kills");

		StartCoroutine (DisableAI ());
    }

    void AddTimeForCrash()
    {
        string isItCrypto = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");
        
		// Only the exact value "No" adds time; any other stored value, or none, adds nothing.
		if (isItCrypto == "No"){
        StartCoroutine(AddTimeForCrashDelayed());
        }
    }

    IEnumerator AddTimeForCrashDelayed() {

        yield return new WaitForSeconds(1.25f);

        SimulatorManager.I.GetComponent<VoxelArenaManager>().ShowGreen("Time Added!");
        // Range excludes 15, so the amount added is from 1 to 14.
        TimeManager.I.AddTimeByAIDeath(Random.Range(1, 15));
    }

	public void ShowSmoke()
	{
		smokeParticle.SetActive (true);
	}

	IEnumerator DisableAI()
    {
		// Timeline from death: the explosion particle turns off at 1.5 s, the body turns kinematic
		// at 11.5 s, and the AI is disabled and the car recycled at 16.5 s.
		SimulatorManager.I.GetComponent<VoxelArenaManager>().ShowRed("Opponent crushed!");
		SimulatorManager.I.GetComponent<VoxelArenaManager>().UpdateOppCounter(1);	//Adding one point
        
		gameObject.GetComponent<SAICSmartAICar>().navigator.Stop();
		


        //Still on with animation
		yield return new WaitForSeconds(1.5f);
		explosionParticle.SetActive (false);

		//Animation off
		yield return new WaitForSeconds (10.0f);
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
		yield return new WaitForSeconds (5.0f);
		gameObject.GetComponent<SAICSmartAICar>().enabled = false;

        //Recycle
		SimulatorManager.I.GetComponent<VoxelArenaManager>().RecycleOpponent(poolCarIndex);
	}

    void SoundEffects(AudioClip sfxClip){
        GameObject SfxGameobject = new GameObject(sfxClip.name);
        SfxGameobject.AddComponent<AudioSource>();
        // Unlike the pickup's version, this sound object has no parent and plays at full volume.
        SfxGameobject.transform.localPosition = Vector3.zero;
        SfxGameobject.GetComponent<AudioSource>().spatialBlend = 0;
        SfxGameobject.GetComponent<AudioSource>().volume = 1.0f;
		SfxGameobject.GetComponent<AudioSource>().clip = sfxClip;
		SfxGameobject.GetComponent<AudioSource>().Play();
		Destroy(SfxGameobject, sfxClip.length);
	}


	public void UpdateChunks(int amount, GameObject g)
    {
		//If send by player and it's an opponent, assign hit as attack
		if (g.transform.parent.gameObject.tag == "Player" && !isPlayer)
		{
			// When the hit comes from a car tagged "Player", the raw amount is added to the
			// player's own count through the arena, while this opponent takes at least 40. For
			// example, 25 chunks adds 25 to the player and 40 here, and the score receives 40,
			// which becomes 10 normally.
			SimulatorManager.I.SendMessage ("UpdatePlayerHealthByAiHit", amount, SendMessageOptions.DontRequireReceiver);


			if (amount < 40) {
				amount = 40;
			}
			destroyedChunks += amount;
        }

		//If send by opponent and it's the player, assign hit as attack
		else if (g.transform.parent.gameObject.tag == "OtherPlayerCar" && isPlayer)
        {
			// Here the opponent and the player both add the amount, raised to at least 40.
			var vdmT = g.transform.parent.gameObject.GetComponent<VoxelDamageManager>();
			if (amount < 40) {
				amount = 40;
			}
			vdmT.destroyedChunks += amount;
			destroyedChunks += amount;
		}
			
        //If neither, a crash from time machine chunks (Player or opponent)
        else
        {
            destroyedChunks += amount;
        }
        

        // Only opponents report score, and they report the raised amount.
        if (!isPlayer)
        {
			SimulatorManager.I.GetComponent<VoxelArenaManager>().UpdateScore(amount);
				

		}

        if (destroyedChunks >= totalHP && isPlayer)
        {
			GameOverPlayerDied();

        }

        if (destroyedChunks >= totalHP && !isPlayer && !isDead)
        {
			AIisDead();
        }

        // With totalHP 1000, smoke starts at 501 destroyed chunks.
        if (destroyedChunks > (totalHP / 2))
        {
			smokeParticle.SetActive(true);
        }
	}

	public void GameOverPlayerDied()
	{
		// isDead is set inside the coroutine before its first wait, so a second lethal hit returns
		// here.
		if (isDead){
			return;
		}
		StartCoroutine (GameOverByPlayerDeath());
	}

	IEnumerator GameOverByPlayerDeath()
	{
		isDead = true;
		isActive = false;
		SimulatorManager.I.GetComponent<VoxelArenaManager>().ShowRedLoop("Player crushed!");
		yield return new WaitForSeconds(3.0f);
		AdManager.I.DisplayBanner();
		GameManager.I.EndGame("Fail");
	}


}
