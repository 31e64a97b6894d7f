/*
 * Shows a centred loading box with streaming progress and switches to level 1 as soon as it can be
 * loaded. In a web player this happens only when the page address starts with a fixed prefix.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneLoader : MonoBehaviour
{
    private float loadingProgress;
    private bool outDated;
    public GUISkin skin1;
    private bool goodUrl = true;

    public SceneLoader()
    {
    }

    public void Awake()
    {
        if (Application.isWebPlayer)
        {
            string theURL = Application.absoluteURL;
            // A null address also fails, and goodUrl is set only here, so loading stays off for
            // the whole session.
            goodUrl = theURL != null && theURL.StartsWith("http://www.portal.example/", StringComparison.Ordinal);
        }

        DateTime dateLimit = new DateTime(0x7dc, 0xb, 4, 0, 0, 0);
        if (DateTime.Compare(DateTime.Now, dateLimit) > 0)
        {
            outDated = true;
        }
    }

	public void Main()
	{
		
	}

    public void OnGUI()
    {
        GUI.skin = skin1;
        // The "00" format pads to two digits, so 7.4 shows as "07" and 100 as "100".
        GUI.Box(new Rect((float) (Screen.width/2 - 150), (float) (Screen.height/2), 300f, 20f), "loading " + loadingProgress.ToString("00"));
    }

    public void Update()
    {
        if (goodUrl)
        {
            // Stream progress runs from 0 to 1, so it is scaled to a percentage.
            loadingProgress = 100f*Application.GetStreamProgressForLevel(1);
            // The isLoadingLevel check keeps LoadLevel from being called again every frame while
            // the switch is under way.
            if (!Application.isLoadingLevel && Application.CanStreamedLevelBeLoaded(1))
            {
                Application.LoadLevel(1);
            }
        }
    }
}
