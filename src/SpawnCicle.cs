/*
 * Runs one timed spawn window, advanced by calling Spawn once per frame with the frame time.
 * Between startTime and endTime it instantiates the prefab under the parent every rate seconds.
 * Without a prefab it instead sends NewWave to the parent once inside the window. Horde
 * temporarily swaps in a different rate, and Active turns false once the accumulated time reaches
 * endTime.
 */
using UnityEngine;

public class SpawnCicle {
    private float startTime;
    private float endTime;

    private float time;
    private float spawnTimer;
    private float hordeTimer;
    private float rate;
    private float initialRate;
    private bool active = true;
    private bool waveSignal = false;

    private Transform prefab;
    private GameObject parent;
    private float spawnCounter;

    /// <summary>
    /// Passing no prefab makes this a wave-signal window instead of a spawning one.
    /// </summary>
    public SpawnCicle(GameObject parent, float startTime, float endTime, float rate, Transform prefab = null) {
        active = true;
        this.parent = parent;
        this.startTime = startTime;
        this.endTime = endTime;
        initialRate = rate;
        this.rate = initialRate;
        this.prefab = prefab;
    }

    public void Spawn(float deltaTime, Vector3 spawnRadius, GameObject lookAt = null, float randomAngle = 0.0f) {
        time += deltaTime;

        // The horde countdown restores the original rate when it runs out: Horde(5, 0.2) on a
        // 1-second rate spawns every 0.2 seconds for 5 seconds, then every second again.
        if (hordeTimer > 0) {
            hordeTimer -= deltaTime;

            if (hordeTimer <= 0) {
                hordeTimer = 0;
                rate = initialRate;
            }
        }

        if (time >= startTime && time <= endTime) {
            if (prefab != null) {
                spawnTimer += deltaTime;
                // At most one spawn happens per call. The timer resets to zero instead of
                // subtracting rate, so overshoot is dropped: with rate 0.5 and 0.3-second frames,
                // spawns happen at 0.6, 1.2 and so on.
                if (spawnTimer >= rate) {
                    Transform go = GameObject.Instantiate(prefab);
                    if (spawnRadius == Vector3.zero) {
                        // spawn on spawner's position
                        go.position = parent.transform.position;
                    } else {
                        // Spawn anywhere inside our spawnRadius
                        Vector3 newSpawnPoint = Vector3.zero;
                        // Each axis is drawn uniformly within plus or minus its radius component,
                        // so spawnRadius acts as the half-size of a box around the parent.
                        newSpawnPoint.x = parent.transform.position.x + Random.Range(-spawnRadius.x, spawnRadius.x);
                        newSpawnPoint.y = parent.transform.position.y + Random.Range(-spawnRadius.y, spawnRadius.y);
                        newSpawnPoint.z = parent.transform.position.z + Random.Range(-spawnRadius.z, spawnRadius.z);

                        go.position = newSpawnPoint;
                    }
                    // Parenting after the world position is set keeps the instance where it was
                    // placed.
                    go.parent = parent.transform;

                    if (lookAt != null) {
                        go.LookAt(lookAt.transform.position);
                    }

                    // Random pitch and yaw of up to randomAngle degrees are added after LookAt,
                    // scattering the facing around the target.
                    if (randomAngle != 0) {
                        go.Rotate(new Vector3(Random.Range(-randomAngle, randomAngle), Random.Range(-randomAngle, randomAngle), 0.0f));
                    }

                    spawnTimer = 0;
                    spawnCounter++;
                }
            } else {
                if (!waveSignal) {
                    parent.SendMessage("NewWave");
                    waveSignal = true;
                }
            }
        }

        // The window end is inclusive: the call that reaches endTime can still spawn before the
        // window turns inactive.
        if (time >= endTime) {
            active = false;
        }
    }

    public bool Active {
        get {
            return active;
        }
    }

    public float SpawnCounter {
        get {
            return spawnCounter;
        }
    }

    public Transform Prefab {
        get {
            return prefab;
        }
    }

    public void Horde(float periodTime, float rate) {
        this.rate = rate;
        hordeTimer = periodTime;
    }
}
