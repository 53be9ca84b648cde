/*
 * Holds an owned item's id, master item code, type, level and skill code, and serves icon data by
 * reading the master item. The master item and the skill master are each looked up by code on
 * first access and kept once found. The extension methods filter an item array by type and find an
 * item by master code, returning the shared NULL_ITEM rather than null when none matches.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class Item : IIconSource, IIconTexture
{
    private int id;
    private string mst_item_code;
    private int item_type;
    private int lv;
    private string mst_skill_code;

    public Item()
    {
    }

    /// <summary>
    /// Shared placeholder with Id -1 and no codes, returned by FindItemByCode on a miss; callers
    /// can compare against it instead of against null.
    /// </summary>
    public static Item NULL_ITEM = new Item()
    {
        Id = -1,
        ItemType = 0,
        Lv = 0,
        MstItemCode = null,
        MstSkillCode = null
    };

    public int Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public string MstItemCode
    {
        get
        {
            return this.mst_item_code;
        }
        set
        {
            this.mst_item_code = value;
        }
    }

    public int ItemType
    {
        get
        {
            return this.item_type;
        }
        set
        {
            this.item_type = value;
        }
    }

    public int Lv
    {
        get
        {
            return this.lv;
        }
        set
        {
            this.lv = value;
        }
    }

    public string MstSkillCode
    {
        get
        {
            return this.mst_skill_code;
        }
        set
        {
            this.mst_skill_code = value;
        }
    }

    protected MstItem m_mstItem;
    public MstItem MstItem
    {
        get
        {
            if (this.m_mstItem == null)
            {
                this.m_mstItem = MstItem.FindByCode(mst_item_code);
            }
            return this.m_mstItem;
        }
    }

    protected MstSkill m_mstSkill;
    public MstSkill MstSkill
    {
        get
        {
            if (this.m_mstSkill == null)
            {
                this.m_mstSkill = MstSkill.FindByCode(mst_skill_code);
            }
            return this.m_mstSkill;
        }
    }

    public bool NotEqual(Item other)
    {
        // Items are told apart by Id alone, so two instances with the same Id count as equal
        // whatever their codes.
        return this.Id != other.Id;
    }

    public override string ToString()
    {
        string str = string.Format("[Item: id={0}, mst_item_code={1}, item_type={2}, lv={3}, mst_skill_code={4}]" ,
            this.id , this.mst_item_code , this.item_type , this.lv , this.mst_skill_code);
        return str;
    }

    public int ElementType
    {
        // These interface members read from MstItem and so trigger its lookup; Level and
        // IsProtected do not.
        get { return this.MstItem.ElementType; }
    }

    public Texture IconTexture
    {
        get { return this.MstItem.IconTexture; }
    }

    public int Rarity
    {
        get { return this.MstItem.Rarity; }
    }

    public int Level
    {
        get { return this.Lv; }
    }

    public int Job
    {
        get { return this.MstItem.WeaponType; }
    }

    public bool IsProtected
    {
        get { return false; }
    }
}

static class ItemExtensions
{
    public static Item[] FindWeaponTypes(this Item[] items)
    {
        // Keeps the items whose ItemType is 3, preserving their order; the result is an empty
        // array when none match.
        return Array.FindAll(items, i => i.ItemType == 3);
    }
    
    public static Item FindItemByCode(this Item[] items, string code)
    {
        Item item = Array.Find(items, i => i.MstItemCode == code);
        return (item != null) ? item: Item.NULL_ITEM;
    }
}
