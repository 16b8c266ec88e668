/*
 * Keeps three pools of reusable asteroid objects (small, medium and large). Start pre-fills each
 * pool with pooledAmount inactive copies, each cloned from a prefab picked at random from the
 * matching array. The Get methods hand out the first inactive object in a pool. When none is free
 * and willGrow is set, they clone one more random prefab into that pool. An object counts as free
 * only by being inactive in the hierarchy, so callers must activate what they receive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolerScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several poolers exist, the last one to wake is the one published here.
    /// </summary>
    public static ObjectPoolerScript current;

    public GameObject[] smallAsteroid;
    public GameObject[] mediumAsteroid;
    public GameObject[] largeAsteroid;

    public List<GameObject> smallAsteroids;
    public List<GameObject> mediumAsteroids;
    public List<GameObject> largeAsteroids;
    /// <summary>
    /// Scratch fields reused by Start and all three Get methods to hold the chosen prefab index and
    /// prefab.
    /// </summary>
    private GameObject asteroid;
    private int asteroidID;

    /// <summary>
    /// Prefab counts per size, cached in Start and used as the exclusive upper bound of
    /// Random.Range, so indices run from 0 to Length-1. An empty array yields index 0, and the
    /// lookup throws.
    /// </summary>
    private int typeOfSmallAsteroid;
    private int typeOfMediumAsteroid;
    private int typeOfLargeAsteroid;

    /// <summary>
    /// Initial size of each pool; with 20, Start creates 60 objects in total.
    /// </summary>
    public int pooledAmount = 20;
    public bool willGrow = true;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        transform.parent = transform;
        typeOfSmallAsteroid = smallAsteroid.Length;
        typeOfMediumAsteroid = mediumAsteroid.Length;
        typeOfLargeAsteroid = largeAsteroid.Length;

        // small asteroids
        smallAsteroids = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            asteroidID = Random.Range(0, typeOfSmallAsteroid);
            asteroid = smallAsteroid[asteroidID];

            GameObject obj = Instantiate(asteroid);
            // Deactivated at once so the Get methods count the copy as free.
            obj.SetActive(false);
            obj.transform.parent = transform; //parent a fixed parent
            smallAsteroids.Add(obj);
        }

        // medium asteroids
        mediumAsteroids = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            asteroidID = Random.Range(0, typeOfMediumAsteroid);
            asteroid = mediumAsteroid[asteroidID];

            GameObject obj = Instantiate(asteroid);
            obj.SetActive(false);
            obj.transform.parent = transform; //parent a fixed parent
            mediumAsteroids.Add(obj);
        }

        // large asteroids
        largeAsteroids = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            asteroidID = Random.Range(0, typeOfLargeAsteroid);
            asteroid = largeAsteroid[asteroidID];

            GameObject obj = Instantiate(asteroid);
            obj.SetActive(false);
            obj.transform.parent = transform; //parent a fixed parent
            largeAsteroids.Add(obj);
        }
    }

    public GameObject GetSmallAsteroid()
    {
        int size = smallAsteroids.Count;
        for (int i = 0; i < size; i++)
        {
            // activeInHierarchy also reads false while the pooler object itself is inactive, since
            // every copy is parented to it, so all copies then count as free.
            if (!smallAsteroids[i].activeInHierarchy)
            {
                return smallAsteroids[i];
            }
        }
        // The scan found no free object, so the pool grows by one random prefab when allowed;
        // otherwise null is returned, which callers must handle.
        if (willGrow)
        {
            asteroidID = Random.Range(0, typeOfSmallAsteroid);
            asteroid = smallAsteroid[asteroidID];

            GameObject obj = Instantiate(asteroid);
            obj.SetActive(false);
            obj.transform.parent = transform; //parent a fixed parent
            smallAsteroids.Add(obj);

            // Returned inactive and already listed, so the next call hands out this same object
            // unless the caller activates it first.
            return obj;
        }
        return null;
    }

    public GameObject GetMediumAsteroid()
    {
        int size = mediumAsteroids.Count;
        for (int i = 0; i < size; i++)
        {
            if (!mediumAsteroids[i].activeInHierarchy)
            {
                return mediumAsteroids[i];
            }
        }
        if (willGrow)
        {
            asteroidID = Random.Range(0, typeOfMediumAsteroid);
            asteroid = mediumAsteroid[asteroidID];

            GameObject obj = Instantiate(asteroid);
            obj.SetActive(false);
            obj.transform.parent = transform; //parent a fixed parent
            mediumAsteroids.Add(obj);

            return obj;
        }
        return null;
    }

    public GameObject GetLargeAsteroid()
    {
        int size = largeAsteroids.Count;
        for (int i = 0; i < size; i++)
        {
            if (!largeAsteroids[i].activeInHierarchy)
            {
                return largeAsteroids[i];
            }
        }
        if (willGrow)
        {
            asteroidID = Random.Range(0, typeOfLargeAsteroid);
            asteroid = largeAsteroid[asteroidID];

            GameObject obj = Instantiate(asteroid);
            obj.SetActive(false);
            obj.transform.parent = transform; //parent a fixed parent
            largeAsteroids.Add(obj);

            return obj;
        }
        return null;
    }

}
