/*
 * Aiming and launch control for a bullet in 2D. Init binds a bullet, derives the launch force from
 * power and spawns copies of the line and circle renderers. While the bullet is ready, holding the
 * left mouse drags an end point around the start point and previews a parabola and a circle;
 * releasing fires the bullet with a velocity opposite to the drag. Pressing the right mouse or
 * keyCode tints the circle, and releasing it cancels. Shoot and Cancel both clear the bullet and
 * destroy the renderer copies, and only Cancel lets the bag open again.
 */
using FishTools;
using UnityEngine;

public class LineDrawer : MonoBehaviour
{
    [Header("样式设置")]
    public LineRenderer lineRenderer;
    public LineRenderer circleRenderer;
    public KeyCode keyCode = KeyCode.None;

    [Header("发射器状态")]
    public bool isReady;
    [SerializeField] bool isDragging;
    internal Vector3 startPoint;
    Vector3 endPoint;
    [SerializeField] float cur_vec;
    [SerializeField] float max_vec;
    [SerializeField] internal Vector3 init_velocity;
    [SerializeField] private BulletObj bulletObj;
    private LineRenderer thisLine;
    private LineRenderer thisCircle;
    public int line_resolution = 30;
    public int circle_resolution = 50;
    public Color circleColorESC = Color.red;
    Color ori_circleColor1;
    Color ori_circleColor2;



    [Header("发射器参数设置")]
    public float gravity = -10;

    /// <summary>
    /// Maps power to force linearly: force = power * x + y.
    /// </summary>
    public Vector2 func_M = new Vector2(0.1f, 2.4f);
    public float force = 1f;

