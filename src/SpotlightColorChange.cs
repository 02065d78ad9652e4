/*
 * Every interval seconds, picks a random color from colors for the light; the integer Random.Range
 * excludes colors.Length, so the index stays in range.
 */
using UnityEngine;

public class SpotlightColorChange : MonoBehaviour
{
    Light thisLight;
    float timer;
    [SerializeField] float interval;

    [SerializeField] Color[] colors;

    private void Start()
    {
        thisLight = GetComponent<Light>();
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > interval)
        {
            thisLight.color = colors[(Random.Range(0, colors.Length))];
            timer = 0;
        }
    }
}
