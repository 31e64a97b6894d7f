using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads
/// </summary>
[System.Serializable]
public class DontDestroy : MonoBehaviour {
	
	public void Awake ()
    {
		// Passing the component still keeps its whole GameObject across loads.
		DontDestroyOnLoad(this);
	}
	
	public void Main ()
    {
	}
}
