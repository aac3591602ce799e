/*
 * Keeps the player's surroundings stocked with enemies while control is enabled. Each enemy is
 * chosen by the biome under its drop point and by how near its phase is to the camera's. Also
 * plays the shared gun sound, at most once per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour {

    public GameObject EnemyPrefab;
    public List<Enemy> enemies;

    private Coroutine spawnRoutine;

    private GameObject enemyContainer;

    public static EnemySpawner instance;
    public AudioSource gunFire;
    public bool fireGunSound = false;

    void Start () {
        gunFire = GetComponent<AudioSource>();
        instance = this;
        enemyContainer = new GameObject();
        enemyContainer.name = "Enemy Container";
    }

    private int numberToSpawn = 20;

    void Update() {
        // The cap grows with phase, from 20 at phase 0 to 40 at phase 2, with at most one spawn
        // per frame.
        if (Player.instance.GetComponent<PlayerController>().enabled && enemyContainer.transform.childCount < numberToSpawn + GameCamera.Instance.phase * 10) {
            Spawn();
        }
    }

    void LateUpdate() {
        if (fireGunSound)
        {
            if (gunFire.isPlaying == false)
            {
                gunFire.Play();
            }

            // Cleared each frame, so many shots in one frame give one play, and a clip already
            // playing is not restarted.
            fireGunSound = false;
        }
    }

    public void Spawn() {
        float randomAngle = Random.Range(0f, 359f);
        float minRange = GameCamera.Instance.minRange;
        float distance = Random.Range(minRange, minRange + 5);
        Vector3 dropPoint = Player.instance.transform.position + Quaternion.Euler(0, 0, randomAngle) * (Vector3.right * distance);
        dropPoint.z = 2;
        
        BiomeTile.BiomeType type = BiomeTile.BiomeType.Forest;

        // Casts from z 2 toward the tiles at z 0.1 against layer 8 only; Forest stays if no
        // BiomeTile is hit.
        Ray ray = new Ray(dropPoint, -Vector3.forward);
        RaycastHit hit;
        int layerMask = (1 << 8);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)) {
            BiomeTile tile = hit.collider.gameObject.GetComponent<BiomeTile>();
            if (tile != null) {
                type = tile.type;
            }
        }

        List<Enemy> validEnemies = new List<Enemy>();
        List<Enemy> validBiomeEnemies = enemies.FindAll(enemy => { return enemy.biomeType == type; });
        validBiomeEnemies.ForEach(enemy => {
            // Weights each prefab 0 to 3 times: at camera phase 2, phase 2 counts 3, phases 1 and
            // 3 count 2, and phase 5 counts 0.
            for (int i = Mathf.Clamp(3 - Mathf.Abs(enemy.phase - GameCamera.Instance.phase), 0, 3); i > 0; i--) {
                validEnemies.Add(enemy);
            }
        });

        if (validEnemies.Count == 0) {
            return;
        }

        // Sets the spawn depth to z -0.1, on the far side of the tiles from the ray start.
        dropPoint.z = -0.1f;

        int rIndex = Random.Range(0, validEnemies.Count);
        GameObject enemy = Instantiate(validEnemies[rIndex].gameObject);
        enemy.transform.parent = enemyContainer.transform;
        enemy.transform.position = dropPoint;
    }
}
