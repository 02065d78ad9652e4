using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty; it has no behaviour.
/// </summary>
public class OptionsManager : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
