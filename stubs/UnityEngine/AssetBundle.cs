// Stand-in for Unity's AssetBundle and Caching: a bundle holds its file's bytes and gives them out as a
// TextAsset; asked for a GameObject, it builds the view that they hold, as Resources builds a .prefab
// file (a blank object if they are not JSON); asked for another type (Texture, AudioClip, Font...),
// it gives a blank one (no art here).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly byte[] m_Bytes;

        internal AssetBundle(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) { name = Path.GetFileNameWithoutExtension(path) } : null;
        }

        public Object mainAsset
        {
            get { return Load(name, typeof(Object)); }
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            Object asset;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(Encoding.UTF8.GetString(m_Bytes), m_Bytes);
            }
            else if (type == typeof(GameObject))
            {
                asset = Resources.View(name, Encoding.UTF8.GetString(m_Bytes));
            }
            else
            {
                asset = type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
            }
            asset.name = name;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }
}
