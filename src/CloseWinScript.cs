/*
 * Intercepts application quit, cancelling it and showing a yes/no dialog; yes clears no_close
 * before calling Quit so the repeated quit event is no longer cancelled.
 */
using UnityEngine;

/// <summary>
/// Close application after clicking "Quit" button
/// and asks for approval
/// </summary>
public class CloseWinScript : MonoBehaviour {
	bool is_open = false;
	private bool no_close = true;
	public drawStand dS;

	void OnApplicationQuit()
    {
		is_open = true;
		if(no_close)
        {
			no_close = true;
			Application.CancelQuit();
		}
	}

	void OnGUI()
    {
		if(!is_open)
            return;

		GUI.depth = -1;
		GUI.skin = dS.skin1;
		const int wd = 419;
		const int ht = 113;
		int sw = Screen.width;
		int sh = Screen.height;
		// Centres the fixed 419 by 113 dialog on screen.
		Rect winRect = new Rect((sw-wd)/2, (sh-ht)/2, wd, ht);
		GUI.Box(winRect, string.Empty, "closeWnd");
		GUI.BeginGroup(winRect);

		if(GUI.Button(new Rect(150, 67, 48, 28), string.Empty, "btnyes"))
        {
			no_close = false;
			is_open = false;
			Application.Quit();
		}
		if(GUI.Button(new Rect(221, 67, 48, 28), string.Empty, "btnno"))
        {
			// No leaves no_close set, so the next quit attempt is cancelled and asked again.
			no_close = true;
			is_open = false;
		}
		GUI.EndGroup();
	}
}
