// Stand-in for Unity's UI graphics (UnityEngine.UI) and UnityEvent (UnityEngine.Events): plain state that keeps
// colour, enabled, sprite, text, font size and material; events call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        [SerializeField] Material m_Material;

        public Material material
        {
            get => m_Material ?? (m_Material = new Material(Shader.Find("UI/Default")));
            set => m_Material = value;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic { public Sprite sprite; }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in m_Listeners.ToList()) call();
        }

        // A copy whose listeners on objects inside a copied tree call the copies.
        internal UnityEvent CloneWith(Dictionary<Object, Object> map)
        {
            var copy = new UnityEvent();
            foreach (var call in m_Listeners)
                copy.m_Listeners.Add(call.Target is Object o && map.TryGetValue(o, out var mapped)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method)
                    : call);
            return copy;
        }
    }
}
