/*
 * Each GUI pass draws a logo and a three-cell language grid. When the selected cell changes, the
 * new index is sent as setLang to every GameObject, and langTexture is drawn over the grid.
 */
using System;
using UnityEngine;

[Serializable]
public class languageSelector : MonoBehaviour {
	
	
	public Texture companyLogo;
	
	private int lang_ind;
	
	private GUIContent[] langSelector = new GUIContent[]{new GUIContent("") , new GUIContent("") , new GUIContent("")};
	
	public Texture langTexture;
	
	public GUISkin skin1;
	
	public void Main () {
	}
	
	public void OnGUI() {
		int bwidth=Screen.width;
		
		GUI.skin=skin1;
		
		
		GUI.DrawTexture (new Rect(36,36,160,137), companyLogo);
		
		
		Rect rect=new Rect(bwidth-190,6,140,18);
		
		lang_ind=GUI.SelectionGrid(rect, lang_ind, langSelector, 3, "btn3");
		
		GameObject[] gameobjs=(GameObject[])FindObjectsOfType(typeof(GameObject));
		// The grid is the only control in this pass, so GUI.changed marks a new language pick and
		// the broadcast runs once per click.
		if (GUI.changed){
			foreach (GameObject gm_item in gameobjs){
				gm_item.SendMessage("setLang",lang_ind,SendMessageOptions.DontRequireReceiver);
			}
		}
				
		// the language selector itself
		GUI.DrawTexture (rect, langTexture);
		
	}
}
