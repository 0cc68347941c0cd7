/*
 * Models one fire that water particles wear down and that slowly grows back. Each particle
 * collision takes waterStrength from Life, while Update adds life back, picks the flame animation
 * from Life and counts down a separate timer. Listeners get FireExtinguished when a hit first
 * drops Life below zero, and FireAutoExtinguished from Update once the timer runs out. Start sets
 * the hard-mode water strength and caches the Animator, so it must run before collisions or
 * Update.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts
{
    public class Fire : MonoBehaviour
    {

        public event EventHandler FireExtinguished;
        public event EventHandler FireAutoExtinguished;

        protected virtual void OnFireExtinguished(EventArgs e)
        {
            EventHandler handler = FireExtinguished;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnAutoExtinguish(EventArgs e)
        {
            EventHandler handler = FireAutoExtinguished;
            if (handler != null)
                handler(this, e);
        }

        public Window relatedWindow;

        public const float MAX_LIFE = 30f;
        public const float STARTING_LIFE = 25f;

        private const float HALF_LIFE = 15f;
        /// <summary>
        /// Life regained per second; at this rate a fire at 25 reaches MAX_LIFE in about 6.7
        /// seconds.
        /// </summary>
        private const float REGENERATING_RATE = 0.75f;
        private const float AUTO_EXTINGUISH_TIMER = 10f;

        public float Life = STARTING_LIFE;

        private float waterStrength = 1f;

        private float autoExtinguishFireTimer = AUTO_EXTINGUISH_TIMER;

        private Animator animator;
        public AudioSource fireAudio;

        private float fxAnimationTimer = 0f;

        // Use this for initialization
        void Start()
        {
            // Each hit costs 1, or 1.5 in hard mode. Ignoring regrowth, a fire at 25 goes out
            // after 26 hits, or after 17 in hard mode (25 - 17 × 1.5 = -0.5).
            waterStrength = StaticData.HardMode ? 1.5f : 1f;

            Life = STARTING_LIFE;

            animator = GetComponent<Animator>();
            animator.Play("fire_high");

            fireAudio = GetComponent<AudioSource>();

            autoExtinguishFireTimer = AUTO_EXTINGUISH_TIMER;
        }

        private void OnParticleCollision(GameObject other)
        {
            var wasBurning = Life >= 0f;
            Life -= waterStrength;

            // Raised once, on the hit that takes Life below zero.
            if (Life < 0f)
            {
                //FireExtinguished: EVENT!
                if (wasBurning && FireExtinguished != null)
                    OnFireExtinguished(new EventArgs());
            }
            else
            {
                if (fxAnimationTimer <= 0f)
                {
                    // Half-second cooldown, counted down in Update, so a steady stream of
                    // particles shakes the sprite at most about twice a second.
                    fxAnimationTimer = 0.5f;
                    Hashtable ht = new Hashtable();
                    ht.Add("ignoretimescale", true);
                    ht.Add("x", 0.15);
                    ht.Add("y", 0.15);
                    ht.Add("time", 0.2f);
                    iTween.ShakeScale(gameObject, ht);
                }
            }


        }

        // Update is called once per frame
        void Update()
        {
            // The check comes before the addition, so Life can end a frame slightly above
            // MAX_LIFE.
            if (Life < MAX_LIFE)
            {
                Life += Time.deltaTime * REGENERATING_RATE;
            }


            setFlameAnimation();
            autoExtinguishFireTimer -= Time.deltaTime;
            // The timer is not reset in this class, so once it has expired the event is raised
            // again on each following Update.
            if (autoExtinguishFireTimer <= 0)
            {
                OnAutoExtinguish(new EventArgs());
            }

            if (fxAnimationTimer > 0f)
                fxAnimationTimer -= Time.deltaTime;
        }


        private Sprite setFlameAnimation()
        {

            // At or above 30 the flame is high, above 15 it is medium, and otherwise it is small.
            if (Life >= Fire.MAX_LIFE)
            {
                animator.Play("fire_high");
            }
            else if (Life > HALF_LIFE)
            {
                animator.Play("fire_medium");
            }
            else
            {
                animator.Play("fire_small");
            }

            return null;
        }


    }
}
