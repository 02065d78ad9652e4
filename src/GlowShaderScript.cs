/*
 * Every interval seconds, sets the global shader float "_colorValue" to a random value between
 * minValue and maxValue, which every shader reading that property shares.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class GlowShaderScript : MonoBehaviour
{
    public float minValue;
    public float maxValue;

    public float interval;
    float timer;

    public Shader glowShader;
    void Start()
    {
        
    }

    
    void Update()
    {
        timer += Time.deltaTime;

        if(timer > interval)
        {
            float valueToSend = Random.Range(minValue, maxValue);
            Shader.SetGlobalFloat("_colorValue", valueToSend);
            timer = 0;
        }
    }
}
