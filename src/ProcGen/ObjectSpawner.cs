using UnityEngine;
using IxriRen.RightClick.Core;

namespace IxriRen.RightClick.ProcGen
{
    // spawn objects (goals, flora) to the level
    public class ObjectSpawner : MonoBehaviour
    {
        public float SpawnCooldown;
        public string ObjectPoolName;
        public GameObject Prefab;

        private bool IsObjectUp; // is the spawned object currently active?
        private float LastDestroyedTime;
        private GameObject Instance;

        // spawn at the very beginning, and update check for spawn logic
        private void Start()
        {
            // The first spawn ignores the cooldown.
            Spawn();
        }

        private void Update()
        {
            UpdateObjectUpCheck();
            UpdateSpawn();
        }

        // check for instance destroy, decide whether spawning is allowed
        private void UpdateObjectUpCheck()
        {
            if (IsObjectUp && !CheckObjectUp())
            {
                IsObjectUp = false;
                LastDestroyedTime = Time.time;
            }
        }

        private void UpdateSpawn()
        {
            // cooldown check
            if (!CanSpawn())
            {
                return;
            }

            Spawn();
        }

        // actual instantiation process, check for whether we're recycling an object pool or creating a new object at given prefab position
        private void Spawn()
        {
            if (HasObjectPoolName())
            {
                // Pooled objects count as gone once deactivated; instantiated ones count as gone
                // once destroyed.
                Instance = ObjectPool.Instance.Spawn(ObjectPoolName, transform.position);
            }
            else
            {
                Instance = Instantiate(Prefab, transform.position, Quaternion.identity);
            }

            IsObjectUp = true;
        }

        private bool CanSpawn()
        {
            // cooldown check
            return !IsObjectUp && Time.time - LastDestroyedTime > SpawnCooldown;
        }

        private bool HasObjectPoolName()
        {
            // different spawning strategy
            return ObjectPoolName.Length > 0;
        }

        // check for either object pool or normal prefab instance active state
        private bool CheckObjectUp()
        {
            if (HasObjectPoolName())
            {
                if (Instance && Instance.activeSelf)
                {
                    return true;
                }
                return false;
            }
            else if (Instance)
            {
                return true;
            }
            return false;
        }
    }
}
