// Stand-in for the Unity packages the scripts use: UnityEvent, uGUI's Button, TextMeshPro's
// text and dropdown, the render pipeline's Volume, and SceneManager, which switches to the scene asked for at the end of the frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static int activeIndex;
        static int requestedIndex = -1;

        internal static void Reset()
        {
            activeIndex = 0;
            requestedIndex = -1;
        }

        public static void LoadScene(int sceneBuildIndex) => requestedIndex = sceneBuildIndex;

        /// <summary>
        /// At the end of the frame the requested scene becomes the active one; true when it did.
        /// </summary>
        internal static bool Switch()
        {
            if (requestedIndex < 0)
            {
                return false;
            }
            activeIndex = requestedIndex;
            requestedIndex = -1;
            return true;
        }
        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent
    {
        public bool active = true;
    }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }
}
