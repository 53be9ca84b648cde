// Stand-in for Unity's Instantiate: clones an object with its components and children. Components'
// fields are copied; arrays, lists and [Serializable] values are copied anew, and references to objects
// of the cloned hierarchy point at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // Objects other than GameObjects and components are copied memberwise here, so
                // arrays and lists they hold stay shared with the original; Unity copies their
                // serialized data anew.
                Object copy = original.CloneMemberwise();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(go, map);
            clone.m_ActiveSelf = false;
            clone.name = go.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Value is Component c && !(c is Transform))
                {
                    // Every field of each component is copied here, private and non-serialized
                    // ones too, and a dictionary or any class without [Serializable] stays shared
                    // with the original; Unity's Instantiate copies only serialized fields and
                    // gives the others the values a new instance gets.
                    CopyFields(c, c.GetType(), map);
                }
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            clone.m_ActiveSelf = go.m_ActiveSelf;
            clone.RefreshTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(go.name);
            clone.m_ActiveSelf = go.m_ActiveSelf;
            clone.tag = go.tag;
            clone.layer = go.layer;
            map[go] = clone;
            Transform t = go.transform, ct = clone.transform;
            map[t] = ct;
            ct.localPosition = t.localPosition;
            ct.localRotation = t.localRotation;
            ct.localScale = t.localScale;
            foreach (Component c in go.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)c.CloneMemberwise();
                cc.m_GameObject = clone;
                cc.m_Awoken = false;
                if (cc is Behaviour b)
                {
                    b.m_OnEnableCalled = false;
                }
                if (cc is MonoBehaviour mb)
                {
                    mb.m_Started = false;
                }
                clone.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in t.m_Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(ct, false);
            }
            return clone;
        }

        static void CopyFields(object target, Type type, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type ty = type; ty != null && ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component) && ty != typeof(Object); ty = ty.BaseType)
            {
                foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(target, CopyValue(f.GetValue(target), map, depth));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array copy = (Array)a.Clone();
                    for (int i = 0; depth < 7 && i < copy.Length; i++)
                    {
                        copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
                    }
                    return copy;
            }
            Type type = value.GetType();
            if (depth >= 7)
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = s_MemberwiseClone.Invoke(value, null);
                CopyFields(copy, type, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
