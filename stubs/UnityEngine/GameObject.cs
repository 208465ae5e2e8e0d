// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour (UnityEngine): components,
// activation, tags and layers, coroutines and Invoke, driven by the stand-in's Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Prefab;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Prefab = Host.Register(this);
            AddComponentInstance(new Transform());
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)m_Components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
            => !m_Destroyed && m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool before = activeInHierarchy;
            m_Active = value;
            if (activeInHierarchy != before) Host.ActivationChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent is added here, while Unity adds every
            // type the attribute names.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            return AddComponentInstance((Component)Activator.CreateInstance(type, true));
        }

        internal Component AddComponentInstance(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        internal IEnumerable<Component> Live => m_Components.Where(c => !c.m_Destroyed);

        public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType);
        internal T[] GetComponents<T>() => Live.OfType<T>().ToArray();

        internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.m_Children.ToList())
                foreach (var go in child.gameObject.Hierarchy(includeInactive)) yield return go;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Hierarchy(includeInactive || !activeInHierarchy).SelectMany(g => g.Live.OfType<T>()).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        internal T GetComponentInParent<T>()
        {
            // Unlike Unity's GetComponentInParent, no check is made that an object on the way up
            // is active, so components on inactive ancestors can be returned.
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        static IEnumerable<GameObject> Active => Host.SceneObjects().Where(g => g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && !m_Destroyed && gameObject.activeInHierarchy)
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool isActiveAndEnabled => m_Enabled && !m_Destroyed && gameObject.activeInHierarchy;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal float m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Runs the routine to its next yield; false once it has finished.
        internal bool Advance()
        {
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                if (!top.MoveNext()) { m_Stack.Pop(); continue; }
                // Only WaitForSeconds and a nested IEnumerator are understood; any other yielded
                // value, including a Coroutine from StartCoroutine, resumes next frame, where
                // Unity would wait for that coroutine to finish.
                switch (top.Current)
                {
                    case WaitForSeconds w: m_WaitUntil = Time.time + w.m_Seconds; break;
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                }
                return true;
            }
            return false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            if (co.Advance()) Host.s_Coroutines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float time)
            => Host.s_Invokes.Add(new Host.InvokeEntry { owner = this, method = methodName, next = Time.time + time, rate = -1 });

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => Host.s_Invokes.Add(new Host.InvokeEntry { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName)
            => Host.s_Invokes.RemoveAll(e => e.owner == (object)this && e.method == methodName);
    }
}
