/*
 * The abstract base for map nodes. Clicking a room's button asks its WalkSimulator to walk to the
 * room's NodeUI, and subclasses react through OnStartWalk and OnEndWalk. The observable
 * isAvailable drives the room's look. True starts an endless yoyo pulse to 1.2 scale and enables
 * the button. False kills the pulse, resets the scale and disables the button.
 */
using DG.Tweening;
using FishTools;
using FishTools.Graph;
using UnityEngine;
using UnityEngine.UI;


public abstract class Room : MonoBehaviour, IWalkedEvent
{
    [SerializeField]
    private NodeUI _node;

    [SerializeField]
    private WalkSimulator _simulator;

    [SerializeField]
    private Button _btn;

    [SerializeField]
    private Image _image;

    [HeaderAttribute("设置")]
    [SerializeField]
    private ObserveField<bool> _isAvailable = new ObserveField<bool>(false);

    public abstract void OnStartWalk();
    public abstract void OnEndWalk();
    public NodeUI node => _node;
    public WalkSimulator simulator
    {
        get => _simulator;
        set { _simulator = value; }
    }

    public Button btn => this.LazyGet(ref _btn);
    public bool isAvailable
    {
        get=>_isAvailable.field;
        set=>_isAvailable.field=value; 

    }
    public Image image => this.LazyGet(ref _image);


    /// <summary>
    /// Every room reads the same seed from the room manager, so all rooms on a map share it.
    /// </summary>
    public int seed => MG.room_manager.real_seed;

    protected virtual void Awake()
    {
        _node = GetComponent<NodeUI>();
        // This listener is removed in OnDestroy, so the pairing must be kept if either side
        // changes.
        _isAvailable.AddListener(OnAvailableChanged);

    }
    private void Start()
    {
        btn.onClick.AddListener((  ) =>
        {
            simulator.StartWalk(node);
        });
    }

    protected virtual void OnDestroy()
    {
        // Tweens were tagged with SetTarget(transform), so this stops the pulse before the object
        // goes away.
        DOTween.Kill(transform);
        _isAvailable.RemoveListener(OnAvailableChanged);
    }

    public virtual void OnAvailableChanged(bool val)
    {
        if (val)
        {
            // SetUpdate(true) makes the pulse keep running even when Time.timeScale is 0.
            DOTween.To(() => transform.localScale, x => transform.localScale = x, Vector3.one * 1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).SetTarget(transform);
            btn.interactable = true;
        }
        else
        {
            DOTween.Kill(transform);
            transform.localScale = Vector3.one;
            btn.interactable = false;
        }


    }
}
