/*
 * Drives the player ball from input each frame. The movement axes roll the ball with torque and
 * push it with a force. The aim direction comes from the mouse ray or the aim stick, and firing
 * forwards that direction to PlayerGuns. Growth feeds in through the SphereCollider radius that
 * Player enlarges and through MovementForce.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static readonly string HORIZONTAL_INPUT = "Horizontal";
    public static readonly string VERTICAL_INPUT = "Vertical";
    public static readonly string AIM_HORIZONTAL_INPUT = "Aim_Horizontal";
    public static readonly string AIM_VERTICAL_INPUT = "Aim_Vertical";
    public static readonly string FIRE = "Fire1";
    public static readonly string VELOCITY = "Velocity";

    public float MovementForce = 1f;

    public Rigidbody thisRigidbody;
    protected Vector3 aimDirection;
    private SphereCollider thisCollider;
    protected PlayerGuns guns;

    // Use this for initialization
    public virtual void Start()
    {
        thisRigidbody = GetComponent<Rigidbody>();
        // Caps spin at 25 radians per second.
        thisRigidbody.maxAngularVelocity = 25f;
        thisCollider = GetComponent<SphereCollider>();
        guns = GetComponent<PlayerGuns>();
    }

    // Update is called once per frame
    public virtual void Update()
    {
        getInputAndMove();
        aim();
        fire();
    }

    private void getInputAndMove()
    {
        float horizontalInput = Input.GetAxisRaw(HORIZONTAL_INPUT);
        float verticalInput = Input.GetAxisRaw(VERTICAL_INPUT);
        move(horizontalInput, verticalInput);
    }

    protected virtual void move(float horizontalInput, float verticalInput)
    {
        // Pressing right alone gives a torque of (0,-2,0). The 90° turn below makes it (2,0,0), so
        // the push points in the direction of the roll.
        Vector3 torque = new Vector3(verticalInput, -horizontalInput, 0) * 2f;
        // Torque and push both scale with the current collider radius and with deltaTime. The push
        // is also scaled by Player.MoveRatio.
        thisRigidbody.AddTorque(torque * MovementForce * (1 + thisCollider.radius) * Time.deltaTime);

        torque = Quaternion.Euler(0, 0, 90) * torque;
        thisRigidbody.AddForce(torque * MovementForce * (0.5f + thisCollider.radius) * Player.instance.MoveRatio * Time.deltaTime);
    }

    protected virtual void aim()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Debug.DrawLine(transform.position, ray.GetPoint(10), Color.red);
        aimDirection.z = 0;
        aimDirection = ray.direction;

        float horizontalInput = Input.GetAxisRaw(AIM_HORIZONTAL_INPUT);
        float verticalInput = Input.GetAxisRaw(AIM_VERTICAL_INPUT);
        if (horizontalInput != 0 || verticalInput != 0)
        {
            // This uses the same 90° turn as movement, so the stick maps directly to (h, v, 0) and
            // overrides the mouse ray.
            aimDirection = Quaternion.Euler(0, 0, 90) * new Vector3(verticalInput, -horizontalInput, 0);
        }
    }

    protected virtual void fire()
    {
        float horizontalInput = Input.GetAxisRaw(AIM_HORIZONTAL_INPUT);
        float verticalInput = Input.GetAxisRaw(AIM_VERTICAL_INPUT);
        // Any aim stick input counts as firing, so holding a direction shoots every frame.
        if (Input.GetButton(FIRE) || horizontalInput != 0 || verticalInput != 0)
        {
            guns.Fire(aimDirection);
        }
    }

    private void DampenVelocity(bool dampenX, bool dampenY = false)
    {
        if (!dampenX && !dampenY)
        {
            return;
        }

        Vector3 v = thisRigidbody.velocity;
        v.x *= (dampenX ? 0.9f : 1);
        v.y *= (dampenY ? 0.9f : 1);

        thisRigidbody.velocity = v;
    }
}
