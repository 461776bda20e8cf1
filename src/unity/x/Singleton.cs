/*
 * Generic MonoBehaviour base that holds one static instance per subclass. A persistent subclass
 * keeps its first copy across scene loads and destroys later duplicates, while a non-persistent
 * one lets the latest Awake overwrite the instance.
 */
using UnityEngine;

namespace jargon.unity.x
{
    public class Singleton <Instance> : MonoBehaviour where Instance : Singleton<Instance>
	{
		public static Instance instance;
		public readonly bool isSingleton = true;
		public bool persistent = true;

		public virtual void Awake()
		{
			if (persistent)
			{
				if (!instance)
				{
					instance = (this as Instance);
					DontDestroyOnLoad(instance.gameObject);
					Debug.Log("<SINGLETON-PERSISTENT> " + instance.gameObject.name + "<" + instance.gameObject.GetInstanceID() + ">");
				}
				else
				{
					DestroyObject(gameObject);
				}
			}
			else
			{
				instance = (this as Instance);
			}
		}
	}
}
