/*
 * Gives a MonoBehaviour subclass a static Instance that is found in the scene on first use and
 * then cached.
 */
using UnityEngine;

namespace AldeTra
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
		protected static T _instance;

		public static T Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = (T)FindObjectOfType(typeof(T));
				}
				return _instance;
			}
		}
    }
}
