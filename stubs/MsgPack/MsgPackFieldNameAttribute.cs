// Stand-in for the msgpack library's MsgPackFieldName attribute: the map key under which
// ObjectPacker writes and reads a field, in place of the field's own name.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class MsgPackFieldNameAttribute : Attribute
{
    public MsgPackFieldNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}
