// Stand-in for the msgpack library's ObjectPacker (old msgpack format, bytes from TypePrefixes):
// objects go as maps of field name -> value over every instance field of the class chain, public
// or not; arrays and lists as arrays, dictionaries as maps, enums as integers, strings and byte[]
// as raw. Unpack makes objects without running their constructors (a request's constructor reads
// the device), converts numbers to the field's type, skips unknown keys and leaves missing fields
// at their type's default. The constructor's flag is true for the server's data and false for
// local saves; both need this same format, so it changes nothing here.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace MsgPack
{
    public class ObjectPacker
    {
        private static readonly ConcurrentDictionary<Type, KeyValuePair<string, FieldInfo>[]> s_fields =
            new ConcurrentDictionary<Type, KeyValuePair<string, FieldInfo>[]>();

        public ObjectPacker(bool network)
        {
        }

        public byte[] Pack(object o)
        {
            return PackExceptField(o, null);
        }

        public byte[] PackExceptField(object o, string fieldName)
        {
            var ms = new MemoryStream();
            Write(ms, o, fieldName);
            return ms.ToArray();
        }

        public T Unpack<T>(byte[] buf)
        {
            int pos = 0;
            return (T)Convert(Read(buf, ref pos), typeof(T));
        }

        private static KeyValuePair<string, FieldInfo>[] Fields(Type t)
        {
            return s_fields.GetOrAdd(t, type =>
            {
                var list = new List<KeyValuePair<string, FieldInfo>>();
                for (var c = type; c != null && c != typeof(object) && c != typeof(ValueType); c = c.BaseType)
                {
                    foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = f.GetCustomAttribute<MsgPackFieldNameAttribute>();
                        string name = attr != null ? attr.Name : f.Name;
                        if (!list.Exists(p => p.Key == name))
                        {
                            list.Add(new KeyValuePair<string, FieldInfo>(name, f));
                        }
                    }
                }
                return list.ToArray();
            });
        }

        #region writing
        private static void Write(Stream s, object o, string exceptField = null)
        {
            if (o == null)
            {
                s.WriteByte((byte)TypePrefixes.Nil);
                return;
            }
            var t = o.GetType();
            if (t.IsEnum)
            {
                o = System.Convert.ChangeType(o, Enum.GetUnderlyingType(t));
                t = o.GetType();
            }
            switch (Type.GetTypeCode(t))
            {
            case TypeCode.Boolean:
                s.WriteByte((byte)((bool)o ? TypePrefixes.True : TypePrefixes.False));
                return;
            case TypeCode.SByte:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
                WriteInt(s, System.Convert.ToInt64(o));
                return;
            case TypeCode.Byte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
                WriteUInt(s, System.Convert.ToUInt64(o));
                return;
            case TypeCode.Single:
                s.WriteByte((byte)TypePrefixes.Float);
                WriteBig(s, (ulong)BitConverter.SingleToInt32Bits((float)o), 4);
                return;
            case TypeCode.Double:
                s.WriteByte((byte)TypePrefixes.Double);
                WriteBig(s, (ulong)BitConverter.DoubleToInt64Bits((double)o), 8);
                return;
            case TypeCode.String:
                WriteRaw(s, Encoding.UTF8.GetBytes((string)o));
                return;
            }
            if (o is byte[])
            {
                WriteRaw(s, (byte[])o);
            }
            else if (o is IDictionary)
            {
                var d = (IDictionary)o;
                WriteHeader(s, d.Count, TypePrefixes.FixMap, 15, TypePrefixes.Map16, TypePrefixes.Map32);
                foreach (DictionaryEntry e in d)
                {
                    Write(s, e.Key);
                    Write(s, e.Value);
                }
            }
            else if (o is IEnumerable)
            {
                var items = new List<object>();
                foreach (var item in (IEnumerable)o)
                {
                    items.Add(item);
                }
                WriteHeader(s, items.Count, TypePrefixes.FixArray, 15, TypePrefixes.Array16, TypePrefixes.Array32);
                foreach (var item in items)
                {
                    Write(s, item);
                }
            }
            else
            {
                var fields = Array.FindAll(Fields(t), f => f.Key != exceptField);
                WriteHeader(s, fields.Length, TypePrefixes.FixMap, 15, TypePrefixes.Map16, TypePrefixes.Map32);
                foreach (var f in fields)
                {
                    Write(s, f.Key);
                    Write(s, f.Value.GetValue(o));
                }
            }
        }

        private static void WriteInt(Stream s, long v)
        {
            if (v >= 0)
            {
                WriteUInt(s, (ulong)v);
            }
            else if (v >= -32)
            {
                s.WriteByte((byte)v);
            }
            else if (v >= sbyte.MinValue)
            {
                s.WriteByte((byte)TypePrefixes.Int8);
                WriteBig(s, (ulong)v, 1);
            }
            else if (v >= short.MinValue)
            {
                s.WriteByte((byte)TypePrefixes.Int16);
                WriteBig(s, (ulong)v, 2);
            }
            else if (v >= int.MinValue)
            {
                s.WriteByte((byte)TypePrefixes.Int32);
                WriteBig(s, (ulong)v, 4);
            }
            else
            {
                s.WriteByte((byte)TypePrefixes.Int64);
                WriteBig(s, (ulong)v, 8);
            }
        }

        private static void WriteUInt(Stream s, ulong v)
        {
            if (v <= 0x7f)
            {
                s.WriteByte((byte)v);
            }
            else if (v <= byte.MaxValue)
            {
                s.WriteByte((byte)TypePrefixes.UInt8);
                WriteBig(s, v, 1);
            }
            else if (v <= ushort.MaxValue)
            {
                s.WriteByte((byte)TypePrefixes.UInt16);
                WriteBig(s, v, 2);
            }
            else if (v <= uint.MaxValue)
            {
                s.WriteByte((byte)TypePrefixes.UInt32);
                WriteBig(s, v, 4);
            }
            else
            {
                s.WriteByte((byte)TypePrefixes.UInt64);
                WriteBig(s, v, 8);
            }
        }

        private static void WriteRaw(Stream s, byte[] bytes)
        {
            WriteHeader(s, bytes.Length, TypePrefixes.FixRaw, 31, TypePrefixes.Raw16, TypePrefixes.Raw32);
            s.Write(bytes, 0, bytes.Length);
        }

        private static void WriteHeader(Stream s, int count, TypePrefixes fix, int fixMax, TypePrefixes p16, TypePrefixes p32)
        {
            if (count <= fixMax)
            {
                s.WriteByte((byte)((int)fix | count));
            }
            else if (count <= ushort.MaxValue)
            {
                s.WriteByte((byte)p16);
                WriteBig(s, (ulong)count, 2);
            }
            else
            {
                s.WriteByte((byte)p32);
                WriteBig(s, (ulong)count, 4);
            }
        }

        private static void WriteBig(Stream s, ulong v, int size)
        {
            for (int i = size - 1; i >= 0; i--)
            {
                s.WriteByte((byte)(v >> (8 * i)));
            }
        }
        #endregion

        #region reading
        // Raw values stay byte[] until the target type says string or bytes; maps are key/value lists.
        private static object Read(byte[] b, ref int pos)
        {
            byte p = b[pos++];
            if (p <= 0x7f)
            {
                return (long)p;
            }
            if (p >= (byte)TypePrefixes.NegativeFixNum)
            {
                return (long)(sbyte)p;
            }
            if ((p & 0xe0) == (byte)TypePrefixes.FixRaw)
            {
                return ReadBytes(b, ref pos, p & 0x1f);
            }
            if ((p & 0xf0) == (byte)TypePrefixes.FixArray)
            {
                return ReadArray(b, ref pos, p & 0x0f);
            }
            if ((p & 0xf0) == (byte)TypePrefixes.FixMap)
            {
                return ReadMap(b, ref pos, p & 0x0f);
            }
            switch (p)
            {
            case (byte)TypePrefixes.Nil:
                return null;
            case (byte)TypePrefixes.False:
                return false;
            case (byte)TypePrefixes.True:
                return true;
            case (byte)TypePrefixes.Float:
                return BitConverter.Int32BitsToSingle((int)ReadBig(b, ref pos, 4));
            case (byte)TypePrefixes.Double:
                return BitConverter.Int64BitsToDouble((long)ReadBig(b, ref pos, 8));
            case (byte)TypePrefixes.UInt8:
                return (long)ReadBig(b, ref pos, 1);
            case (byte)TypePrefixes.UInt16:
                return (long)ReadBig(b, ref pos, 2);
            case (byte)TypePrefixes.UInt32:
                return (long)ReadBig(b, ref pos, 4);
            case (byte)TypePrefixes.UInt64:
                ulong u = ReadBig(b, ref pos, 8);
                return u > long.MaxValue ? (object)u : (long)u;
            case (byte)TypePrefixes.Int8:
                return (long)(sbyte)ReadBig(b, ref pos, 1);
            case (byte)TypePrefixes.Int16:
                return (long)(short)ReadBig(b, ref pos, 2);
            case (byte)TypePrefixes.Int32:
                return (long)(int)ReadBig(b, ref pos, 4);
            case (byte)TypePrefixes.Int64:
                return (long)ReadBig(b, ref pos, 8);
            case (byte)TypePrefixes.Raw16:
                return ReadBytes(b, ref pos, (int)ReadBig(b, ref pos, 2));
            case (byte)TypePrefixes.Raw32:
                return ReadBytes(b, ref pos, (int)ReadBig(b, ref pos, 4));
            case (byte)TypePrefixes.Array16:
                return ReadArray(b, ref pos, (int)ReadBig(b, ref pos, 2));
            case (byte)TypePrefixes.Array32:
                return ReadArray(b, ref pos, (int)ReadBig(b, ref pos, 4));
            case (byte)TypePrefixes.Map16:
                return ReadMap(b, ref pos, (int)ReadBig(b, ref pos, 2));
            case (byte)TypePrefixes.Map32:
                return ReadMap(b, ref pos, (int)ReadBig(b, ref pos, 4));
            // str8 and bin8/16/32 of the newer format, should a server send them
            case 0xd9:
            case 0xc4:
                return ReadBytes(b, ref pos, (int)ReadBig(b, ref pos, 1));
            case 0xc5:
                return ReadBytes(b, ref pos, (int)ReadBig(b, ref pos, 2));
            case 0xc6:
                return ReadBytes(b, ref pos, (int)ReadBig(b, ref pos, 4));
            }
            throw new FormatException(string.Format("msgpack: unknown type byte 0x{0:x2} at {1}", p, pos - 1));
        }

        private static ulong ReadBig(byte[] b, ref int pos, int size)
        {
            ulong v = 0;
            for (int i = 0; i < size; i++)
            {
                v = (v << 8) | b[pos++];
            }
            return v;
        }

        private static byte[] ReadBytes(byte[] b, ref int pos, int len)
        {
            var r = new byte[len];
            Buffer.BlockCopy(b, pos, r, 0, len);
            pos += len;
            return r;
        }

        private static object[] ReadArray(byte[] b, ref int pos, int count)
        {
            var r = new object[count];
            for (int i = 0; i < count; i++)
            {
                r[i] = Read(b, ref pos);
            }
            return r;
        }

        private static List<KeyValuePair<object, object>> ReadMap(byte[] b, ref int pos, int count)
        {
            var r = new List<KeyValuePair<object, object>>(count);
            for (int i = 0; i < count; i++)
            {
                var k = Read(b, ref pos);
                r.Add(new KeyValuePair<object, object>(k, Read(b, ref pos)));
            }
            return r;
        }

        private static object Convert(object v, Type t)
        {
            if (v == null)
            {
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            }
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(object))
            {
                return Natural(v);
            }
            if (t == typeof(byte[]) && v is byte[])
            {
                return v;
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, Natural(v));
            }
            if (t.IsPrimitive || t == typeof(string) || t == typeof(decimal))
            {
                return System.Convert.ChangeType(Natural(v), t, CultureInfo.InvariantCulture);
            }
            var array = v as object[];
            if (array != null)
            {
                if (t.IsArray)
                {
                    var r = Array.CreateInstance(t.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        r.SetValue(Convert(array[i], t.GetElementType()), i);
                    }
                    return r;
                }
                var list = (IList)Activator.CreateInstance(t);
                var elementType = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                foreach (var item in array)
                {
                    list.Add(Convert(item, elementType));
                }
                return list;
            }
            var map = (List<KeyValuePair<object, object>>)v;
            if (typeof(IDictionary).IsAssignableFrom(t))
            {
                var d = (IDictionary)Activator.CreateInstance(t);
                var args = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(object), typeof(object) };
                foreach (var e in map)
                {
                    d[Convert(e.Key, args[0])] = Convert(e.Value, args[1]);
                }
                return d;
            }
            object o = RuntimeHelpers.GetUninitializedObject(t);
            var fields = Fields(t);
            foreach (var e in map)
            {
                string key = Natural(e.Key) as string;
                int i = Array.FindIndex(fields, f => f.Key == key);
                if (i >= 0)
                {
                    fields[i].Value.SetValue(o, Convert(e.Value, fields[i].Value.FieldType));
                }
            }
            return o;
        }

        // The value for an object-typed target: raw as string, arrays as object[], maps as Dictionary.
        private static object Natural(object v)
        {
            if (v is byte[])
            {
                return Encoding.UTF8.GetString((byte[])v);
            }
            if (v is object[])
            {
                return Array.ConvertAll((object[])v, Natural);
            }
            var map = v as List<KeyValuePair<object, object>>;
            if (map != null)
            {
                var d = new Dictionary<object, object>();
                foreach (var e in map)
                {
                    d[Natural(e.Key)] = Natural(e.Value);
                }
                return d;
            }
            return v;
        }
        #endregion
    }
}
