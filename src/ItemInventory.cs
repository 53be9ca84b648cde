/*
 * Presents an item with a stack count as a list entry, taking its name, description and usability
 * from the item's master record; the price is always 0.
 */
using UnityEngine;

public class ItemInventory : IListItem
{
	private Item m_item;
	private int m_count;

	public ItemInventory(Item item, int count)
	{
		m_item = item;
		m_count = count;
	}

	public IIconSource IconSource {
		get { 
			return m_item;
		}
	}

	public string Name
	{
		get
		{
			return m_item.MstItem.Name;
		}
	}

	public string Description {
		get {
			return m_item.MstItem.Description;
		}
	}

	public bool CanSubmit {
		get {
			return m_item.MstItem.Usable;
		}
	}

	public int Count {
		get {
			return m_count;
		}
	}

	public int Price {
		get {
			return 0;
		}
	}
}
