using UnityEngine;

// Base of the game's managers: the first use of Instance finds the manager in the scene, or makes an
// object carrying it, kept across scene loads, and initialises it once.
public class AutoSingletonManager<T> : MonoBehaviour where T : AutoSingletonManager<T>
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<T>();
				if (s_instance == null)
				{
					GameObject managerObject = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(managerObject);
					s_instance = managerObject.AddComponent<T>();
				}
				s_instance.InitManager();
			}
			return s_instance;
		}
	}

	public virtual void InitManager()
	{
	}
}
