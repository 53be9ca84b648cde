/*
 * Bundles seven integer attributes of a unit, fixed at construction and exposed read-only. A copy
 * constructor duplicates them, and ToString prints every field for logs.
 */
using System;

public class AttributeData
{
	/// <summary>
	/// NONE is 0, so a default-initialised value reads as NONE; the other members number 1 to 4 in
	/// listed order.
	/// </summary>
	public enum ENEMY_TYPE
	{
		NONE = 0,
		NORMAL,	//	ザコ
		MID_BOSS,	//	中ボス
		BOSS,	//	ボス
		PVP,	//	対人戦
	};

	private int m_Job;
	private int m_Kind;
	private int m_Race;
	private int m_RareRank;
	private int m_Element;
	private int m_ElementLevel;
	private int m_Type;

	public AttributeData(int job, int kind, int race, int rare, int element, int elementlv,int type)
	{
		m_Job = job;
		m_Kind = kind;
		m_Race = race;
		m_RareRank = rare;
		m_Element = element;
		m_ElementLevel = elementlv;
		m_Type = type;
	}

	/// <summary>
	/// Copies the seven fields one by one. attr must not be null, and because every field is an
	/// int, the copy shares nothing with it.
	/// </summary>
	public AttributeData(AttributeData attr)
	{
		m_Job = attr.m_Job;
		m_Kind = attr.m_Kind;
		m_Race = attr.m_Race;
		m_RareRank = attr.m_RareRank;
		m_Element = attr.m_Element;
		m_ElementLevel = attr.m_ElementLevel;
		m_Type = attr.m_Type;
	}

	public int Job { get { return m_Job; } }
	public int Kind { get { return m_Kind; } }
	public int Race { get { return m_Race; } }
	public int RareRank { get { return m_RareRank; } }
	public int Element { get { return m_Element; } }
	public int ElementLevel { get { return m_ElementLevel; } }
	public int Type { get { return m_Type; } }

	public override string ToString ()
	{
		return string.Format ("[AttributeData: m_Job={0}, m_Kind={1}, m_Race={2}, m_RareRank={3}, m_Element={4}, m_ElementLevel={5}, m_Type={6}]", m_Job, m_Kind, m_Race, m_RareRank, m_Element, m_ElementLevel, m_Type);
	}

}
