/*
 * One pool, reached through the static Instance set in Awake, with a first-in first-out queue of
 * inactive objects per name. Recycle deactivates an object and queues it under the given name.
 * Spawn hands back the oldest queued object that still exists, moved and reactivated, or else
 * instantiates the prefab whose GameObject name equals the name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxriRen.RightClick.Core
{
    /// <summary>
    /// Reuses recycled objects by name, and instantiates the prefab of that name when none is left.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        public static ObjectPool Instance;

        public GameObject[] Prefabs;

        private Dictionary<string, Queue<GameObject>> RecycledObjects = new Dictionary<string, Queue<GameObject>>();

        private void Awake()
        {
            Instance = this;
        }

        public GameObject Spawn(string name)
        {
            return Spawn(name, Vector3.zero);
        }

        public GameObject Spawn(string name, Vector3 position)
        {
            return Spawn(name, position, Quaternion.identity);
        }

        public GameObject Spawn(string name, Vector3 position, Quaternion rotation)
        {
            // A name never recycled has no queue and goes straight to instantiation.
            if (RecycledObjects.TryGetValue(name, out Queue<GameObject> recycled))
            {
                while (recycled.Count > 0)
                {
                    GameObject obj = recycled.Dequeue();
                    // Skips objects destroyed while they waited in the pool.
                    if (!obj) continue;

                    obj.transform.position = position;
                    obj.transform.rotation = rotation;
                    obj.SetActive(true);
                    return obj;
                }
            }

            // The first prefab with that exact name is used; the new instance is not queued until
            // it is recycled.
            GameObject prefab = System.Array.Find(Prefabs, p => p.name == name);
            return Instantiate(prefab, position, rotation);
        }

        public void Recycle(string name, GameObject obj)
        {
            obj.SetActive(false);

            if (!RecycledObjects.ContainsKey(name))
            {
                RecycledObjects[name] = new Queue<GameObject>();
            }
            RecycledObjects[name].Enqueue(obj);
        }
    }
}
