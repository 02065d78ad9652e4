/*
 * Flips a child label between On and Off each time the Button on this object is clicked; the label
 * is not written at start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OnOffButton : MonoBehaviour
{
    Button MyButton;
    TextMeshProUGUI MyText;
    bool On = true;
    void Start()
    {
        MyButton = GetComponent<Button>();
        MyButton.onClick.AddListener(SetOnOff);
        MyText = transform.GetComponentInChildren<TextMeshProUGUI>();
        // This is only logged; Start carries on without the text.
        if(MyText == null)
        {
            Debug.LogError("No Text child Found on ONOFF-Button");
        }
    }

    void SetOnOff()
    {
        if(On)
        {
            On = false;
            MyText.text = "Off";
        }
        else
        {
            On = true;
            MyText.text = "On";
        }
    }
}
