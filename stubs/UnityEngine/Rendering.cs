// Stand-in for Unity's rendering types (Renderer, Light, Texture, Material, Shader, Font,
// LayerMask): they hold the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        public Material material { get; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        readonly Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            m_Pixels[y * m_Width + x] = color;
        }

        public void Apply()
        {
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Font : Object
    {
    }

    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            int i = s_Names.IndexOf(layerName);
            if (i < 0 && !string.IsNullOrEmpty(layerName) && s_Names.Count < 32)
            {
                s_Names.Add(layerName);
                i = s_Names.Count - 1;
            }
            return i;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Names.Count ? s_Names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int i = NameToLayer(n);
                mask |= i < 0 ? 0 : 1 << i;
            }
            return mask;
        }
    }
}
