using UnityEngine;

namespace IxriRen.RightClick.ProcGen
{
    // spawn a random object at the location of this component, with no life cycle logic
    public class RandomObjectOnStart : MonoBehaviour
    {
        public GameObject[] Prefabs;

        // instantiate a random object variation on start
        private void Start()
        {
            InstantiateRandomObject(Prefabs);
        }

        private void InstantiateRandomObject(GameObject[] prefabs)
        {
            // Prefabs must be non-empty, and the spawned object is not parented or tracked.
            Instantiate(prefabs[Random.Range(0, prefabs.Length)], transform.position, Quaternion.identity);
        }
    }
}
