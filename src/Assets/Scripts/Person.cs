/*
 * Tracks how long a person has been waiting and raises an event when the ladder firefighter
 * touches them. Update adds frame time to a private timer and sets the public dead flag once the
 * timer passes MaxLifeTime. Initialize resets the timer and the dead flag, but not rescued. A
 * trigger contact with an object tagged ladder_fireman raises PersonRescued through OnRescued, at
 * most once and only while the person is alive.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Person : MonoBehaviour
    {
        public Vector2 Position;
        public float MaxLifeTime = 10f;
        public string Gender = "F";

        public event System.EventHandler PersonRescued;
        public event System.EventHandler PersonDied;

        public Window relatedWindow;

        private float lifeTimer;
        public bool dead;
        private bool rescued;

        public void Initialize()
        {
            lifeTimer = 0;
            dead = false;
        }

        void Update()
        {
            
            // With the default MaxLifeTime of 10, a person is dead on the first frame at which the
            // accumulated time exceeds 10 seconds. The dead flag then stays true until Initialize
            // is called.
            lifeTimer += Time.deltaTime;

            if (lifeTimer > MaxLifeTime)
            {
                dead = true;
            }
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            // The rescued and dead checks keep a second ladder contact, or contact with a dead
            // person, from raising PersonRescued.
            if (col.tag == "ladder_fireman" && !rescued && !dead)
            {
                this.OnRescued(new System.EventArgs() );
            }
        }

        protected virtual void OnRescued(System.EventArgs e)
        {
            System.EventHandler handler = this.PersonRescued;
            if (handler != null)
            {
                // rescued is set only when someone has subscribed. Without a subscriber, a later
                // ladder contact can still lead to a rescue.
                this.rescued = true;
                handler(this, e);
            }
        }

        protected virtual void OnDied(System.EventArgs e)
        {
            System.EventHandler handler = this.PersonDied;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
