/*
 * Spawns puffs of smoke where water particles hit objects tagged fire. Update flips the odd flag
 * every frame, and OnParticleCollision acts only while the flag is true. As a result, puffs are
 * made on alternate frames at most. Each spawned puff plays its SmokeRound animation and receives
 * a LimitedLifeObject component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class Water : MonoBehaviour
    {
        const int MAX_EVENTS = 2;
        private ParticleSystem part;
        /// <summary>
        /// The list is reused across collision callbacks, and GetCollisionEvents refills it for
        /// each colliding object.
        /// </summary>
        public List<ParticleCollisionEvent> collisionEvents;
        public GameObject smokeModel;

        bool odd = false;
        // Use this for initialization
        void Start()
        {
            part = GetComponent<ParticleSystem>();
            collisionEvents = new List<ParticleCollisionEvent>();
        }

        void Update()
        {
            odd = !odd;
        }

        void OnParticleCollision(GameObject other)
        {

            // The frame gate comes first, so on the frames in between no collision events are
            // fetched at all.
            if (odd && other.tag.Equals("fire"))
            {
                int numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);
                if (numCollisionEvents > 0)
                {
                    // Only the first event's intersection point is used, so one callback produces
                    // at most one puff no matter how many particles hit.
                    GameObject smoke = Instantiate(this.smokeModel, collisionEvents[0].intersection, Quaternion.identity);
                    smoke.GetComponentInChildren<Animator>().Play("SmokeRound");
                    LimitedLifeObject limit = smoke.AddComponent(typeof(LimitedLifeObject)) as LimitedLifeObject;
                    // The component is given the smoke object itself together with the value 1.
                    limit.Initialize(smoke, 1);
                }
            }
        }
    }
}