    public float max_drag = 2f;
    [Range(0, 1)]
    public float maxTimeRatio = 0.5f;
    [SerializeField] float maxTime = 1f;
    private void Update()
    {
        // Cancel runs on the right-button or keyCode release before the drag block below, so that
        // frame no longer shoots.
        if (bulletObj != null && bulletObj.isReady)
        {
            if (Input.GetKeyDown(keyCode) || Input.GetMouseButtonDown(1))
            {
                Change_CircleColor();
            }
            if (Input.GetKeyUp(keyCode) || Input.GetMouseButtonUp(1))
            {
                Cancel();
            }
        }
        // A bullet destroyed elsewhere compares equal to null in Unity, so leftover preview
        // renderers are cleared through Cancel.
        if (bulletObj == null)
        {
            if (thisCircle != null || thisLine != null)
            {
                Cancel();
            }
        }
        if (isReady && bulletObj != null && bulletObj.isReady)
        {
            if (Input.GetMouseButton(0))  // 鼠标按下左键开始拖动
            {
                endPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition); // 实时获取鼠标位置
                endPoint.z = 0; // 保证在 2D 平面

                // 如果超出最大距离，则限制在 max_drag 以内
                if (Vector3.Distance(startPoint, endPoint) > max_drag)
                {
                    // Keeps the point on the max_drag circle: from (0,0), a mouse at (3,4) is 5
                    // away and becomes (1.2,1.6) with max_drag 2.
                    endPoint = startPoint + (endPoint - startPoint).normalized * max_drag;
                }

                // 如果正在拖动，绘制抛物线
                if (isDragging && thisLine != null)
                {
                    DrawParabolicTrajectory(thisLine);
                    DrawMaxForceCircle(thisCircle);
                }
            }
            else if (Input.GetMouseButtonUp(0))  // 松开鼠标左键
            {
                isDragging = false; // 停止拖动

                Shoot();
            }
        }
    }

    public void Init(BulletObj bullet, float power, float gravity)
    {
        // Removes the renderer copies from an earlier aim before new ones are made.
        DestroyLine();
        this.bulletObj = bullet;
        startPoint = bullet.transform.position;
        startPoint.z = 0;
        // With the default func_M and power 16, force is 16 * 0.1 + 2.4 = 4; max_vec is then 2 * 4
        // = 8, and maxTime is 4 * 0.5 = 2 seconds of previewed flight.
        force = power * func_M.x + func_M.y;
        max_vec = max_drag * force;
        maxTime = force * maxTimeRatio;

        this.gravity = gravity;
        init_velocity = new Vector3(0, 0, 0);
        isDragging = true;
        isReady = false;
        thisLine = Instantiate(lineRenderer.gameObject).GetComponent<LineRenderer>();
        thisCircle = Instantiate(circleRenderer.gameObject).GetComponent<LineRenderer>();
        // The copy's own colours are saved so Recover_CircleColor can restore them after
        // Change_CircleColor.
        ori_circleColor1 = thisCircle.startColor;
        ori_circleColor2 = thisCircle.endColor;
        Init_SetCircle(thisCircle);
    }
    void Shoot()
    {
        if (bulletObj != null)
        {
            // Uses the velocity from the last trajectory preview; if none was drawn, this is the
            // zero vector set in Init.
            bulletObj.rig2d.velocity = init_velocity;
            bulletObj.OnShoot();
        }
        isReady = false;
        bulletObj = null;
        DestroyLine();
    }

    public void Cancel()
    {
        if (bulletObj != null)
        {
            bulletObj.OnCancel();
        }
        CharacterEntity.canOpenBag = true;
        isReady = false;
        bulletObj = null;
        DestroyLine();
    }

    /// <summary>
    /// 最大力的圆，使用线段模拟
    /// </summary>
    private void DrawMaxForceCircle(LineRenderer lineRenderer)
    {
        if (lineRenderer == null) { return; }
        if (bulletObj != null)
        {
            Vector3[] circlePoints = new Vector3[circle_resolution + 1];
            Vector3 direction = endPoint - startPoint;
            // The circle's radius tracks the current drag length, capped at max_drag.
            float dist = Mathf.Min(direction.magnitude, max_drag);

            for (int i = 0; i <= circle_resolution; i++) // 额外一个点，确保封闭曲线
            {
                float angle = (float)i / circle_resolution * 2f * Mathf.PI;
                float x = Mathf.Cos(angle) * dist;
                float y = Mathf.Sin(angle) * dist;
                circlePoints[i] = new Vector3(startPoint.x + x, startPoint.y + y, 0);
            }

            lineRenderer.positionCount = circlePoints.Length;
            lineRenderer.SetPositions(circlePoints);
        }
    }

    private void Init_SetCircle(LineRenderer lineRenderer)
    {
        Vector3[] circlePoints = new Vector3[circle_resolution + 1];
        // The first circle is drawn at half the maximum drag, which is 1 unit with the default
        // max_drag of 2.
        float dist = max_drag / 2;

        for (int i = 0; i <= circle_resolution; i++) // 额外一个点，确保封闭曲线
        {
            float angle = (float)i / circle_resolution * 2f * Mathf.PI;
            float x = Mathf.Cos(angle) * dist;
            float y = Mathf.Sin(angle) * dist;
            circlePoints[i] = new Vector3(startPoint.x + x, startPoint.y + y, 0);
        }

        lineRenderer.positionCount = circlePoints.Length;
        lineRenderer.SetPositions(circlePoints);
    }
    public void Change_CircleColor()
    {
        if (thisCircle != null && bulletObj != null)
        {
            thisCircle.startColor = circleColorESC;
            thisCircle.endColor = circleColorESC;
        }
    }

    public void Recover_CircleColor()
    {
        if (thisCircle != null && bulletObj == null)
        {
            thisCircle.startColor = ori_circleColor1;
            thisCircle.endColor = ori_circleColor2;
        }
    }

    private void DrawParabolicTrajectory(LineRenderer lineRenderer)
    {
        if (lineRenderer == null) { return; }
        //计算初速度
        var dir = -(endPoint - startPoint);
        // The velocity points away from the drag: from (0,0) dragged to (1.2,1.6) with force 4
        // gives (-4.8,-6.4). Its magnitude of 8 equals max_vec, the largest possible cur_vec.
        init_velocity = new Vector3(dir.x, dir.y, 0) * force;
        cur_vec = init_velocity.magnitude;

        // 调整时间分段计算轨迹
        float timeStep = maxTime / line_resolution;
        int pointCount = line_resolution + 1;
        Vector3[] points = new Vector3[pointCount];

        for (int i = 0; i < pointCount; i++)
        {
            float t = i * timeStep;  // 计算每个点的时间
            float x = init_velocity.x * t;
            float y = init_velocity.y * t + 0.5f * gravity * t * t;
            Vector3 point = startPoint + new Vector3(x, y, 0);
            points[i] = point;
        }

        lineRenderer.positionCount = pointCount;
        lineRenderer.SetPositions(points);
    }

    public void DestroyLine()
    {
        // Destroy is deferred to the end of the frame, so these references compare equal to null
        // only from the next frame on.
        if (thisLine != null)
        {
            Destroy(thisLine.gameObject);
        }
        if (thisCircle != null)
        {
            Destroy(thisCircle.gameObject);
        }
    }
}
