// Stand-in for the Live2D sample framework pieces (namespace Live2App): the target point jumps to
// the point set; no audio is analysed, so lip-sync stays closed.
namespace Live2App
{
	public class L2DTargetPoint
	{
		private float m_x;
		private float m_y;

		public void Set(float x, float y)
		{
			m_x = x;
			m_y = y;
		}

		public void update()
		{
		}

		public float getX()
		{
			return m_x;
		}

		public float getY()
		{
			return m_y;
		}
	}

	public class AudioManager
	{
		public void Update()
		{
		}

		public float getLipSyncValue()
		{
			return 0;
		}
	}
}
