/*
 * Placement mode for a prefab. While placing, each frame it box-casts down from the cursor with
 * the preview sprite's size, decides whether the spot can take the object, and moves a ghost
 * sprite and two guide lines there. A left click places a copy of the prefab, and a right click or
 * Cancel ends the mode. State-change events fire only when isPlacing or canPlace flips, tracked
 * with the last_ flags.
 */
using FishTools;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class PreviewDrawer : MonoBehaviour
{
    public float maxDistance = 30f;
    public LineRenderer lineRenderer;
    public GameObject set_object;
    public Material preview_material;
    public LayerMask hit_layerMask;
    public LayerMask allow_layerMask;
    public UnityEvent<GameObject> onSetEvent = new();
    public UnityEvent onNotPlacing = new();
    public UnityEvent canPlaceEvent = new();
    public UnityEvent canNotPlaceEvent = new();
    [SerializeField] private GameObject preview_object;
    [SerializeField] private LineRenderer thisLine1;
    [SerializeField] private LineRenderer thisLine2;
    private SpriteRenderer preview_renderer;
    private SpriteRenderer set_object_renderer;

    /// <summary>
    /// Previous-frame copies of canPlace and isPlacing, compared each frame so the events fire on a
    /// change only.
    /// </summary>
    private bool last_canplace = true;
    private bool last_isPlacing = true;
    private bool isPlacing;
    [SerializeField] private bool canPlace;
    private Vector2 placementPosition;

    /// <summary>
    /// Placements left; each successful OnSet uses one, and EndPlace runs at zero.
    /// </summary>
    private int number;  //次数

    void Update()
    {
        // Fires onNotPlacing once when placing turns off. EndPlace sets last_isPlacing to true, so
        // the next Update reports the stop.
        if(isPlacing != last_isPlacing)
        {
            last_isPlacing = isPlacing;
            if(!isPlacing)
            {
                onNotPlacing?.Invoke();
            }
        }
        UpdateControl();
    }

    public void OnStart(GameObject set_object, int number = 1)
    {
        // EndPlace inside OnStart(number) resets this flag anyway; isPlacing is true again before
        // the next Update, so restarting does not fire onNotPlacing.
        last_isPlacing = !isPlacing;
        this.set_object = set_object;
        OnStart(number);
    }


    public void OnStart(int number = 1)
    {
        if(set_object == null)
        {
            Debug.LogError("未设置放置对象!");
            return;
        }
        // Removes any earlier ghost and guide lines before building new ones.
        EndPlace();
        this.number = number;
        preview_object = new GameObject("preview_" + set_object.name);
        preview_object.transform.localScale = set_object.transform.localScale;
        // 获取地图物品的SpriteRenderer
        set_object_renderer = set_object.GetComponent<SpriteRenderer>();
        // 添加或获取当前物体的SpriteRenderer
        preview_renderer = preview_object.AddComponent<SpriteRenderer>();
        preview_renderer.material = preview_material ? preview_material : null;
        // 设置自定义SpriteRenderer的精灵为地图物品的精灵图
        preview_renderer.sprite = set_object_renderer.sprite;
        //线
        thisLine1 = Instantiate(lineRenderer.gameObject).GetComponent<LineRenderer>();
        // Each placement session gets its own two copies of the template line, and EndPlace
        // destroys them.
        thisLine2 = Instantiate(lineRenderer.gameObject).GetComponent<LineRenderer>();
        isPlacing = true;
        canPlaceEvent?.Invoke();
    }

    /// <summary>
    /// Places a copy at the last valid spot only when canPlace is true, which needs a hit this
    /// frame. Example: number 2 allows two placements before EndPlace.
    /// </summary>
    public void OnSet()
    {
        if(canPlace)
        {
            var obj = Instantiate(set_object, placementPosition, Quaternion.identity);
            onSetEvent?.Invoke(obj);
            number--;
            if(number <= 0)
            {
                EndPlace();
            }
        }
    }

    public void OnCancel()
    {
        EndPlace();
    }

    void UpdateControl()
    {
        if(!isPlacing) return;
        // Cursor in world space, flattened to z 0 for the 2D queries.
        Vector3 startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        startPos.z = 0;
        // 创建一个射线来检测当前鼠标位置下的物体
        RaycastHit2D hit = Physics2D.BoxCast((Vector2)startPos, preview_renderer.bounds.size, 0f, Vector2.down, maxDistance, hit_layerMask);
        //检测是否与其他物体产生碰撞
        Collider2D ifhit = Physics2D.OverlapBox((Vector2)startPos, preview_renderer.bounds.size, 0f, hit_layerMask);
        // Anything on hit_layerMask already under the cursor blocks placement. Otherwise the
        // downward cast must hit, and the hit object's layer must be in allow_layerMask.
        if(ifhit != null)
        {
            canPlace = false;
        }
        else if(hit.collider != null)
        {
            // Example: a layer-8 object gives 1 << 8 = 256, which passes only if that bit is set
            // in allow_layerMask.
            if((1 << hit.collider.gameObject.layer & allow_layerMask) != 0)
            {
                canPlace = true;
            }
            else
            {
                canPlace = false;
            }
            // Example: a preview 2 units tall over a hit at (3,1) is placed at (3,2).
            Vector2 offset = (preview_renderer.bounds.size.y / 2f) * Vector2.up; //预览物体偏移
            placementPosition = hit.point + offset;               //预览物体位置
        }
        else
        {
            canPlace = false;
        }
        // If cancel or set ends placement here, the calls below still reach the ghost and lines,
        // because Unity only destroys objects at the end of the frame.
        if(Input.GetMouseButtonUp(1) || Input.GetButtonDown("Cancel"))
        {
            OnCancel();
        }
        if(Input.GetMouseButtonDown(0))
        {
            OnSet();
        }
        UpdateCanPlaceEvent();
        UpdateGuideLine(startPos, hit);
        UpdatePreviewObject(hit);
    }

    void UpdateCanPlaceEvent()
    {
        // After EndPlace, last_canplace is the opposite of canPlace, so the first frame of the
        // next session always fires one of the two events.
        if(last_canplace != canPlace)
        {
            last_canplace = canPlace;
            if(canPlace)
            {
                canPlaceEvent?.Invoke();
            }
            else
            {
                canNotPlaceEvent?.Invoke();
            }
        }
        // Fires every frame while the right button is held, not just on a change.
        if(Input.GetMouseButton(1))
        {
            canNotPlaceEvent?.Invoke();
        }
    }

    /// <summary>
    /// Draws two vertical lines from the left and right edges of the ghost at the cursor down to
    /// the hit point. They are green when the spot is valid and red otherwise.
    /// </summary>
    void UpdateGuideLine(Vector3 startPos, RaycastHit2D hit)
    {
        Vector3[] positions1 = new Vector3[2];
        Vector3[] positions2 = new Vector3[2];
        Vector3 width = preview_renderer.bounds.size.x / 2 * Vector3.left;
        Vector3 width_ = preview_renderer.bounds.size.x / 2 * Vector3.right;
        positions1[0] = startPos + width;
        positions2[0] = startPos + width_;
        if(hit.collider != null)
        {
            positions1[1] = hit.point + (Vector2)width;
            positions2[1] = hit.point + (Vector2)width_;
            if(canPlace)
            {
                LineColor(Color.green);
            }
            else
            {
                LineColor(Color.red);
            }
        }
        else
        {
            // With no hit, both lines run the full maxDistance straight down from the cursor.
            positions1[1] = startPos + Vector3.down * maxDistance;
            positions2[1] = startPos + Vector3.down * maxDistance;
            LineColor(Color.red);
        }
        if(Input.GetMouseButton(1))
        {
            LineColor(Color.red);
        }
        thisLine1.positionCount = positions1.Length;
        thisLine2.positionCount = positions2.Length;
        thisLine1.SetPositions(positions1);
        thisLine2.SetPositions(positions2);
    }


    void LineColor(Color color)
    {
        if(thisLine1 != null)
        {
            thisLine1.startColor = thisLine1.endColor = color;
        }
        if(thisLine2 != null)
        {
            thisLine2.startColor = thisLine2.endColor = color;
        }
    }

    void UpdatePreviewObject(RaycastHit2D hit)
    {
        if(hit.collider != null)
        {
            // On a miss, the ghost stays at its last valid spot.
            preview_object.transform.position = placementPosition;
        }
    }

    /// <summary>
    /// The flags are set so that the next Update reports the stop and the next session reports its
    /// first canPlace state.
    /// </summary>
    void EndPlace()
    {
        isPlacing = false;
        canPlace = false;
        last_canplace = !canPlace;
        last_isPlacing = !isPlacing;
        if(preview_object != null)
        {
            Destroy(preview_object);
        }
        if(thisLine1 != null)
        {
            Destroy(thisLine1.gameObject);
        }
        if(thisLine2 != null)
        {
            Destroy(thisLine2.gameObject);
        }
    }
}
