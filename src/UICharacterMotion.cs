/// <summary>
/// Story sub-character (Ruru, Jii): plays its Animator state by number.
/// </summary>
public class UICharacterMotion : Motion
{
	public void SubCharacterMotionPaly(int state)
	{
		MotionPlay(state);
	}
}
