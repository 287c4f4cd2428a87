/*
 * Runs a spinning pickup in the arena. On a trigger it acts either as a bomb that knocks a vehicle
 * sideways or as a coin, repair or boost pickup. In both cases it hides itself, plays a 2D sound
 * and destroys itself half a second later. Its effects are requested with SendMessage calls on the
 * SimulatorManager object, and those calls do nothing if no component there has the named method.
 */
using UnityEngine;
using System.Collections;
using System;

public class PowerUpVoxel : MonoBehaviour {

	Collider myCollider;
	Transform myTransform;
	public float timeAmount;
	Coin coinTrigger;

	/// <summary>
	/// These flags can be combined: a non-bomb pickup with several of them set sends every matching
	/// message and plays every matching sound in one trigger.
	/// </summary>
	public bool giveHealth;
	public bool giveBoost;
    public bool explode;
    public bool isCoin;

    [Header("Explode Varibles")]
    public GameObject explodeParticle;
    public float radius;
    public float power;
    public float rotationSpeed = 60.0f;
    public float explosionOffset = 3.0f;

    [Header("Coin Varibles")]
    public int coinValue;

    void Start () {
		myCollider = gameObject.GetComponent<Collider>();
		myTransform = gameObject.transform;
	}

    void Update()
    {
        //Rotate the object around its local Y axis at rotationSpeed degrees per second
        myTransform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
    }
       

    void OnTriggerEnter(Collider col)
    {
         // Bombs react only to a collider tagged "Chasis". The pickup branch below needs the
         // "PlayerBody" layer with explode off, so one trigger never takes both paths.
         if (col.gameObject.tag == "Chasis" && explode)
         {
			// Turning the collider off first stops further trigger events during the 0.5 s before
			// the object is destroyed.
			myCollider.enabled = false;
			SoundEffects(MenuHandlerGameplay.Instance.blastSFX);

            //Explosion Effect
            explodeParticle.SetActive(true);

            SimulatorManager.I.gameObject.SendMessage("BombPowerUp", gameObject, SendMessageOptions.DontRequireReceiver);

            //If hit by player, achievement update
            if (col.transform.root.gameObject.layer == LayerMask.NameToLayer("ThePlayer"))
            {
                AchievementsManager.Instance.HandleAchievement("Bomb");
            }

            //Pick randomly an explosion vector3 for side ways force
            int BombForceSelector = UnityEngine.Random.Range(1, 4);
            // Random.Range with ints excludes the upper bound, so the selector is 1, 2 or 3 and
            // one branch always runs. For example, at (10, 0, 5) with explosionOffset 3 the blast
            // point is (10,0,5), (13,0,5) or (7,0,5). An off-centre point pushes the vehicle
            // toward the opposite side along world X.
            Vector3 ExplosionVector = Vector3.zero;
            if (BombForceSelector == 1)
            {
                ExplosionVector = transform.position;
            }
            else if (BombForceSelector == 2)
            {
                ExplosionVector = new Vector3(transform.position.x + explosionOffset, transform.position.y, transform.position.z);
            }
            else if (BombForceSelector == 3)
            {
                ExplosionVector = new Vector3(transform.position.x - explosionOffset, transform.position.y, transform.position.z);
            }
            // The force is applied to the Rigidbody on the collider's root object, as an impulse
            // with an upward modifier of 3, so the hit vehicle is lifted as well as pushed.
            col.transform.root.gameObject.GetComponent<Rigidbody>().AddExplosionForce(power, ExplosionVector, radius, 3.0f, ForceMode.Impulse);

            //Disable visuals, collisions
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            gameObject.GetComponent<Collider>().enabled = false;

            StartCoroutine(DestroyObjectDelayed());


        }
        else if(col.gameObject.layer == LayerMask.NameToLayer("PlayerBody") && !explode)
		{
            myCollider.enabled = false;
            //Visual off
            gameObject.GetComponent<MeshRenderer>().enabled = false;
            gameObject.GetComponent<Collider>().enabled = false;
            
            if (isCoin)
                {
                    //Send coins collected message
                    SimulatorManager.I.gameObject.SendMessage("CoinCollected", gameObject, SendMessageOptions.DontRequireReceiver);
                    SoundEffects (MenuHandlerGameplay.Instance.coinsSFX);
                }
                if (giveHealth)
                {
                    //Send repair up message
                    SimulatorManager.I.gameObject.SendMessage("UpdatePlayerHealth", gameObject, SendMessageOptions.DontRequireReceiver);

                    // Only a root on the "ThePlayer" layer earns the achievement, so AI vehicles
                    // can collect repairs without counting toward it.
                    if (col.transform.root.gameObject.layer == LayerMask.NameToLayer("ThePlayer"))
                    {
                        AchievementsManager.Instance.HandleAchievement("Health");
                    }

                    SoundEffects (MenuHandlerGameplay.Instance.coinsSFX);
                }

                if (giveBoost)
                {
                //Send boost up message
                SimulatorManager.I.gameObject.SendMessage("UpdatePlayerBoost", gameObject, SendMessageOptions.DontRequireReceiver);
                    SoundEffects (MenuHandlerGameplay.Instance.batterySFX);
                }

            StartCoroutine(DestroyObjectDelayed());
        }
			
	}

    /// <summary>
    /// Destruction waits 0.5 s, and until then the object stays in the scene hidden and without
    /// collisions.
    /// </summary>
    private IEnumerator DestroyObjectDelayed()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(this.gameObject);
    }

    void SoundEffects(AudioClip sfxClip)
	{
		// The sound gets its own GameObject under the pickup's parent, so it keeps playing after
		// the pickup is destroyed and removes itself once the clip's length has passed. A
		// spatialBlend of 0 makes it fully 2D, so its position does not change how it sounds.
		GameObject SfxGameobject = new GameObject (sfxClip.name);
		SfxGameobject.AddComponent <AudioSource>();
		SfxGameobject.transform.parent = this.gameObject.transform.parent;
		SfxGameobject.transform.localPosition = Vector3.zero;
		SfxGameobject.GetComponent <AudioSource>().spatialBlend = 0;
		SfxGameobject.GetComponent <AudioSource>().volume = 0.7f;
		SfxGameobject.GetComponent <AudioSource>().clip = sfxClip;
		SfxGameobject.GetComponent <AudioSource>().Play ();
		Destroy (SfxGameobject, sfxClip.length);
	}



}
