/*
 * Builds one SpawnCicle for each start/end pair in spawnTimes and, every frame, advances each
 * cicle that is still active. NewWave is the message that prefab-less cicles send to this object;
 * it plays the wave text animation and forwards NewWave to the object named GameController.
 * BoostSpawn lets other code speed up the cicles for a given prefab.
 */
using UnityEngine;

public class SpawnerBehaviour : MonoBehaviour {
    // these are really the "cicles" from when this spawner starts until the end of the wave.
    public float[] spawnTimes;
    public Transform[] prefabs;
    public float[] spawnRates;

    // if not set, it spawns from the spawner's position
    public Vector3 spawnRadius = Vector3.zero;

    public GameObject pointToFollow;
    public float randomAngle;

    public GameObject newWaveText;

    private bool isActive = true;
    private SpawnCicle[] cicles;
    private int cicleCount;

    private float dieTimer = 3;
    private float totalTime = 0;

    // Use this for initialization
    void Start() {
        // spawnTimes must hold whole pairs, and spawnRates and prefabs need one entry per pair.
        cicles = new SpawnCicle[(spawnTimes.Length + 1) / 2];

        int index = 0;
        for (int i = 0; i < spawnTimes.Length; i += 2) {
            // With spawnTimes [0, 10, 5, 20], pair (0, 10) uses index 0 and pair (5, 20) uses
            // index 1 through (i + 1) / 2, and totalTime ends at 20, the latest end time.
            cicles[index] = new SpawnCicle(this.gameObject, spawnTimes[i], spawnTimes[i + 1], spawnRates[(i + 1) / 2], prefabs[(i + 1) / 2]);
            index++;

            if (totalTime < spawnTimes[i + 1]) {
                totalTime = spawnTimes[i + 1];
            }
        }

        cicleCount = index;
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.white;
        // Draws a wire box of size spawnRadius at the spawner while it is selected in the editor.
        Gizmos.DrawWireCube(transform.position, spawnRadius);
    }

    // Update is called once per frame
    void Update() {
        int terminatedCicles = 0;

        foreach (SpawnCicle cicle in cicles) {
            if (cicle.Active) {
                cicle.Spawn(Time.deltaTime, spawnRadius, pointToFollow, randomAngle);
            } else {
                terminatedCicles++;
            }
        }

        // Once every cicle has finished, the spawner is marked inactive.
        if (terminatedCicles >= cicleCount) {
            isActive = false;
        }

        if (!isActive) {
            dieTimer -= Time.deltaTime;

            if (dieTimer <= 0) {
                isActive = false;
            }
        }
    }

    public void NewWave () {
        newWaveText.GetComponent<Animation>().Play();
        // Requires an active object named GameController, since GameObject.Find only returns
        // active objects.
        GameObject.Find("GameController").SendMessage("NewWave");
    }

    public void EndCicle(SpawnCicle cicle) {
    }

    public void BoostSpawn(Transform prefab, float timeAmount, float newRate) {
        foreach (SpawnCicle cicle in cicles) {
            // Prefabs are compared by reference, so every cicle that uses the same prefab asset is
            // boosted.
            if (cicle.Prefab == prefab) {
                cicle.Horde(timeAmount, newRate);
            }
        }
    }

    public float TotalTime {
        get {
            return totalTime;
        }
        set {
            this.totalTime = value;
        }
    }

    public void Pause () {
    }

    public void Resume () {
    }
}
