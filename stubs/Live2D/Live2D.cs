// Stand-in for the Live2D Cubism 2 SDK for Unity (live2d namespace): models and motions load
// nothing and draw nothing; part opacities read back what was set.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		public static void init()
		{
		}
	}

	public class Live2DModelUnity
	{
		private readonly Dictionary<string, float> m_partsOpacity = new Dictionary<string, float>();

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			return new Live2DModelUnity();
		}

		public void setLayer(int layer)
		{
		}

		public void setRenderMode(int mode)
		{
		}

		public void setMatrix(Matrix4x4 matrix)
		{
		}

		public void setTexture(int index, Texture2D texture)
		{
		}

		public void deleteTextures()
		{
		}

		public float getCanvasWidth()
		{
			return 0;
		}

		public float getCanvasHeight()
		{
			return 0;
		}

		public int getDrawDataIndex(string drawDataId)
		{
			// Always -1 here; the SDK returns the index of a matching id.
			return -1;
		}

		public float[] getTransformedPoints(int drawDataIndex)
		{
			return new float[0];
		}

		public void setParamFloat(string paramId, float value)
		{
		}

		public void addToParamFloat(string paramId, float value, float weight)
		{
		}

		public void setPartsOpacity(string partsId, float opacity)
		{
			m_partsOpacity[partsId] = opacity;
		}

		public float getPartsOpacity(string partsId)
		{
			float opacity;
			return m_partsOpacity.TryGetValue(partsId, out opacity) ? opacity : 1f;
		}

		public void update()
		{
		}

		public void draw()
		{
		}
	}

	public class Live2DMotion
	{
		public static Live2DMotion loadMotion(byte[] buf)
		{
			return new Live2DMotion();
		}

		public void setFadeIn(int msec)
		{
		}

		public void setFadeOut(int msec)
		{
		}

		public void setLoop(bool loop)
		{
		}
	}

	public class MotionQueueManager
	{
		private int m_lastNo;

		public int startMotion(Live2DMotion motion, bool autoDelete)
		{
			return ++m_lastNo;
		}

		public void updateParam(Live2DModelUnity model)
		{
		}

		public bool isFinished(int motionNo)
		{
			// Always true here; the SDK answers false while the motion still plays.
			return true;
		}
	}
}
