// Stand-in for UnityEngine rendering: Renderer, MeshRenderer, SpriteRenderer, Material, Texture, Sprite, TextMesh (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField]
        private Material m_material;

        /// <summary>
        /// As in Unity, the first read gives this renderer its own copy of its material (a plain
        /// white one if none was set), so a clone never colours the original's material.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_material == null || m_material.m_owner != this)
                {
                    m_material = m_material == null ? new Material() : new Material(m_material);
                    m_material.m_owner = this;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                if (value != null)
                {
                    value.m_owner = this;
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Named colour properties; every material has "_Color" (white at first).
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, Color> m_colours = new Dictionary<string, Color> { { "_Color", Color.white } };
        // The renderer this material was made for or given to (Renderer.material).
        internal Renderer m_owner;

        internal Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_colours = new Dictionary<string, Color>(source.m_colours);
        }

        public Color color
        {
            get { return m_colours["_Color"]; }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color colour)
        {
            m_colours[propertyName] = colour;
        }

        public bool HasProperty(string propertyName)
        {
            return m_colours.ContainsKey(propertyName);
        }
    }

    public class Texture : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
