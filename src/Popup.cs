using UnityEngine;

// A drop-down list for immediate-mode GUI: the button shows buttonContent and a click on it opens
// or closes the list of listContent below it, one row per entry, each as tall as the button.
public class Popup
{
	// True only on the pass where an entry is clicked: listEntry then holds its index and the list
	// is closed.
	public static bool List(Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
	{
		if (GUI.Button(position, buttonContent, buttonStyle))
			showList = !showList;
		if (!showList)
			return false;
		Rect row = new Rect(position.x, position.y + position.height, position.width, position.height);
		GUI.Box(new Rect(row.x, row.y, row.width, row.height * listContent.Length), string.Empty, boxStyle);
		for (int i = 0; i < listContent.Length; i++, row.y += row.height)
		{
			if (GUI.Button(row, listContent[i], listStyle))
			{
				listEntry = i;
				showList = false;
				return true;
			}
		}
		return false;
	}
}
