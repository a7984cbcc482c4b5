// Stand-in for Unity's UI (UnityEngine.UI) and TextMeshPro (TMPro): the widgets' data, and a Button's click as a call to its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override Component Copy()
        {
            var copy = (Button)base.Copy();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (var call in listeners.ToArray())
                {
                    call();
                }
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Dropdown : MonoBehaviour
    {
        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// A plain field in this stub: setting it neither clamps to the options nor raises
        /// onValueChanged, as Unity's Dropdown.value does.
        /// </summary>
        public int value;
        public bool interactable = true;

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
