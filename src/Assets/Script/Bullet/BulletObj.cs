/*
 * A launchable game piece driven by aiming and a per-physics-step motion check. InitReady sets
 * isReady and initialises the LineDrawer with power and weighted gravity. A later click on the
 * ButtonSprite calls OnReady, which arms the drawer at the bullet's position only if isReady is
 * set. OnShoot clears isReady, marks the bullet as acting, spins it, charges costPoint to
 * Round.activeRound and raises onShootEvent. OnCancel is the alternative to OnShoot. FixedUpdate
 * records the velocity and updates isAction. Resting on the Ground or Block layers, or staying in
 * Water, pulls the rotation back toward upright.
 */
using FishTools;
using FishTools.EasyUI;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody2D))]
public class BulletObj : MonoBehaviour, IRoundAction
{
    /// <summary>
    /// This is the interpolation rate per second used to return to upright. Water uses a quarter of
    /// it.
    /// </summary>
    public float restoreSpeed = 15;
    public float rotateSpeed = 900;
    public int costPoint = 1;

    internal UnityEvent onShootEvent = new UnityEvent();

    public UniquePrefab linedrawerobj;
    public LineDrawer linedrawer;

    internal ButtonSprite buttonSprite;

    [SerializeField]
    internal Rigidbody2D rig2d;
    public bool isReady = false;
    [SerializeField]private bool isAction = false;
    public bool IsAction => isAction;

    public int Cost => costPoint;

    [SerializeField] private Vector2 cur_velocity;

    public bool destoryCancel;

    public Vector2 test_power_weight;

    private void Awake()
    {
        rig2d = GetComponent<Rigidbody2D>();
        linedrawer = UniquePrefab.GetInstance(linedrawerobj).GetComponent<LineDrawer>();
        buttonSprite = GetComponent<ButtonSprite>();
        isReady = false;
        isAction = false;

    }
    void Start()
    {
        buttonSprite.clickDownEvent.AddListener(() =>
        {
            OnReady();
        });
    }

    private void OnEnable()
    {
        IRoundAction.Register(this);
    }
    private void OnDisable()
    {
        IRoundAction.UnRegister(this);
    }

    private void FixedUpdate()
    {
        cur_velocity = rig2d.velocity;
        SetIsAction();
    }
    private void SetIsAction()
    {
        // These are the same hysteresis thresholds as BlockObj's. Stopping needs both axes at or
        // below 0.01. Starting needs horizontal speed above 0.02 or vertical speed above 3.
        if (isAction)
        {
            if (Mathf.Abs(rig2d.velocity.x) <= 0.01f && Mathf.Abs(rig2d.velocity.y) <= 0.01f)
            {
                isAction = false;
            }
        }
        else
        {
            if (Mathf.Abs(rig2d.velocity.x) > 0.02f || Mathf.Abs(rig2d.velocity.y) >3)
            {
                isAction = true;
            }
        }
    }
    private void ReadyTest()
    {
        InitReady(test_power_weight.x, test_power_weight.y);

    }
    /// <summary>
    /// Cancelling only clears the ready state, unless destoryCancel is set, in which case the
    /// bullet is removed.
    /// </summary>
    public void OnCancel()
    {
        isReady = false;
        if (destoryCancel)
        {
            Destroy(gameObject);
        }
    }
    public void OnShoot()
    {
        isReady = false;
        // The flag is set directly here rather than waiting for FixedUpdate's velocity check.
        isAction = true;
        rig2d.angularVelocity = rotateSpeed;
        Debug.Log("发射旋转速度:"+rig2d.angularVelocity.ToString());
        // The shot's cost is reported to the active round, along with this bullet as the acting
        // object.
        Round.activeRound.Action(this, costPoint);
        onShootEvent?.Invoke();
    }

    public void OnReady()
    {
        // A click does nothing unless InitReady has already set isReady and a drawer exists.
        if(linedrawer != null)
        {
            if (isReady)
            {
                linedrawer.isReady = true;
                linedrawer.startPoint = transform.position;

            }
        }

    }
    public void InitReady(float power,float weight)
    {
        isReady = true;
        // The drawer receives gravity scaled by weight. For example, gravity y of -9.81 with
        // weight 2 passes -19.62.
        linedrawer?.Init(this, power, Physics2D.gravity.y* weight);
        // This static flag stops CharacterEntity.OpenBag for every character while a bullet is
        // being aimed.
        CharacterEntity.canOpenBag = false;
    }

    private void KeepCenterGravity(float rotateSpeed)
    {
        // Each call moves the z angle toward 0 by the fraction rotateSpeed times the fixed step.
        // With 15 and a 0.02 step, that is 0.3, so 30% of the remaining angle. LerpAngle clamps
        // this fraction to 1.
        if (Mathf.Abs(rig2d.angularVelocity) > 0)
        {
            //如果角速度为0，该物体将不会有任何转动的趋势
            float value = Mathf.LerpAngle(transform.eulerAngles.z, 0, rotateSpeed * Time.fixedDeltaTime);
            //获取当前角度和目标角度的差值，将差值赋值给弧度的话，将会产生平滑的效果！这个是unity帮我们提供的一个自带的！夸他！！！
            transform.eulerAngles = new Vector3(0, 0, value);
            // The spin decays by 10% on each call, so repeated contact steps settle the rotation.
            rig2d.angularVelocity *= 0.9f;
        }

    }
    private void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground") || other.gameObject.layer == LayerMask.NameToLayer("Block"))
        {
            KeepCenterGravity(restoreSpeed);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            // In water the bullet rights itself four times more slowly than on ground.
            KeepCenterGravity(restoreSpeed/4f);
        }
    }
}
