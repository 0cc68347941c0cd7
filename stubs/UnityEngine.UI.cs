// Stand-in for Unity's UI package (UnityEngine.UI): the components with the members that the game's
// scripts use. Nothing is drawn; examples/Play prints them.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color = new Color(1, 1, 1);
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Dropdown : MonoBehaviour
    {
        int selected;
        public List<OptionData> options = new List<OptionData>();

        /// <summary>Held within the options, as Unity does.</summary>
        public int value
        {
            get => selected;
            set => selected = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
        }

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
