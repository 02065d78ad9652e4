using UnityEngine;

/// <summary>
/// Hub of the tether: highlights the sphere nearest the aim, builds the tether to it on a left click
/// through the instantiator on this object, and releases it on the next click or on Detatch.
/// </summary>
public class TetherManager : MonoBehaviour
{
    public static TetherManager Instance;

    public GameObject AttachedObject;
    public bool IsAttached;
    public GameObject[] Sections = new GameObject[0];
    public System.Action onTetherChange;

    [SerializeField] private float RestingLength = 4f;

    private GameObject Player;
    private FindTetherTarget TargetFinder;
    private MixedTetherInstantiator MixedInstantiator;
    private SpringTetherInstantiator SpringInstantiator;
    private TetherRenderer Drawer;
    private TetherSnappingObject SnappingTarget;
    private bool ClickDown;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        TargetFinder = GetComponent<FindTetherTarget>();
        MixedInstantiator = GetComponent<MixedTetherInstantiator>();
        SpringInstantiator = GetComponent<SpringTetherInstantiator>();
        Drawer = GetComponent<TetherRenderer>();
    }

    void Update()
    {
        if (!IsAttached)
        {
            HighlightTarget();
        }
    }

    void FixedUpdate()
    {
        if (!Input.GetMouseButton(0) && ClickDown)
        {
            ClickDown = false;
        }

        if (Input.GetMouseButton(0) && ClickDown == false)
        {
            ClickDown = true;
            if (IsAttached)
            {
                Detatch();
            }
            else
            {
                Attach();
            }
        }
    }

    void HighlightTarget()
    {
        GameObject target = TargetFinder.FindSnappingTarget(Player.transform);
        TetherSnappingObject snapping = target != null ? target.GetComponent<TetherSnappingObject>() : null;
        if (snapping == SnappingTarget)
        {
            return;
        }

        if (SnappingTarget != null)
        {
            SnappingTarget.Deselect();
        }
        if (snapping != null)
        {
            snapping.Select();
        }
        SnappingTarget = snapping;
    }

    void Attach()
    {
        GameObject target = null;
        if (SnappingTarget != null)
        {
            target = SnappingTarget.gameObject;
            SnappingTarget.Deselect();
            SnappingTarget = null;
        }
        else if (TargetFinder.FindTarget(Player.transform, out RaycastHit hit))
        {
            target = hit.collider.gameObject;
        }

        if (target == null)
        {
            return;
        }

        if (MixedInstantiator != null)
        {
            MixedInstantiator.SpawnTether(target, RestingLength, ref Sections);
        }
        else
        {
            SpringInstantiator.SpawnTether(target, RestingLength, ref Sections);
        }

        AttachedObject = target;
        IsAttached = true;
        Drawer.SetTarget(target.transform);
        onTetherChange?.Invoke();
    }

    public void Detatch()
    {
        if (!IsAttached)
        {
            return;
        }

        if (MixedInstantiator != null)
        {
            MixedInstantiator.DestroyTether(ref Sections);
        }
        else
        {
            SpringInstantiator.DestroyTether(ref Sections);
        }

        Drawer.DontRender();
        AttachedObject = null;
        IsAttached = false;
        onTetherChange?.Invoke();
    }
}
