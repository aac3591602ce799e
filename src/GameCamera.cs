/*
 * Follows the player on x and y and eases depth toward a zoom target, pulled back further at
 * speed. When player size passes a rising threshold, it advances the phase, zooms out and alerts
 * the ball spawner.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    public int ZoomStep = 4;
    public float ZoomSpeed = 1f;
    public int EnemyStep = 4;

    public int phase = 0;

    public CreateEnemyBall enemyBallSpawner;

    private Vector3 targetPos = Vector3.zero;

    private int targetY;
    private int lastStep = 0;    

    private float initialZoom = -10f;

    private float spawnBuffer = 5f;
    private float spawnLimit = 15f;

    private Camera thisCamera;
    public static GameCamera Instance;

    public AudioSource levelUp;

    public float minRange {
        // The world x offset of screen pixel (1,1) from the camera, plus a 5-unit buffer; maxRange
        // adds 15 more.
        get { return thisCamera.ScreenToWorldPoint(new Vector3(1, 1, transform.position.z)).x - transform.position.x + spawnBuffer; }
    }

    public float maxRange {
        get { return minRange + spawnLimit; }
    }

	// Use this for initialization
	void Start () {
        Instance = this;
        thisCamera = GetComponent<Camera>();

        targetPos = transform.position;
    }

    public void SetStartingPosition() {
        targetPos.z = initialZoom;
    }

    // Update is called once per frame
    void Update () {

    }

    void LateUpdate() {
        // SmoothStep(0,1,0.1) is about 0.028, so each frame closes under 3% of the gap; speed 3
        // pulls back 6 units, capped at 10.
        float zpos = Mathf.Lerp(transform.position.z, targetPos.z - Mathf.Clamp(Player.instance.velocity * 2, 0, 10), Mathf.SmoothStep(0, 1, 0.1f));
        transform.position = new Vector3(Player.instance.transform.position.x, Player.instance.transform.position.y, zpos);
    }

    public void PlayerIncreaseInSize(int enemyCount) {
        // With EnemyStep 4 and lastStep 0 the threshold is 4; size 5 sets zoom -40, phase 1 and
        // lastStep 5, so the next threshold is 24.
        if (Player.instance.totalSize > (lastStep * EnemyStep + EnemyStep)) {
            targetPos = new Vector3(transform.position.x, transform.position.y, initialZoom * ZoomStep);
            ZoomStep += 1;
            phase += 1;
            lastStep = (int)Player.instance.totalSize;

            enemyBallSpawner.PhaseChange(phase);

            levelUp.Play();
        }
    }

    public float PercToNextPhase {
        // Size 14 with lastStep 5 gives 9/19, about 0.47.
        get { return (Player.instance.totalSize - lastStep) / (lastStep * EnemyStep + EnemyStep - lastStep); }
    }
}
