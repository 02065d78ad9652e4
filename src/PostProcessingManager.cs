/*
 * Switches post-processing from UI toggles: the heat-haze object, the whole Volume, or one effect
 * in the Volume's profile chosen by index. Start finds both by name, so the scene needs active
 * objects named PostProcessing (with a Volume) and DistortionPlane.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class PostProcessingManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares the Volume found by the last Start to run.
    /// </summary>
    public static Volume volume;
    GameObject heatHaze;
    public int index;
    void Start()
    {
        volume = GameObject.Find("PostProcessing").GetComponent<Volume>();
        heatHaze = GameObject.Find("DistortionPlane");
    }

    public void ToggleHaze(bool active)
    {
        if (!active)
        {
            heatHaze.SetActive(false);
        }
        else if (active)
        {
            heatHaze.SetActive(true);
        }
    }

    public void ToggleVolume(bool active)
    {
        if (!active)
        {
            volume.gameObject.SetActive(false);
        }
        else if (active)
        {
            volume.gameObject.SetActive(true);
        }
    }

    public void ToggleComponent(bool active)
    {
        if (!active)
        {
            DeactivateComponent();
        }
        else if (active)
        {
            ActivateComponent();
        }
    }

    void DeactivateComponent()
    {
        // index counts the profile's effects in order, e.g. 1 switches the second one; an index
        // past the list throws.
        volume.profile.components[index].active = false;
    }

    void ActivateComponent()
    {
        volume.profile.components[index].active = true;
    }
}
