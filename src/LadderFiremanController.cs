using UnityEngine;
using System.Collections;
using System;
using Assets.Scripts;

/// <summary>
/// Moves the fireman on the ladder within set borders, tracks his life under fire and water, and
/// pans the camera and scenery.
/// </summary>
public class LadderFiremanController : MonoBehaviour
{
	//Config
	public Transform ladder;
	public float MovementSpeed = 10.0F;
	public float GroundHeight = -2.029f;
	public float LadderHeight = 2.5f;
	Animator firemanAnimator;
	AudioSource audioSourceFire;
	public float LeftBorder = 1.9f;
	public float RightBorder = 5.2f;
	/// <summary>
	/// This is the fixed y of the ladder object, separate from LadderHeight, which is the climb
	/// limit.
	/// </summary>
	public float LadderHeigth = 1f;
	public GameObject FireSprite;
	public float Life = 100.00F;
	public float hitForce = -5f;
	private bool Alive = true;

	//Computational
	public GameInput gameInput;

    float burningTimer = 0.0F;
    bool _burning = false;
    /// <summary>
    /// Change the burning mode of for the Fireman.
    /// </summary>
    public bool Burning
    {
        get { return _burning; }
        set
        {
            _burning = value;
            // Any write, even true to true, restarts the timer, so burning lasts until 0.4 s after
            // the last fire contact.
            burningTimer = 0.0F;
        }
    }

	public Camera mainCamera;
	public float camSmooth = 0.0005f;
	float cameraMovement;
	public GameObject frontScenery;
	public GameObject backScenery;
	float playerCenter;
	GameObject fireMan;

