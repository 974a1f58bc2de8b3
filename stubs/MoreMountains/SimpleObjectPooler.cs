// Stand-in for MoreMountains.Tools' SimpleObjectPooler: a pool of inactive copies of one object.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class SimpleObjectPooler : MonoBehaviour
    {
        public GameObject GameObjectToPool;
        public int PoolSize = 10;

        protected List<GameObject> _pooledGameObjects = new List<GameObject>();

        /// <summary>Adds PoolSize inactive copies of GameObjectToPool, parented to the pooler.</summary>
        public void Init()
        {
            for (int i = 0; i < PoolSize; i++)
            {
                AddOneObjectToThePool();
            }
        }

        /// <summary>An inactive pooled object; the pool grows by one when none is free.</summary>
        public GameObject GetPooledGameObject()
        {
            foreach (GameObject obj in _pooledGameObjects)
            {
                if (obj != null && !obj.activeSelf)
                {
                    return obj;
                }
            }
            return AddOneObjectToThePool();
        }

        public void Clean()
        {
            foreach (GameObject obj in _pooledGameObjects)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            _pooledGameObjects.Clear();
        }

        protected GameObject AddOneObjectToThePool()
        {
            GameObject obj = (GameObject)Instantiate(GameObjectToPool);
            obj.SetActive(false);
            obj.transform.parent = transform;
            _pooledGameObjects.Add(obj);
            return obj;
        }
    }
}
