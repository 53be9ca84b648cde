using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Hands downloaded packages to the unzip thread; holds at most CAPACITY at once.
/// </summary>
public class UnzipQueue
{
	private const int CAPACITY = 2;

	private readonly Queue<DownloadData> m_queue = new Queue<DownloadData>();

	public bool Ready
	{
		get { lock (m_queue) { return m_queue.Count < CAPACITY; } }
	}

	public bool Empty
	{
		get { lock (m_queue) { return m_queue.Count == 0; } }
	}

	public void Enqueue(DownloadData data)
	{
		lock (m_queue)
		{
			m_queue.Enqueue(data);
			Monitor.PulseAll(m_queue);
		}
	}

	/// <summary>
	/// Waits until an entry is there.
	/// </summary>
	public DownloadData Dequeue()
	{
		lock (m_queue)
		{
			while (m_queue.Count == 0)
			{
				Monitor.Wait(m_queue);
			}
			return m_queue.Dequeue();
		}
	}
}
