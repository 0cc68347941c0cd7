/*
 * Aims a hose toward GameInput's left point and runs a water supply that drains while spraying and
 * refills while idle. GameInput's press and release events start and stop the particle stream and
 * two looping sounds. FixedUpdate turns the hose and head and updates the supply, raising
 * WaterShortage when spraying empties it. The GameObject needs at least two AudioSource
 * components, and gameInput must be assigned before Start subscribes to it.
 */
using System;
using UnityEngine;
using Assets.Scripts;

public class FiremanHoseController : MonoBehaviour
{

    public event EventHandler WaterShortage;
    protected virtual void OnWaterShortage(EventArgs e)
    {
        EventHandler handler = WaterShortage;
        if (handler != null)
            handler(this, e);
    }

    public GameObject water;
    private ParticleSystem waterParticles;
    public GameObject head;
    private bool waterFlowing = false;
    private AudioSource[] waterLoops;
    public GameInput gameInput;

    private bool buttonState;

    /// <summary>
    /// Used as a Slerp factor. With 100, any step of 0.01 s or longer gives t ≥ 1, which Slerp
    /// clamps, so the hose reaches its target rotation in one step.
    /// </summary>
    public float RotationStrength = 100f;

    public float MinClamp = 6f;
    public float MaxClamp = 80f;
    public float WatterSupply = 100;

    // Use this for initialization
    void Start()
    {
        waterParticles = water.GetComponent<ParticleSystem>();
        waterLoops = GetComponents<AudioSource>();

        gameInput.OnPress += GameInput_OnPress;
        gameInput.OnRelease += GameInput_OnRelease;
        
    }

    void FixedUpdate()
    {
        var mouse = gameInput.LeftPointPosition - transform.position;
        var angle = Mathf.Atan2(mouse.y, mouse.x) * Mathf.Rad2Deg;
        // Limits the aim to the upper-right quadrant; a point below and to the right gives a
        // negative angle, which is clamped to 0.
        angle = Mathf.Clamp(angle, 0, 90);
        Quaternion newRotation = Quaternion.AngleAxis(angle, Vector3.forward);

        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * RotationStrength);

        // eulerAngles.z lies in 0..360, so the final hose tilt stays between MinClamp and MaxClamp
        // degrees. The head uses the narrower range of 10 to 45 degrees.
        transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, Mathf.Clamp(transform.rotation.eulerAngles.z, MinClamp, MaxClamp));

        head.transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, Mathf.Clamp(transform.rotation.eulerAngles.z, 10, 45));

        if (waterFlowing)
        {
            // At 4 units per second a full supply of 100 lasts 25 seconds of spraying; at 5 per
            // second an empty supply refills in 20 seconds.
            WatterSupply -= Time.deltaTime * 4f;
            if (WatterSupply <= 0f)
            {
                waterParticles.Stop();
                waterLoops[0].Stop(); waterLoops[1].Stop();
                waterFlowing = false;

                if (WaterShortage != null)
                    OnWaterShortage(new EventArgs());
            }
        }
        else
        {
            if(WatterSupply < 100f)
                WatterSupply += Time.deltaTime * 5f;
        }
            
        
    }

    private void GameInput_OnPress(object sender, EventArgs e)
    {
        // Spraying starts only while the game is unpaused and some water remains.
        if (Time.timeScale > 0 && WatterSupply > 0)
        {
            waterParticles.Play();
            waterLoops[0].Play();
            waterLoops[1].Play();
            waterFlowing = true;
        }
    }

    private void GameInput_OnRelease(object sender, EventArgs e)
    {
        waterParticles.Stop();
        waterLoops[0].Stop(); waterLoops[1].Stop();
        waterFlowing = false;
    }

    public void StopAndClearWaterFlow()
    {
        waterParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    internal void ResetStatus()
    {
        WatterSupply = 100f;
        // waterParticles is set in Start, so before Start runs this method only refills the
        // supply.
        if(waterParticles != null)
            GameInput_OnRelease(null, new EventArgs());
    }
}
