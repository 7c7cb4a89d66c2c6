/*
 * Keeps lists of pending spawn points and chunk particles. Each frame while a player exists, it
 * spawns every pending entry that has come within range ahead of the player and drops those
 * already behind it. Spawned objects and fx come from the attached ObjectPool, which registers a
 * prefab the first time it is used. Fx that GfxController objects ask for are queued and played on
 * a later pass of Update, and LateUpdate turns enemy animators on and off by their distance along
 * z. DeleteUnusedResource prunes entries of chunks that are gone and then unloads unused assets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the level's game elements and chunk particles from their points as the player comes within
/// view distance, and pools every spawned object, fx and drop.
/// </summary>
[RequireComponent(typeof(ObjectPool))]
public class GameElementController : MonoBehaviour
{
    private static GameElementController instance;

    public static GameElementController Instance
    {
        get
        {
            // `!instance` is also true for a destroyed component, so the getter searches the scene
            // again after the old controller is destroyed.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(GameElementController)) as GameElementController;
            }
            return instance;
        }
    }

    /// <summary>
    /// Awake fills this from the required ObjectPool, or adds an ObjectPool when none is found.
    /// </summary>
    [HideInInspector]
    public ObjectPool pool;

    /// <summary>Elements and particles are spawned when they are this close ahead of the player.</summary>
    public float visibleDistance = 60f;

    /// <summary>No element is spawned while set (boss fights).</summary>
    [System.NonSerialized]
    public bool disableSpawn;

    [Header("Dog food drop")]
    [Range(0, 1)]
    public float dropDogFoodP = 0.3f;
    public int dogFoodMin = 1;
    public int dogFoodMax = 3;
    public GameObject dogFood;

    /// <summary>How many objects are preloaded in the pool for a prefab met the first time.</summary>
    public int defaultPreloadCount = 2;

    /// <summary>
    /// Points waiting to spawn. Each one leaves the list once it comes within its distance, so it
    /// is spawned at most once.
    /// </summary>
    private readonly List<GameElementPoint> elementPoints = new List<GameElementPoint>();
    private readonly List<Chunk.ChunkManagedParticle> particlePoints = new List<Chunk.ChunkManagedParticle>();
    private readonly List<ParticleRequest> particleRequests = new List<ParticleRequest>();
    private readonly List<Animator> enemyAnimators = new List<Animator>();
    private readonly List<GameObject> spawnedParticles = new List<GameObject>();

    private class ParticleRequest
    {
        public GameObject prefab;
        public GfxController user;
        public bool overrideDistance;
        public float viewDistance;
    }

    void Awake()
    {
        instance = this;
        pool = GetComponent<ObjectPool>();
        if (pool == null)
        {
            pool = gameObject.AddComponent<ObjectPool>();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Spawning needs the player's position. Queued fx are played even without a player, and in
    /// that case no distance check is made.
    /// </summary>
    void Update()
    {
        PlayerController player = PlayerController.Instance;
        if (player != null)
        {
            SpawnElements();
            SpawnChunkParticles();
        }
        PlayRequestedParticles();
    }

    /// <summary>Takes in a chunk's element points; each is spawned when the player comes near.</summary>
    public void AddGameElementPoint(List<GameElementPoint> points)
    {
        if (points == null)
        {
            return;
        }
        foreach (var point in points)
        {
            // Points without a prefab are never queued, and Contains stops a repeated call for the
            // same chunk from adding a point twice.
            if (point != null && point.prefab != null && !elementPoints.Contains(point))
            {
                elementPoints.Add(point);
            }
        }
    }

    /// <summary>Takes in a chunk's managed particles; each is played when the player comes near.</summary>
    public void AddParticleElementPoint(List<Chunk.ChunkManagedParticle> particles, Chunk owner)
    {
        if (particles == null)
        {
            return;
        }
        foreach (var particle in particles)
        {
            if (particle != null && particle.particlePrefab != null && !particlePoints.Contains(particle))
            {
                // The owner is set only when the particle is first added. It is the fallback
                // parent and the object DeleteUnusedResource checks.
                particle.owner = owner;
                particlePoints.Add(particle);
            }
        }
    }

    private void SpawnElements()
    {
        if (disableSpawn)
        {
            return;
        }
        // Walking backwards lets RemoveAt drop an entry without skipping the next one.
        for (int i = elementPoints.Count - 1; i >= 0; i--)
        {
            var point = elementPoints[i];
            if (point == null)
            {
                elementPoints.RemoveAt(i);
                continue;
            }
            float distance = point.overrideSpawnDistance ? point.spawnDistance : visibleDistance;
            float toPlayer = point.Distance2Player();
            if (toPlayer > distance)
            {
                continue;
            }
            // A point in range is removed before spawning, so it is handled once, even if it lies
            // behind the player or the pool returns nothing. With visibleDistance 60, a point 40
            // ahead spawns, one 70 ahead waits, and one at -5 is dropped.
            elementPoints.RemoveAt(i);
            if (toPlayer < 0f)
            {
                continue;   // already behind the player
            }
            var element = GetFreeObject(point.prefab);
            if (element == null)
            {
                continue;
            }
            // Position and rotation are set before SetActive(true), so the object's enable logic
            // sees its final pose.
            element.transform.position = point.transform.position;
            element.transform.rotation = point.transform.rotation;
            element.SetActive(true);
            point.elementInstance = element.GetComponent<IDynamicGroupElement>();
            // The true argument also reaches inactive children, so every recyclable part is reset,
            // not only the visible ones.
            foreach (var item in element.GetComponentsInChildren<IRecyclableInstance>(true))
            {
                item.ActiveInstance();
            }
        }
    }

    private void SpawnChunkParticles()
    {
        for (int i = particlePoints.Count - 1; i >= 0; i--)
        {
            var particle = particlePoints[i];
            float toPlayer = particle.Distance2Player();
            if (toPlayer > visibleDistance)
            {
                continue;
            }
            particlePoints.RemoveAt(i);
            if (toPlayer < 0f)
            {
                continue;
            }
            // The parent falls back from parentNode to the owning chunk, then to none, which
            // leaves the fx at the scene root.
            Transform parent = particle.parentNode ? particle.parentNode : (particle.owner ? particle.owner.transform : null);
            var fx = PlayParticle(particle.particlePrefab, parent);
            if (fx == null)
            {
                continue;
            }
            fx.transform.localPosition = particle.localPosition;
            fx.transform.localRotation = particle.localRotation;
            // A zero localScale counts as unset and keeps the Vector3.one that PlayParticle gave.
            if (particle.localScale != Vector3.zero)
            {
                fx.transform.localScale = particle.localScale;
            }
        }
    }

    /// <summary>A free pooled copy of <paramref name="prefab"/> (the prefab is registered the first time).</summary>
    public GameObject GetFreeObject(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        if (!pool.CheckPrefabInPool(prefab))
        {
            pool.RegisterPrefab(prefab, defaultPreloadCount, true);
        }
        return pool.GetFreeObject(prefab);
    }

    /// <summary>Plays a pooled copy of a particle prefab under <paramref name="parent"/>.</summary>
    public GameObject PlayParticle(GameObject prefab, Transform parent)
    {
        var fx = GetFreeObject(prefab);
        if (fx == null)
        {
            return null;
        }
        // SetParent with false keeps the local values, which are then reset so a reused fx carries
        // no transform from its last use.
        fx.transform.SetParent(parent, false);
        fx.transform.localPosition = Vector3.zero;
        fx.transform.localRotation = Quaternion.identity;
        fx.transform.localScale = Vector3.one;
        fx.SetActive(true);
        foreach (var ps in fx.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Play();
        }
        if (!spawnedParticles.Contains(fx))
        {
            spawnedParticles.Add(fx);
        }
        return fx;
    }

    /// <summary>Stops a particle from PlayParticle and gives it back to the pool.</summary>
    public void StopParticle(GameObject fx)
    {
        if (fx == null)
        {
            return;
        }
        foreach (var ps in fx.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Stop();
            // Clear after Stop removes particles that are still alive, so the next PlayParticle
            // starts the fx empty.
            ps.Clear();
        }
        spawnedParticles.Remove(fx);
        // The fx moves under this controller before it goes back to the pool, so it no longer
        // follows, or is destroyed with, the object it played on.
        fx.transform.SetParent(transform, false);
        pool.SetFreeObject(fx);
    }

    /// <summary>Asks for the fx of a GfxController; it is played on a later frame under the controller's fxParent.</summary>
    public void RegisterParticle(GameObject prefab, GfxController user, bool overrideDistance, float viewDistance)
    {
        if (prefab == null || user == null)
        {
            return;
        }
        particleRequests.Add(new ParticleRequest
        {
            prefab = prefab,
            user = user,
            overrideDistance = overrideDistance,
            viewDistance = viewDistance,
        });
    }

    private void PlayRequestedParticles()
    {
        if (particleRequests.Count == 0)
        {
            return;
        }
        // The queue is copied and cleared first, so requests registered while this loop runs wait
        // for the next call instead of changing the list being walked.
        var requests = particleRequests.ToArray();
        particleRequests.Clear();
        PlayerController player = PlayerController.Instance;
        foreach (var request in requests)
        {
            var user = request.user;
            // A user that already holds an fxInstance is skipped, so repeated requests give a
            // single fx.
            if (user == null || !user.isActiveAndEnabled || user.fxInstance != null)
            {
                continue;
            }
            if (player != null)
            {
                float distance = user.transform.position.z - player.transform.position.z;
                float range = request.overrideDistance ? request.viewDistance : visibleDistance;
                // Out-of-range requests are dropped, not kept. With a range of 60, a user at z 100
                // and the player at z 30 gives 70 and is skipped; a user at z 80 gives 50 and
                // plays.
                if (distance > range || distance < -range)
                {
                    continue;
                }
            }
            user.fxInstance = PlayParticle(request.prefab, user.fxParent ? user.fxParent : user.transform);
        }
    }

    /// <summary>Keeps an enemy's animator: it runs only while the enemy is within view distance of the player.</summary>
    public void RegisterEnemyAnimator(Animator animator)
    {
        if (animator != null && !enemyAnimators.Contains(animator))
        {
            enemyAnimators.Add(animator);
        }
    }

    void LateUpdate()
    {
        PlayerController player = PlayerController.Instance;
        if (player == null)
        {
            return;
        }
        float playerZ = player.transform.position.z;
        for (int i = enemyAnimators.Count - 1; i >= 0; i--)
        {
            var animator = enemyAnimators[i];
            if (animator == null)
            {
                enemyAnimators.RemoveAt(i);
                continue;
            }
            float distance = animator.transform.position.z - playerZ;
            // Both bounds are strict, so with visibleDistance 60 an animator exactly 60 ahead or
            // behind is disabled.
            bool visible = distance < visibleDistance && distance > -visibleDistance;
            if (animator.enabled != visible)
            {
                animator.enabled = visible;
            }
        }
    }

    /// <summary>After a change of scene style: forgets the points and fx of chunks that are gone.</summary>
    public void DeleteUnusedResource()
    {
        // The lists are pruned before UnloadUnusedAssets, so entries for removed chunks no longer
        // reference their prefabs when it looks for unused assets.
        elementPoints.RemoveAll(p => p == null || p.owner == null || !p.owner.gameObject.activeInHierarchy);
        particlePoints.RemoveAll(p => p.owner == null || !p.owner.gameObject.activeInHierarchy);
        spawnedParticles.RemoveAll(fx => fx == null);
        enemyAnimators.RemoveAll(a => a == null);
        Resources.UnloadUnusedAssets();
    }
}
