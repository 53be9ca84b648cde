/*
 * Static helpers for copying components, clearing NGUI grids, finding cameras and scaling
 * particles. Camera lookups scan every loaded Camera and test its culling mask against the layer's
 * bit.
 */
using UnityEngine;

using System;
using System.Reflection;

public class GameObjectUtil : MonoBehaviour
{
	/// <summary>
	/// コンポーネントの複製を行う
	/// </summary>
	/// <param name="original">Original.</param>
	/// <param name="destination">Destination.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T CopyComponent<T>( T original, GameObject destination ) where T : Component
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent( type );
		// GetFields with no flags returns only public fields, so private and property state is not
		// copied.
		System.Reflection.FieldInfo[] fields = type.GetFields();
		foreach( System.Reflection.FieldInfo field in fields )
		{
			field.SetValue( copy, field.GetValue( original ) );
		}

		return copy as T;
	}

	/// <summary>
	/// Clears the grid.
	/// </summary>
	public static void ClearGrid( UIGrid target)
	{
		foreach(Transform child in target.GetChildList()){
			// Detaching first takes the child out of the grid at once, because Destroy only takes
			// effect at the end of the frame.
			child.parent = null;
			GameObject.Destroy( child.gameObject );
		}
	}


	public static Camera GetCameraForLayer(int layer)
	{
		return GetCameraForLayer(LayerMask.LayerToName(layer));
	}

	public static Camera GetCameraForLayer(string layerName)
	{
		Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>();
		int mask = LayerMask.GetMask(layerName);

		// Layer 5 gives mask 32, so the first camera whose mask has that bit is returned, or null
		// if none does.
		return System.Array.Find<Camera>(cameras, c => !((c.cullingMask & mask) == 0));
	}

	public static Camera GetCameraForObject(GameObject obj)
	{
		return GetCameraForLayer(obj.layer);
	}

	public static Camera[] GetCamerasForLayer(string layerName)
	{
		Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>();
		int mask = LayerMask.GetMask(layerName);

		// Unlike the single lookup, this one leaves out cameras whose GameObject is inactive.
		return System.Array.FindAll<Camera>(cameras, c => !((c.cullingMask & mask) == 0) && c.gameObject.activeSelf);
	}

	public static Camera[] GetAllPerspectiveCameras()
	{
		Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>();
		
		return System.Array.FindAll<Camera>(cameras, c => !(c.orthographic));
	}

	public static void SetParticleScale(GameObject target, float factor)
	{
		ParticleSystem[] systems = target.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem system in systems)
		{
			// A factor of 0.5 turns size 2 into 1, and repeated calls compound.
			system.startSize *= factor;
		}
	}
}
