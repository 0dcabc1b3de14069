// Stand-in for Unity's UI, TextMesh Pro and events: the widgets hold their values, and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
