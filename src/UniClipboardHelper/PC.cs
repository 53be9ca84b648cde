/*
 * Reads and writes the system clipboard through reflection on the non-public static
 * GUIUtility.systemCopyBuffer property. The PropertyInfo is looked up on first use and cached in a
 * static field. If the lookup finds nothing it throws, and the next access tries the lookup again.
 */
global using ClipboradHelper = UniClipboardHelper.PC;
using System;
using UnityEngine;
using System.Reflection;

namespace UniClipboardHelper
{
	public class PC
	{
		private static PropertyInfo m_systemCopyBufferProperty = null;
		private static PropertyInfo GetSystemCopyBufferProperty()
		{
			if(m_systemCopyBufferProperty == null)
			{
				Type T = typeof(GUIUtility);
				m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer",  BindingFlags.Static | BindingFlags.NonPublic);
				if(m_systemCopyBufferProperty == null)
					throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
			}

			return m_systemCopyBufferProperty;
		}

		public static string clipBoard {
			get {
				PropertyInfo property = GetSystemCopyBufferProperty();
				// Null is passed as the target because the property is static.
				return (string)property.GetValue(null, null);
			}

			set {
				PropertyInfo property = GetSystemCopyBufferProperty();
				property.SetValue(null, value, null);
			}
		}
		
	}
}
