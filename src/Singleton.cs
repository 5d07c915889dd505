using UnityEngine;

/// <summary>
/// Base of the scene-wide managers. The one instance in the scene registers itself in Awake, and
/// is then reached as X.Instance or Singleton<X>.Instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance;

	public virtual void Awake()
	{
		Instance = this as T;
	}
}
