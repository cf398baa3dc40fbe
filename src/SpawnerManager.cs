/*
 * Sends object creation and destruction through one ObjectPool built from the ObjectPoolMain
 * prefab. The pool is made lazily by the Pooler getter or when a scene loads. CreatePool returns
 * early while the stored pool exists, so a new one is made only when the stored reference is null
 * or its object has been destroyed. Every spawn and recycle call goes through Pooler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnerManager : InstanceManager<SpawnerManager>
{
    public GameObject ObjectPoolMain;

    private ObjectPool pooler;

    public ObjectPool Pooler
    {
        get
        {
            if (pooler == null) CreatePool();
            return pooler;
        }

        set => pooler = value;
    }

    void Awake()
    {
        // On each scene load, a fresh pool is made if the stored one is gone, for example
        // destroyed along with the previous scene.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
        {
            CreatePool();
        };
    }

    void CreatePool()
    {
        if (pooler != null) return;
        GameObject poolMain = UnityEngine.Object.Instantiate(ObjectPoolMain);
        pooler = poolMain.GetComponent<ObjectPool>();
    }

    public GameObject Instantiate(GameObject prefab)
    {
        GameObject result = Pooler.Spawn(prefab);
        return result;
    }

    public GameObject Instantiate(GameObject prefab, Transform parent, Vector3 position)
    {
        GameObject result = Pooler.Spawn(prefab, parent, position);
        return result;
    }

    public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject result = Pooler.Spawn(prefab, position, rotation);
        return result;
    }

    public void Destroy(GameObject gameObj)
    {
        // A null object is ignored instead of being passed to the pool.
        if (gameObj == null) return;
        Pooler.Recycle(gameObj);
    }

    public void DelayDestroy(GameObject gameObj)
    {
        StartCoroutine(_DelayDestroy(gameObj));
    }

    private IEnumerator _DelayDestroy(GameObject gameObj)
    {
        // The object is unparented first, so it is not moved or destroyed with its old parent
        // during the 0.3-second wait before it is recycled.
        gameObj.transform.SetParent(null);
        yield return new WaitForSeconds(0.3f);
        Pooler.Recycle(gameObj);
    }

    public void RecycleAll()
    {
        Pooler.RecycleAll();
    }
}
