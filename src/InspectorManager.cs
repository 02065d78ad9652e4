using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class InspectorManager : MonoBehaviour
{
    bool validate;
#if UNITY_EDITOR
    public static bool IsPrefabInstance(GameObject obj) { return PrefabUtility.GetPrefabInstanceStatus(obj) == PrefabInstanceStatus.Connected; }
    public static bool IsPrefabAsset(GameObject obj) { return PrefabUtility.GetPrefabAssetType(obj) != PrefabAssetType.NotAPrefab; }
#else
    public static bool IsPrefabInstance(GameObject obj) { return false; }
    public static bool IsPrefabAsset(GameObject obj) { return false; }
#endif
    private void Awake()
    {
#if UNITY_EDITOR
        if (IsPrefabAsset(gameObject))
        {
            if (IsPrefabInstance(gameObject) == false)
            {
                Debug.LogWarning("Please use object as a prefab " + gameObject.name + " is a prefab asset");
            }
        }
#endif
    }

    public bool ValidInput(GameObject Sphere)
    {
        return true;
    }
}
