/*
 * Keeps named pools of reusable GameObject copies so that callers can take an active copy and hand
 * it back instead of creating and destroying objects. Each PoolItem holds one template object:
 * every copy it creates goes into AllItem, and the copies that are returned wait inactive on the
 * Available stack. PoolManager maps names to PoolItems in DisPoolItems, and the global Spawn and
 * UnSpawn calls route through that map. Pools set up in the inspector list PoolItems are
 * registered and preloaded in Awake, and more pools can be added later with CreatPool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PoolItem
{
    public bool IsExpanded;

    public string MyPoolName = string.Empty;
    public GameObject SpawnOb;

    public int InstancesToPreload = 1;

    public bool AllowInstantiateMore = true;

    public GameObject Parent;
    public bool RestScale = false;


    public PoolManager PoolManager;

    /// <summary>
    /// Holds only the inactive copies, as a subset of AllItem; the difference in size between the
    /// two is the active count.
    /// </summary>
    public Stack Available = new Stack();

    public List<GameObject> AllItem = new List<GameObject>();

    public PoolItem(GameObject ob = null, string name = null)
    {
        MyPoolName = name;
        SpawnOb = ob;
        AllItem = new List<GameObject>();
        Available = new Stack();
    }

    public void Init()
    {
        AllItem = new List<GameObject>();
        Available = new Stack();
    }

    /// <summary>
    /// All count copies are taken first and only then returned, so Spawn cannot hand the same copy
    /// back twice; with an empty Available stack, Preload(3) leaves 3 in AllItem and 3 in
    /// Available.
    /// </summary>
    public GameObject[] Preload(int count,GameObject parent = null,bool reSetPosition = false)
    {
        GameObject[] initialObjects = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            initialObjects[i] = Spawn(Vector3.zero, Quaternion.identity);
            if (parent)
            {
                initialObjects[i].transform.parent = parent.transform;
                if (reSetPosition)
                    initialObjects[i].transform.localPosition = Vector3.zero;
            }
                
        }

        for (int i = 0; i < count; i++)
        {
            UnSpawn(initialObjects[i]);
        }

        return initialObjects;
    }


    public GameObject[] PreloadFromPool()
    {
        GameObject[] initialObjects = new GameObject[InstancesToPreload];
        for (int i = 0; i < InstancesToPreload; i++)
        {
            // Unlike Preload, SetParent keeps the world position, and only the scale is reset when
            // RestScale is set.
            initialObjects[i] = Spawn(Vector3.zero, Quaternion.identity);
            if (!Parent)
                continue;
            initialObjects[i].transform.SetParent(Parent.transform);

            if (RestScale)
            {
                initialObjects[i].transform.localScale = Vector3.one;
            }
        }


        for (int i = 0; i < InstancesToPreload; i++)
        {
            UnSpawn(initialObjects[i]);
        }

        return initialObjects;
    }

    /// <summary>
    /// Instantiates only when Available is empty; otherwise it reuses the most recently returned
    /// copy and moves it.
    /// </summary>
    public GameObject Spawn(Vector3 position, Quaternion rotation)
    {
        GameObject resObj;
        if (Available.Count == 0)
        {
            resObj = UnityEngine.Object.Instantiate(SpawnOb, position, rotation) as GameObject;
            // Instantiate would add "(Clone)" to the name; keeping the template's name lets
            // PoolManager.UnSpawn(ob) find a pool that was keyed by that name.
            resObj.name = SpawnOb.name;
            AllItem.Add(resObj);
        }
        else
        {
            resObj = Available.Pop() as GameObject;
            resObj.transform.position = position;
            resObj.transform.rotation = rotation;
        }

        if (resObj == null)
            throw new Exception("对象池"+MyPoolName+"实例化对象失败");
        resObj.SetActive(true);


        return resObj;
    }

    public void UnSpawn(GameObject ob)
    {
        // Keeps a copy from being pushed twice, which would let two Spawn calls hand out the same
        // object; Contains scans the whole stack.
        if (Available.Contains(ob))
        {
            return;
        }

        Available.Push(ob);
        ob.SetActive(false);
    }

    public void UnSpawnAll()
    {
        for (int i = 0; i < AllItem.Count; i++)
        {
            GameObject item = AllItem[i];
            // Skips copies that are already inactive, and destroyed ones, which compare equal to
            // null in Unity.
            if (item != null && item.activeSelf)
            {
                UnSpawn(item);
            }
        }
    }


    public int GetActiveCount()
    {
        // Example: 5 copies created and 2 waiting gives 3 in use.
        return AllItem.Count - Available.Count;
    }

    public int GetAllCount()
    {
        return AllItem.Count;
    }

    /// <summary>
    /// Deactivates every copy and forgets them all, but never calls Destroy, so the objects stay in
    /// the scene.
    /// </summary>
    public void Clear()
    {
        UnSpawnAll();
        Available.Clear();
        AllItem.Clear();
    }
}

public class PoolManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is unset before this component has woken.
    /// </summary>
    public static PoolManager Instance;
    public static Vector3 PosZero = Vector3.zero;
    public static Quaternion QuaZero = Quaternion.identity;

    /// <summary>
    /// The lookup used by every name-based call; PoolItems is the list edited in the inspector.
    /// </summary>
    public Dictionary<string, PoolItem> DisPoolItems = new Dictionary<string, PoolItem>();
    public List<PoolItem> PoolItems = new List<PoolItem>();
    public bool ItemsExpanded = true;


    void Awake()
    {
        // Instance is assigned before the pools are built, so code that runs during preloading can
        // already reach it.
        Instance = this;
        InstantiateForPool();
    }

    void Start()
    {
    }

    /// <summary>
    /// Without poolName, the template's name is the key; Dictionary.Add throws if the key is
    /// already taken.
    /// </summary>
    public PoolItem CreatPool(GameObject item,string poolName = null)
    {
        if (item == null)
        {
            throw new Exception("创建池失败,对象为空");
        }
        PoolItem newItem;
        if (poolName!=null)
        {
            newItem = new PoolItem(item, poolName);
            DisPoolItems.Add(poolName, newItem);
        }
        else
        {
            newItem = new PoolItem(item, item.name);
            DisPoolItems.Add(item.name, newItem);
        }
        PoolItems.Add(newItem);
        return newItem;
    }

    public PoolItem CreatPool(GameObject item, int preLoad,string poolName = null)
    {
        PoolItem newItem = CreatPool(item,poolName);
        newItem.Preload(preLoad);
        return newItem;
    }
    
    public PoolItem CreatPool(GameObject item, int preLoad,GameObject parent, string poolName = null)
    {
        PoolItem newItem = CreatPool(item,poolName);
        newItem.Preload(preLoad,parent);
        return newItem;
    }

    public void RemovePool(string poolName)
    {
        if (!DisPoolItems.ContainsKey(poolName))
        {
            throw new Exception("对象池并没有" + poolName);
        }

        PoolItem item = DisPoolItems[poolName];
        item.Clear();
        DisPoolItems.Remove(poolName);
    }

    public void ClearAllPools()
    {
        foreach (KeyValuePair<string, PoolItem> dicInfo in DisPoolItems)
        {
            dicInfo.Value.Clear();
        }

        DisPoolItems.Clear();
    }

    public GameObject Spawn(string name)
    {
        if (!DisPoolItems.ContainsKey(name))
        {
            throw new Exception("获取对象池" + name + "失败");
        }

        // The copy is placed at the origin; the overload below then moves it.
        return DisPoolItems[name].Spawn(PosZero, QuaZero);
    }


    public GameObject Spawn(string name, Vector3 position, Quaternion quaternion)
    {
        GameObject go = Spawn(name);
        go.transform.position = position;
        go.transform.rotation = quaternion;
        return go;
    }

    /// <summary>
    /// Finds the pool by the object's own name, which only works when that name matches the pool
    /// key.
    /// </summary>
    public void UnSpawn(GameObject ob)
    {
        if (!DisPoolItems.ContainsKey(ob.name))
        {
            throw new Exception("获取对象池" + ob.name + "失败");
        }

        var pool = DisPoolItems[ob.name];
        pool.UnSpawn(ob);
    }

    public void UnSpawn(GameObject ob, string poolName)
    {
        if (!DisPoolItems.ContainsKey(poolName))
        {
            throw new Exception("获取对象池" + poolName + "失败");
        }

        var pool = DisPoolItems[poolName];
        pool.UnSpawn(ob);
    }

    public PoolItem GetPool(string poolName)
    {
        if (!DisPoolItems.ContainsKey(poolName))
        {
            Debug.Log("获取对象池" + poolName + "失败");
            return null;
        }
        return DisPoolItems[poolName];
    }

    /// <summary>
    /// The first pool with a given name wins, and later duplicates are logged and skipped; negative
    /// preload counts and missing templates are skipped without a message.
    /// </summary>
    public void InstantiateForPool()
    {
        foreach (PoolItem pool in PoolItems)
        {
            if (pool.InstancesToPreload < 0 || pool.SpawnOb == null)
            {
                continue;
            }

            string poolName = pool.MyPoolName;
            if (DisPoolItems.ContainsKey(poolName))
            {
                Debug.Log(
                    "You have more than one instance of '" + poolName + "' in Pool Boss. Skipping the second instance.");
                continue;
            }

            // Replaces the collections with fresh empty ones, so any stale content from the
            // inspector is dropped before preloading.
            pool.Init();
            DisPoolItems.Add(poolName, pool);
            pool.PreloadFromPool();
        }
    }

    public int GetActiveCount(string poolName)
    {
        if (!DisPoolItems.ContainsKey(poolName))
        {
            throw new Exception("没有" + poolName + "池");
        }

        return DisPoolItems[poolName].AllItem.Count - DisPoolItems[poolName].Available.Count;
    }

    public int GetAvailableCount(string poolName)
    {
        if (!DisPoolItems.ContainsKey(poolName))
        {
            throw new Exception("没有" + poolName + "池");
        }

        return DisPoolItems[poolName].Available.Count;
    }

    public void SortByName()
    {
        // Ordinal comparison sorts by character codes, so upper-case names come before lower-case
        // ones.
        PoolItems.Sort((a,b)=>String.Compare(a.MyPoolName, b.MyPoolName, StringComparison.Ordinal));
    }

    public void CreateNewPoolItem()
    {
        PoolItems.Add(new PoolItem());
    }
}
