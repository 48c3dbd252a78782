/*
 * Moves a Cinemachine virtual camera on a 2D plane from axis or mouse input, and drops any step
 * that would push the main camera's view outside the confiner's bounding shape. Round turns input
 * off through inputControl while units act. It drives focus through FollowFocus, which tweens the
 * lens size and sets or clears the Follow target. SetInputBounds must run before movement so the
 * bounds and half-view size are filled in; OnEnable does this.
 */
using Cinemachine;
using FishTools;
using UnityEngine;
using DG.Tweening;

public class VCInputMove2D : MonoBehaviour, IFastTag<VCInputMove2D>
{
    public string fid = "相机移动控制";
    public CinemachineVirtualCamera vcamera;
    public CinemachineConfiner2D confiner2d;
    [Header("Camera Settings")]
    public bool inputControl = true;
    public float movespeed = 5f;
    public float focsSize = 6f;
    /// <summary>
    /// Lens size captured in Awake; FollowFocus(null) tweens the lens back to it.
    /// </summary>
    private float originSize;
    private Camera _mainCamera;
    private Bounds _confinerBounds;
    /// <summary>
    /// Half the main camera's view in world units, set by SetInputBounds from the main camera's
    /// size at that moment; LimitPosition shrinks the bounds by it so the view edge, not just the
    /// centre, stays inside.
    /// </summary>
    private Vector2 _cameraHalfSize;

    public string FID => fid;

    void Awake()
    {
        _mainCamera = Camera.main;
        originSize = vcamera.m_Lens.OrthographicSize;
    }

    void OnEnable()
    {
        SetInputBounds();
    }

    void Reset()
    {
        vcamera = GetComponent<CinemachineVirtualCamera>();
        confiner2d = GetComponent<CinemachineConfiner2D>();
        SetInputBounds();
    }

    void Update()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");
        // Normalizing keeps diagonal speed equal to straight speed: input (1,1) becomes about
        // (0.707,0.707).
        Vector3 direction = new Vector3(horizontal, vertical, 0).normalized;
        MoverDirection2D(direction);
    }

    /// <summary>
    /// A non-null target zooms to focsSize over 1 s and starts following it when the tween starts;
    /// null waits 0.5 s, then zooms back to originSize over 0.5 s and stops following.
    /// </summary>
    public void FollowFocus(IRoundAction target)
    {
        if(target != null)
        {
            DOTween.To(() => vcamera.m_Lens.OrthographicSize, x => vcamera.m_Lens.OrthographicSize = x, focsSize, 1f)
            .OnStart(() =>
            {
                vcamera.Follow = target.transform;
            }).OnUpdate(() =>
            {
                // The confiner caches its shape for a given lens size, so the cache is cleared on
                // every tween step while the size changes.
                confiner2d.InvalidateCache();
            });
        }
        else
        {
            DOTween.To(() => vcamera.m_Lens.OrthographicSize, x => vcamera.m_Lens.OrthographicSize = x, originSize, 0.5f)
            .SetDelay(0.5f)
            .OnStart(() =>
             {
                 vcamera.Follow = null;
             }).OnUpdate(() =>
             {
                 confiner2d.InvalidateCache();
             });
        }

    }

    /// <summary>
    /// Follow is set when the monitor starts, 0.1 s after the call, and cleared in its completion
    /// callback.
    /// </summary>
    public void FollowMoveTo(Transform transform)
    {
        FMonitor.Create("聚焦角色").Delay(0.1f).OnStart(() => vcamera.Follow = transform)
        .Condition(() => Input.anyKey)  //直到用户控制，取消聚焦
        .OnComplete(() => vcamera.Follow = null);

    }

    public void MoverDirection2D(Vector3 direction)
    {
        // Round sets this false while a unit acts, which blocks both keyboard and mouse movement.
        if(!inputControl) return;
        // Frame-rate independent step: movespeed 5 at 60 fps moves about 0.083 units per frame.
        Vector3 newCameraPosition = vcamera.transform.position + (direction * movespeed * Time.deltaTime);
        newCameraPosition = LimitPosition(newCameraPosition);
        vcamera.transform.position = newCameraPosition;
    }
    public void MoveByMouseDirection2D()
    {
        if(!inputControl) return;
        // Unit direction from the centre of the view toward the cursor's world point.
        Vector3 mouseDirection = (_mainCamera.ScreenToWorldPoint(Input.mousePosition) - _mainCamera.transform.position).normalized;
        MoverDirection2D(mouseDirection);
    }

    /// <summary>
    /// Worked example: bounds x from -10 to 10 with half-width 4 give an allowed x of -6 to 6, with
    /// 0.1 of slack, so 6.05 passes and 6.2 is rejected.
    /// </summary>
    private Vector3 LimitPosition(Vector3 position)
    {
        // 计算摄像机边界
        float minX = _confinerBounds.min.x + _cameraHalfSize.x;
        float maxX = _confinerBounds.max.x - _cameraHalfSize.x;
        float minY = _confinerBounds.min.y + _cameraHalfSize.y;
        float maxY = _confinerBounds.max.y - _cameraHalfSize.y;

        // 限制摄像机位置
        if(position.x < minX - 0.1f || position.x > maxX + 0.1f || position.y < minY - 0.1f || position.y > maxY + 0.1f)
        {
            // The step is not clamped: a move out of range falls back to the main camera's current
            // position, so that frame's movement is dropped.
            return _mainCamera.transform.position;
        }
        return position;
    }

    private void SetInputBounds()
    {
        // Clears the confiner cache before its bounding shape's bounds are read.
        confiner2d.InvalidateCache();
        _confinerBounds = confiner2d.m_BoundingShape2D.bounds;
        float cameraSize = _mainCamera.orthographicSize * 2f;
        float cameraWidth = cameraSize * _mainCamera.aspect;
        // Example: orthographic size 5 and aspect 16:9 give a view of about 17.78 by 10, so the
        // half size is about (8.89, 5).
        _cameraHalfSize = new Vector2(cameraWidth / 2f, cameraSize / 2f);
    }
}
