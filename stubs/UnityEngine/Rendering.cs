// Stand-in for Unity's rendering (UnityEngine): cameras, renderers, materials, shaders, textures, Graphics.Blit,
// compute shaders, lights, particle systems, sprites, text meshes and gizmos as plain state. Nothing is drawn:
// a camera's frame is a stand-in RenderTexture passed through OnRenderImage on its components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float farClipPlane = 1000;
        public Color backgroundColor = Color.black;
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Host.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.tag == "MainCamera");

        // Renders a frame: the image goes through each enabled component's OnRenderImage in order.
        internal void Render()
        {
            var effects = gameObject.m_Components.Where(c => c is Behaviour b && b.enabled && Host.Has(c, "OnRenderImage")).ToList();
            Texture source = new RenderTexture(256, 256, 24);
            for (int i = 0; i < effects.Count; i++)
            {
                RenderTexture destination = i == effects.Count - 1 && targetTexture != null ? targetTexture : new RenderTexture(256, 256, 24);
                Host.Send(effects[i], "OnRenderImage", source, destination);
                source = destination;
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly List<string> s_Ids = new List<string>();

        public static Shader Find(string name)
        {
            // An unknown name creates and caches a new shader in this stub, unlike Unity, where
            // Shader.Find gives null for a shader it cannot find.
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int i = s_Ids.IndexOf(name);
            if (i < 0) { s_Ids.Add(name); i = s_Ids.Count - 1; }
            return i;
        }

        internal static string NameOf(int id) => s_Ids[id];
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (var p in source.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (var p in source.m_Textures) m_Textures[p.Key] = p.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out var c) ? c : default;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var f) ? f : 0;
        public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID));
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public bool enableRandomWrite;
        /// <summary>Stand-in record: whether Create was called, and what the last Blit into this texture was given.</summary>
        public bool created;
        public Texture blitSource;
        public Material blitMaterial;

        /// <summary>
        /// The depth argument is ignored in this stub, while Unity keeps it as the texture's depth
        /// buffer bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() => created = true;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null);

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            mat?.SetTexture("_MainTex", source);
            // A null destination records nothing in this stub, unlike Unity, which then blits to
            // the screen; the pass argument is ignored too.
            if (dest == null) return;
            dest.blitSource = source;
            dest.blitMaterial = mat;
        }
    }

    public class ComputeShader : Object
    {
        readonly List<string> m_Kernels;
        /// <summary>Stand-in record of the textures set per kernel and the last Dispatch.</summary>
        public readonly Dictionary<(int kernel, string name), Texture> textures = new Dictionary<(int, string), Texture>();
        public (int kernel, int x, int y, int z)? lastDispatch;

        /// <summary>A compute shader asset holding the named kernels.</summary>
        public ComputeShader(params string[] kernels) { m_Kernels = kernels.ToList(); }

        public int FindKernel(string name)
        {
            int i = m_Kernels.IndexOf(name);
            if (i < 0) throw new ArgumentException("Kernel " + name + " not found");
            return i;
        }

        public void SetTexture(int kernelIndex, string name, Texture texture) => textures[(kernelIndex, name)] = texture;
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
            => lastDispatch = (kernelIndex, threadGroupsX, threadGroupsY, threadGroupsZ);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        bool m_Instanced;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }

        // The first access makes per-renderer copies of the shared materials.
        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
                if (!m_Instanced) m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray();
                m_Instanced = true;
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float widthMultiplier = 1; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The arguments are ignored and an empty sprite comes back in this stub, unlike Unity,
        /// which builds the sprite from the texture region.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float range = 10;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] Transform m_CustomSimulationSpace;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public Transform customSimulationSpace { get => m_System.m_CustomSimulationSpace; set => m_System.m_CustomSimulationSpace = value; }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out var v) ? (float)v : 0;
    }

    public class Canvas : Behaviour { }
}