	public void setBorders(float left, float right)
	{
		LeftBorder = left;
		RightBorder = right;
		// The midpoint between the borders, e.g. 1.9 and 5.2 give 3.55, used as the camera's rest
		// point.
		playerCenter = left + ((right - left) / 2F);
	}
    public event EventHandler DeathEvent;
    public event EventHandler HitByFire;
	const float BURNT_RATE = 65;
    // Use this for initialization
    void Start()
	{
		Alive = true;
		fireMan = transform.Find("Fireman").gameObject;
		audioSourceFire = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update()
	{
		Vector3 movementVector = getMovementVector(gameInput.RightHorizontalMovement, gameInput.RightVerticalMovement);
		transform.position = transform.position + movementVector;
		ladder.position = new Vector3(transform.position.x, LadderHeigth, ladder.position.z);
		CheckHealth();
		float playerCenterDistance = playerCenter - transform.position.x;
		CameraMovement(playerCenterDistance * -1F);
	}

	private void CheckHealth()
	{
		if (Alive)
		{
			if (Burning)
			{
				// These changes are per frame, not per second, so the burn and heal speed depends
				// on frame rate.
				Life = Life - 0.01F;
				// if the player is still counted as burning after 0.4 seconds then revert
				burningTimer += Time.deltaTime;
				if (burningTimer > 0.4F)
				{
					Burning = false;
				}
			}
			else if (Life < 100F)
			{
				Life = Life + 0.001F;
			}
			// Life is clamped only after this check, so the death test sees the raw value first.
			if (Life <= 0F)
			{
				setFiremanDead();
			}
			Life = Mathf.Clamp(Life, 0.00F, 100.00F);

		}
	}

	internal void ResetStatus()
	{
		Burning = false;
		Life = 100;
		Alive = true;
	}

	private void setFiremanDead()
	{
		Alive = false;
		OnDeath(new EventArgs());
	}

	void OnParticleCollision(GameObject other)
	{
		//if the firemen is sprayed with water then stop him on fire and restore some health
		if (other.tag == "water")
		{
			Burning = false;
			Life += 0.1f;
		}
	}
	void OnTriggerStay2D(Collider2D other)
	{
		//while the firemen is in a fire trigger then reduce his health but less if he is farther from the base of the fire
		if (other.tag == "fire")
		{
			float distance = Vector3.Distance(transform.position, other.transform.position);
			float rateDrops = (float)Math.Pow(distance, 2);
			// Far from the fire the damage is zero. Within about 8 units (the square root of 65),
			// it is capped at 0.5 × 0.8 = 0.4 per physics step.
			float burnRate = Mathf.Clamp(BURNT_RATE - rateDrops, 0F, .5F) * .8F;
			Life -= burnRate;

			// The shake and hit effects fire only when burning starts, not on every stay.
			if (! Burning) 
			{
				Hashtable ht = new Hashtable ();
				// Effects must play even while the game is paused or slowed.
				ht.Add ("ignoretimescale", true);
				ht.Add ("amount", fireMan.transform.localScale);
				ht.Add ("time", 0.3F);
				iTween.ShakeScale (fireMan, ht);
                OnHitByFire(new EventArgs());

				//hit meter
				FireSprite.SetActive (true);
				Hashtable htMeter = new Hashtable ();
				htMeter.Add ("ignoretimescale", true);
				htMeter.Add ("amount", new Vector3 (1, 1, 0));
				htMeter.Add ("time", 0.5F);
				// iTween calls hitMeterStop on this object by name when the shake ends, hiding the
				// fire sprite.
				htMeter.Add ("oncomplete", "hitMeterStop");
				htMeter.Add ("onCompleteTarget", this.gameObject);
				iTween.ShakeScale (FireSprite, htMeter);
			}

			//set burning state
			Burning = true;

			if (! audioSourceFire.isPlaying) 
			{
				audioSourceFire.Play ();
			}
		}
	}
		
	public void hitMeterStop()
	{
		FireSprite.SetActive (false);
	}

	protected virtual void OnDeath(EventArgs e)
    {
        // Copying to a local keeps the null check and call on the same delegate even if a handler
        // unsubscribes in between.
        EventHandler handler = DeathEvent;

        if (handler != null)
        {
            handler(this, e);
        }
    }

	protected virtual void OnHitByFire(EventArgs e)
    {
        EventHandler handler = HitByFire;

        if (handler != null)
        {
            handler(this, e);
        }
    }

    private Vector3 getMovementVector(float horizontalInput, float verticalInput)
    {
        // calculate the input
        float movementUpDown = verticalInput;
        float movementLeftRight = horizontalInput;

        // prevent the player falling off the platform if they are on the ground
        if (transform.position.y <= GroundHeight && movementUpDown < 0)
        {
            movementUpDown = 0;
        }

        // allow the player to reach the top of the ladder but prevent him falling off
        if (transform.position.y >= LadderHeight && movementUpDown > 0)
        {
            movementUpDown = 0;
        }

        // restricting player movement beyond the platform
        if (transform.position.x >= RightBorder && movementLeftRight > 0)
        {
            movementLeftRight = 0;
        }

        // restricting player movement beyond the platform
        if (transform.position.x <= LeftBorder && movementLeftRight < 0)
        {
            movementLeftRight = 0;
        }

        //Move on vertical and hotirontal axis 
        return new Vector3(movementLeftRight * MovementSpeed * Time.deltaTime,
                            movementUpDown * MovementSpeed * Time.deltaTime,
                            0);
    }

    void CameraMovement( float movementStrenght ){
        //Camera movement
		cameraMovement = movementStrenght;
		float nextCamPos = mainCamera.transform.position.x + cameraMovement;
		// With camSmooth at 0.0005, each frame the camera covers only that small fraction of the
		// offset toward the target.
		nextCamPos = Mathf.Lerp (mainCamera.transform.position.x, nextCamPos, camSmooth);
		// The camera x is held within ±0.35.
		nextCamPos = Mathf.Clamp (nextCamPos, -.35f, .35F);
		mainCamera.transform.position = new Vector3 (nextCamPos, mainCamera.transform.position.y, mainCamera.transform.position.z);
		// Front scenery moves opposite to the camera and back scenery moves with it, giving a
		// parallax effect.
		frontScenery.transform.position = new Vector3 (nextCamPos * -1,frontScenery.transform.position.y , frontScenery.transform.position.z);
		backScenery.transform.position = new Vector3 ( nextCamPos,backScenery.transform.position.y , backScenery.transform.position.z);
    }
}
