// Stand-in for UnityEngine.Camera, Renderer, MeshRenderer, SpriteRenderer, ParticleSystemRenderer, ParticleSystem, Material, Shader, GUIStyle/GUIContent and UnityEngine.Rendering.CommandBuffer (Unity engine): plain data holders, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new();
        // Every shader name resolves (there is no shader build to miss); the same name gives the same Shader.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders) return s_Shaders.TryGetValue(name, out var s) ? s : s_Shaders[name] = new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; name = source.name; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        [NonSerialized] bool m_Instanced;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; m_Instanced = false; } }
        // First access copies the shared material for this renderer alone, as Unity does.
        public Material material
        {
            get { if (!m_Instanced && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; m_Instanced = true; } return m_Material; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }
    public class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        // No particles are simulated or drawn, so starting and stopping change nothing visible.
        public void Play() { }
        public void Stop() { }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // The first enabled camera tagged MainCamera, else the first enabled camera in the scenes.
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return all.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? all.FirstOrDefault();
            }
        }

        // A ray through a screen pixel: parallel to the view for an orthographic camera, from the eye otherwise.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var t = transform;
            float x = pos.x / Mathf.Max(1, Screen.width) * 2f - 1f, y = pos.y / Mathf.Max(1, Screen.height) * 2f - 1f;
            if (orthographic)
                return new Ray(t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize), t.forward);
            float h = (float)Math.Tan(30 * Math.PI / 180);
            return new Ray(t.position, t.forward + t.right * (x * h * aspect) + t.up * (y * h));
        }
    }

    public class GUIContent
    {
        public string text { get; set; }
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        // No font metrics: half an em per ASCII character, a full em otherwise (as UI Text's preferred size); 0 means the default 13 px.
        public Vector2 CalcSize(GUIContent content)
        {
            float em = fontSize > 0 ? fontSize : 13, w = 0;
            var lines = (content?.text ?? "").Split('\n');
            foreach (var l in lines) w = Mathf.Max(w, l.Sum(c => c < 128 ? 0.5f : 1f) * em);
            return new Vector2(w, lines.Length * em * 1.15f);
        }
    }
}

namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
    }
}
