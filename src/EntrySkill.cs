/// <summary>
/// セット状態のスキル情報保持クラス
/// </summary>
public class EntrySkill
{
	/// <summary>
	/// Seven slots in constructor order: 0 attack, 1 combo, 2 run, 3 gard, 4 heal, 5 sp, 6 leader.
	/// GetEntrySkill(no) needs no in 0..6.
	/// </summary>
	private string[] m_EntrySkill = new string[7];

	public EntrySkill(string attack, string combo, string run, string gard, string heal, string sp, string leader)
	{
		m_EntrySkill[ 0 ] = attack;
		m_EntrySkill[ 1 ] = combo;
		m_EntrySkill[ 2 ] = run;
		m_EntrySkill[ 3 ] = gard;
		m_EntrySkill[ 4 ] = heal;
		m_EntrySkill[ 5 ] = sp;
		m_EntrySkill[ 6 ] = leader;
	}

	public EntrySkill(EntrySkill entry)
	{
		for( int i = 0; i < 7; i++ )
		{
			m_EntrySkill[ i ] = entry.GetEntrySkill( i );
		}
	}

	public string GetEntrySkill( int no )
	{
		return m_EntrySkill[ no ];
	}

	/// <summary>
	/// Returns the internal array itself, so writing into it changes this entry.
	/// </summary>
	public string[] GetEntrySkill()
	{
		return m_EntrySkill;
	}

	public override string ToString ()
	{
		return string.Format ("[EntrySkill: m_EntrySkill={0}]", string.Join(",", m_EntrySkill));
	}
}
