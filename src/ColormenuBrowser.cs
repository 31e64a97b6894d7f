/*
 * Shows a scrollable single-column list of texture swatches at the right screen edge and applies
 * the chosen texture to every material of this object's renderer.
 */
using UnityEngine;

[System.Serializable]
public class ColormenuBrowser : MonoBehaviour
{
	public GUISkin skin1;
	public Texture2D[] oracal;
	object mCOrbit;
	public Camera mCamera;
	public GameObject fpc;
	object fpcContr;
	object fpcMlook;
	object mCMlook;
	/// <summary>
	/// Screen size is captured once in Start, so the layout keeps those values afterwards.
	/// </summary>
	int sw;
	int sh;
	int n;
	float offset = 0.0f;
	bool enable1 = false;
	UnityEngine.Rect colorSelectorRect;
	UnityEngine.GUIContent[] colorSelector;
	int selectionGridInt = 0;
	bool display = false;
	UnityEngine.Vector2 scrollViewVector = UnityEngine.Vector2.zero;
	int m1;
	Material[] mat1;

	public void Main ()
	{
	}
    
	public void OnGUI ()
	{
		GUI.skin = skin1;
		GUI.depth = 1;
		if(GUI.Button(new Rect(sw-80, 0, 60, 40), "�ciany"))
        {
			print("You clicked the button!");
		}

		UnityEngine.Rect sView = new Rect(sw-80, 40, 80, sh-40);

		scrollViewVector = UnityEngine.GUI.BeginScrollView(sView, scrollViewVector, new Rect(0, 0, 60, 40*n));

		// Each grid cell is 40 pixels tall, matching the 40*n content height of the scroll view.
		selectionGridInt = UnityEngine.GUI.SelectionGrid(new UnityEngine.Rect(0, 0, 60, 40*n), selectionGridInt, colorSelector, 1);
		if(GUI.changed)
        {
			// Replaces the main texture on each cached material, so every material shows the same
			// swatch.
			for(int j = 0; j < m1; j++)
            {
				mat1[j].mainTexture = oracal[selectionGridInt];
			}
		}
		UnityEngine.GUI.EndScrollView();
	}
	
	// Use this for initialization
	public void Start ()
	{
		sw = Screen.width;
		sh = Screen.height;
		mat1 = renderer.materials;
		m1 = mat1.Length;
		UnityScript.Lang.Array tmpArr = new UnityScript.Lang.Array();
		string[] arr1 = new string[] {"010", "019", "020", "021", "022", "023", "025", "026", "030", "031"};
		// Only the first five swatches are listed, so oracal must hold at least five textures.
		n = 5;
		for(int i = 0; i < n; i++)
        {
			// Labels cycle through the first seven codes by index; with five entries, i%7 is just
			// i.
			GUIContent shuffle = new GUIContent(arr1[i%(arr1.Length-3)], oracal[i]);
			tmpArr.Push(shuffle);
		}

		colorSelector = (UnityEngine.GUIContent[])tmpArr.ToBuiltin(typeof(UnityEngine.GUIContent));
	}
}
