/*
 * Destroys the GameObject passed to Initialize once the time summed from Time.deltaTime exceeds
 * MaxLife seconds. Level attaches one to each score billboard with 0.5 s.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class LimitedLifeObject : MonoBehaviour
    {
        GameObject GameObj;
        float lifeTime = 0;

        float MaxLife = 1;

        public void Initialize(GameObject gameObj, float maxLife = 1)
        {
            GameObj = gameObj;
            MaxLife = maxLife;
            lifeTime = 0;
        }

        void Update()
        {
            lifeTime += Time.deltaTime;

            if (lifeTime > MaxLife)
            {
                Destroy(GameObj.gameObject);
            }
        }
    }
}
