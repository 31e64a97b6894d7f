using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[System.Serializable] 
public class ImageFileFinder : MonoBehaviour
{
	public Rect defaultFileWindowRect = new Rect(400,150,500,600);
	public int fileWindowID = 50, messageWindowID = 51; 
	public Vector2 buttonPosition = new Vector2(190, 58);
	public Vector2 buttonSize = new Vector2(72, 35);
	public Vector2 messageWindowSize = new Vector2(400, 160);
	public bool showVolumes, useDeleteButton, allowAppBundleBrowsing, autoAddExtension, filterFiles, useFilterButton; 
	public bool showHiddenOSXFiles, limitToInitialFolder;
	public int minWindowWidth = 435, minWindowHeight = 300, guiDepth = -1;
	public string[] filterFileExtensions;
	public string addedExtension;
	public GUISkin guiSkin;
	public Texture folderIcon, fileIcon, driveIcon, windowTab;
	// True from ShowFileWindow until CloseFileWindow, so callers can refuse a second window.
	public static bool isWindowOpened;
	
	string button1Text, button2Text;
	string filePath, fileName = string.Empty;
	string[] fileWindowTitles = { "Open file", "Save file", "Select folder" };
	string[] selectButtonText = { "Open", "Save", "Open" };
	string windowTitle, message, messageWindowTitle;
	bool fileWindowOpen, confirm = true, windowsSystem, showFiles = true;
	bool frameDone = true, handleClicked, showMessageWindow, messageWindowDelay, selectFileInProgress;
	int cmdKey1, cmdKey2, windowControlsSpace = 205, selectedFileNumber = -1, oldSelectedFileNumber = -1, numberOfVolumes, linePixelHeight;
	int selectedPath = -1;
	GUIStyle scrollViewStyle, popupListStyle, popupButtonStyle, popupBoxStyle, messageWindowStyle;
	FileType fileType;
	GUIContent[] pathList, fileDisplayList;
	List<string> dirList, fileList;
	Vector2 scrollPos;
	Rect originalWindowRect, fileWindowRect, messageWindowRect;
	Vector3 mousePos, clickedPosition;
	GameObject objectToSendTo;
	MessageWindowType messageWindowType;
	char pathChar = '/';
	bool showPopup, arrowKeysDown;
	public Rect popupRect = new Rect(25, 53, 300, 35);
	
	public void Awake()
	{
		if (guiSkin == null) 
		{
			Debug.LogError("GUI skin missing");
			enabled = false;
			return;	
		}
		SetDefaultPath();
		fileWindowRect = defaultFileWindowRect;
		fileWindowRect.width = Mathf.Clamp (fileWindowRect.width, minWindowWidth, 1600);
		fileWindowRect.height = Mathf.Clamp (fileWindowRect.height, minWindowHeight, 1200);
		// Keeps the right edge on screen: a screen 800 wide and a window 500 wide put x at 300 at
		// most.
		fileWindowRect.x = Mathf.Min (fileWindowRect.x, Screen.width-fileWindowRect.width);
		// Center the message window on the screen
		messageWindowRect = new Rect(Screen.width/2 - messageWindowSize.x/2, Screen.height/2 - messageWindowSize.y/2, messageWindowSize.x, messageWindowSize.y);
		
		scrollViewStyle = guiSkin.GetStyle("listScrollview");
		popupListStyle = guiSkin.GetStyle("popupList");
		popupButtonStyle = guiSkin.GetStyle("popupButton");
		popupBoxStyle = guiSkin.GetStyle("popupBox");
		messageWindowStyle = guiSkin.GetStyle ("messageWindow");
		
		// Filter extensions must start with a dot for the comparisons, so "txt" becomes ".txt".
		for (int i = 0; i < filterFileExtensions.Length; i++)
		{
			if (!filterFileExtensions[i].StartsWith("."))
				filterFileExtensions[i] = "." + filterFileExtensions[i];
		}
		
		if (autoAddExtension && !addedExtension.StartsWith("."))
			addedExtension = "." + addedExtension;
		
		// Height of one list row, which the keyboard scrolling uses.
		linePixelHeight = (int)scrollViewStyle.CalcHeight(new GUIContent(" ",folderIcon), 1);
		// The component stays disabled until a Show call enables it, so OnGUI does not run before
		// then.
		enabled = false;
	}
	
	void BuildPathList(int pathEntry)
	{
		filePath = string.Empty;
		
		// pathList runs from the current folder at index 0 to the root at the end. The path is
		// rebuilt from the root down to pathEntry, so entries [c, b, root] with pathEntry 1 give
		// root + "b" + separator.
		for (int i=(pathList.Length-1); i>=pathEntry; i--)
		{
			filePath += pathList[i].text;

			// Every entry but the root gets a separator; the root gets one only on Windows.
			if (i<pathList.Length-1 || windowsSystem)
				filePath += pathChar;
		}
		selectedPath = -1;
		// A name picked in the old folder is not in the new one; a name typed for saving is kept.
		if (fileType != FileType.Save)
			fileName = string.Empty;
		// Shows the new folder's content and path list.
		GetCurrentFileInfo();
	}

	public void CloseFileWindow()
	{
		// Ignored while a message window is up, so a pending confirmation is never left without
		// its window.
		if (!showMessageWindow)
		{
			fileWindowOpen = isWindowOpened = false;
			selectedFileNumber = oldSelectedFileNumber = -1;
			fileName = string.Empty;
			if (objectToSendTo==null)
				objectToSendTo = gameObject;
			objectToSendTo.SendMessage("FileWindowClosed", SendMessageOptions.DontRequireReceiver);
			enabled = false;			
		}
	}
	
	void CloseMessageWindow(bool isConfirmed)
	{
		showMessageWindow = false;
		confirm = isConfirmed;
	}
	
	IEnumerator DeleteFile()
	{
		if (!showMessageWindow && !selectFileInProgress)
		{
			if (selectedFileNumber >= 0 && selectedFileNumber < dirList.Count)
			{
			}
			else
			{
				// Set before the confirmation is shown so SelectFile and further deletes are
				// refused while it waits.
				selectFileInProgress = true;
				if (!File.Exists(filePath + fileName))
				{
					selectFileInProgress = false;
					yield break;	
				}
				ShowConfirmMessage("Warning", "Are you sure you want to delete \""+fileName+"\"?", "Cancel", "Delete");
				// Yields each frame until the confirm window closes; confirm then holds the answer
				// that CloseMessageWindow stored.
				while (showMessageWindow)
					yield return null;
				if (confirm)
				{
					{
						// confirmed so delete
						try
						{
							File.Delete(filePath + fileName);
						}
						catch (System.Exception e) 
						{
							ShowError (e.Message);
						}
						// refill the lists
						GetCurrentFileInfo();
						selectFileInProgress = false;
						yield return new WaitForEndOfFrame();
					}				
				}
				selectFileInProgress = false;
			}
		}
	}

	void DrawFileWindow()
	{
		// Only the top 50 pixels drag the window.
		GUI.DragWindow(new Rect (0,0,10000,50));
		
		mousePos = Event.current.mousePosition;
		// disable the controls while a message window is showing
		if (showMessageWindow)
		{
			// Greys out every control that follows so clicks cannot reach the file window behind a
			// message.
			GUI.enabled = false;
		}
		// we only show a select button if we are looking to see which folder to save into
		if (fileType == FileType.Folder && GUI.Button(new Rect(fileWindowRect.width-100, popupRect.y, 78, popupRect.height), "Select"))
		{
			if (objectToSendTo==null)
				objectToSendTo = gameObject;
			CloseFileWindow();
			objectToSendTo.SendMessage("OpenFolder", filePath);
		}
		else 
		{
			if (fileType != FileType.Save)
				GUI.enabled = false;
			// save file location
			if (fileType != FileType.Folder)
				fileName = GUI.TextField(new Rect(115, 100, fileWindowRect.width-140, 30), fileName, 60);
			// Re-enable only when no message is showing, otherwise the message-window lock would
			// be lifted.
			if (!showMessageWindow)
				GUI.enabled = true;
			if (fileType == FileType.Open)
				GUI.Label(new Rect(25, 101, 90, 30), "Open file:");
			else if (fileType == FileType.Save)
				GUI.Label(new Rect(25, 101, 90, 30), "Save as:");
			// main listed file area
			Rect listAreaRect = new Rect (25, 135, fileWindowRect.width-50, fileWindowRect.height-windowControlsSpace);
			// put this call to set here to trap the keys away from the textedit field
			if (arrowKeysDown)
				GUI.SetNextControlName("Area");
			GUILayout.BeginArea(listAreaRect, string.Empty, "box");
			scrollPos = GUILayout.BeginScrollView(scrollPos);
			GUILayoutOption[] opts = { GUILayout.MaxWidth(1600) };
			selectedFileNumber = GUILayout.SelectionGrid (selectedFileNumber, fileDisplayList, 1, scrollViewStyle, opts);
			// if we selected a new file because of mouse activity
			if (selectedFileNumber != oldSelectedFileNumber && frameDone)
			{
				oldSelectedFileNumber = selectedFileNumber;
				// dirList entries come first in the grid, then fileList; with 3 folders, index 4
				// maps to fileList[1].
				if (selectedFileNumber >= dirList.Count && selectedFileNumber - dirList.Count < fileList.Count)
					fileName = fileList[selectedFileNumber - dirList.Count];
				else
					fileName = string.Empty;
				
				if (fileType == FileType.Save && autoAddExtension)
				{
					if (!fileName.EndsWith(addedExtension))
						fileName += addedExtension;
				}
			}
			GUILayout.EndScrollView();
			GUILayout.EndArea();
			if (arrowKeysDown)
				GUI.FocusControl("Area");
			// WaitForFrame clears the selection over the next two frame ends; messageWindowDelay
			// lets a message window that SelectFile opens stay behind the cursor for one pass.
			if (Event.current.clickCount == 2 && listAreaRect.Contains(mousePos) && frameDone)
			{
				StartCoroutine(SelectFile());
				StartCoroutine(WaitForFrame());
				messageWindowDelay = true;
			}
			// filter or show all button
			if (useFilterButton)
			{
				GUI.Label(new Rect(40, fileWindowRect.height-76, 120, 50), windowTab);
				if (GUI.Button(new Rect(50, fileWindowRect.height-66, 80, 33), filterFiles ? "Show all" : "Filter"))
				{
					filterFiles = !filterFiles;
					GetCurrentFileInfo();
				}
			}
			// delete button
			if (useDeleteButton && fileType != FileType.Folder)
			{
				// disable for saving if no file specified
				if (fileType == FileType.Open)
				{
					if (fileName == string.Empty)
						GUI.enabled = false;
				}
				else if (fileName == string.Empty || (autoAddExtension && fileName == addedExtension))
					GUI.enabled = false;

				if (GUI.Button(new Rect(150, fileWindowRect.height - buttonPosition.y, buttonSize.x, buttonSize.y), "Delete"))
				{	
					StartCoroutine(DeleteFile());
				}
			}
			
			if (!showMessageWindow)
				GUI.enabled = true;
			// cancel button
			if (GUI.Button(new Rect(fileWindowRect.width - buttonPosition.x, fileWindowRect.height - buttonPosition.y, buttonSize.x, buttonSize.y), "Cancel")) 
			{
				CloseFileWindow();
			}
			// select/open/save button
			// disable for opening if a file isn't selected
			if (fileType == FileType.Open)
			{
				if (selectedFileNumber == -1)
					GUI.enabled = false;
			}
			// disable for selecting folder if none selected or a file is selected
			else if (fileType == FileType.Folder)
			{
				if (selectedFileNumber == -1 || selectedFileNumber >= dirList.Count)
					GUI.enabled = false;
			}
			// disable for saving if no file specified
			else if (fileName == string.Empty || (autoAddExtension && fileName == addedExtension))
				GUI.enabled = false;
			
			// Button text is indexed by fileType, so the FileType order must match
			// fileWindowTitles and selectButtonText: Open, Save, Folder.
			if (GUI.Button(new Rect(fileWindowRect.width - buttonPosition.x/2, fileWindowRect.height - buttonPosition.y, buttonSize.x, buttonSize.y), selectButtonText[(int)fileType])) 
			{
				StartCoroutine(SelectFile());
			}
			if (!showMessageWindow)
				GUI.enabled = true;
			// do Popup list
			// if you click on a new path, refresh the files/folders based on that path by building a new list & recreating pathList to match
			if (pathList.Length > 0 && Popup.List (popupRect, ref showPopup, ref selectedPath, pathList[0], pathList, popupButtonStyle, popupBoxStyle, popupListStyle) &&
				selectedPath > 0 && !limitToInitialFolder)
			{
				BuildPathList(selectedPath);
			}
		}
	}
	
	void EscapeHit()
	{
		// Escape answers a message window as cancelled; otherwise it closes the file window as
		// Cancel does.
		if (showMessageWindow)
			CloseMessageWindow (false);
		else
			CloseFileWindow();
	}
	
	void FileWindowKeys()
	{
		int i = 0;
		switch (Event.current.keyCode)
		{
		case KeyCode.DownArrow: 
			i = 1;
			break;
		case KeyCode.UpArrow: 
			i = -1;
			break;
		case KeyCode.Return:
			ReturnHit ();
			return;
		case KeyCode.Escape:
			EscapeHit ();
			return;
		}		
		if (i == 0)
			return;
		// check for alt keys to jump to the start/end of the list
		if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
		{
			// Alt with an arrow jumps to the first or last entry.
			if (i == -1)
				selectedFileNumber = 0;
			else
				selectedFileNumber = fileDisplayList.Length-1;
		}
		// otherwise, handle arrow keys 
		else 
		{	// do we want to change directory
			if (!limitToInitialFolder && (Input.GetKey((KeyCode)cmdKey1) || Input.GetKey((KeyCode)cmdKey2)))
			{
				// change to parent folder on the up arrow
				if (i == -1 && pathList.Length > 1)
				{
					BuildPathList (1);
					return;
				}
				// otherwise, try to select path if we're looking at a folder
				if (selectedFileNumber >= 0 && selectedFileNumber < dirList.Count)
				{
					StartCoroutine(SelectFile());
					return;
				}
			}
			else
			{
				selectedFileNumber += i;
				// Only moving up from no selection (-1 to -2) wraps to the last entry; moving up
				// from 0 gives -1, which the clamp turns back into 0.
				if (selectedFileNumber < -1)
					selectedFileNumber = fileDisplayList.Length-1;
				selectedFileNumber = Mathf.Clamp (selectedFileNumber, 0, fileDisplayList.Length-1); 
			}
		}
		// scroll down/up the shown list as needed
		int outOfView = linePixelHeight*selectedFileNumber;
		if (outOfView < scrollPos.y)
		{
			scrollPos.y = outOfView;
		}
		else if (outOfView > scrollPos.y + fileWindowRect.height - (windowControlsSpace + linePixelHeight + linePixelHeight/2))
		{
			scrollPos.y = outOfView - (fileWindowRect.height - (windowControlsSpace + linePixelHeight + linePixelHeight/2));
		}
	}

	public bool FileWindowOpen()
	{
		return fileWindowOpen;
	}
	
	void GetCurrentFileInfo()
	{
		// The lists are made new first, so an unreadable folder leaves them empty, not stale.
		dirList = new List<string>();
		fileList = new List<string>();
		numberOfVolumes = 0;
		try
		{
			// Volumes come first: drives on Windows, the entries of /Volumes elsewhere.
			if (showVolumes && (windowsSystem || Directory.Exists("/Volumes")))
			{
				foreach (string v in windowsSystem ? Directory.GetLogicalDrives() : Directory.GetDirectories("/Volumes"))
					dirList.Add(windowsSystem ? v.TrimEnd(pathChar) : Path.GetFileName(v));
				numberOfVolumes = dirList.Count;
			}
			string[] dirs = Directory.GetDirectories(filePath), files = showFiles ? Directory.GetFiles(filePath) : new string[0];
			System.Array.Sort(dirs, System.StringComparer.OrdinalIgnoreCase);
			System.Array.Sort(files, System.StringComparer.OrdinalIgnoreCase);
			foreach (string d in dirs)
			{
				string name = Path.GetFileName(d);
				if (showHiddenOSXFiles || !name.StartsWith("."))
					dirList.Add(name);
			}
			foreach (string f in files)
			{
				string name = Path.GetFileName(f);
				if (!showHiddenOSXFiles && name.StartsWith("."))
					continue;
				// Setup writes the extensions as "*.jpg" and Awake as ".jpg"; both match the end
				// of the name.
				bool keep = !filterFiles;
				for (int i = 0; !keep && i < filterFileExtensions.Length; i++)
					keep = name.ToLower().EndsWith(filterFileExtensions[i].TrimStart('*').ToLower());
				if (keep)
					fileList.Add(name);
			}
		}
		catch (System.Exception e)
		{
			HandleError(e.Message);
			dirList.Clear();
			fileList.Clear();
			numberOfVolumes = 0;
			return;
		}
		fileDisplayList = new GUIContent[dirList.Count + fileList.Count];
		for (int i = 0; i < dirList.Count; i++)
			fileDisplayList[i] = new GUIContent(dirList[i], i < numberOfVolumes ? driveIcon : folderIcon);
		for (int i = 0; i < fileList.Count; i++)
			fileDisplayList[dirList.Count + i] = new GUIContent(fileList[i], fileIcon);
		// pathList runs from the current folder at index 0 to the root at the end; on Unix the
		// root entry is the separator itself.
		List<GUIContent> parts = new List<GUIContent>();
		foreach (string part in filePath.Split(pathChar))
		{
			if (part != string.Empty)
				parts.Insert(0, new GUIContent(part));
		}
		if (!windowsSystem)
			parts.Add(new GUIContent(pathChar.ToString()));
		pathList = parts.ToArray();
		// The old selection indexed the old lists.
		selectedFileNumber = oldSelectedFileNumber = -1;
	}
	
	public Rect GetFileWindowRect()
	{
		return fileWindowRect;
	}
	
	void HandleError(string errorMessage)
	{
		ShowError (errorMessage);
		
		// reset to initial directory/drive
		SetDefaultPath ();
		
		// Empty lists draw an empty window until the file info is read again.
		fileDisplayList = new GUIContent[0];
		pathList = new GUIContent[0];
	}
	
	public void Main()
	{}
	
	void MessageWindow()
	{
		// Leaves room for the window title.
		GUILayout.Space (32);
		GUILayout.Label (message);
		
		if (messageWindowType == MessageWindowType.Error)
		{
			// Buttons are ignored until frameDone, so the click that opened the message cannot
			// also answer it.
			if (GUI.Button (new Rect (messageWindowSize.x/2-25, messageWindowSize.y - (buttonSize.y+15), 50, buttonSize.y), "OK") && frameDone)
				CloseMessageWindow(false);
		}
		else if (messageWindowType == MessageWindowType.Confirm)
		{
			// The first button answers false and the second true.
			if (GUI.Button (new Rect (messageWindowSize.x/2-110, messageWindowSize.y - (buttonSize.y+15), 100, buttonSize.y), button1Text) && frameDone)
				CloseMessageWindow(false);
			if (GUI.Button (new Rect (messageWindowSize.x/2+10, messageWindowSize.y - (buttonSize.y+15), 100, buttonSize.y), button2Text) && frameDone)
				CloseMessageWindow(true);
		}
	}
	
	public void OnGUI()
	{
		// The skin is swapped in for this GUI pass and restored at the end.
		GUISkin saveSkin = GUI.skin;
		GUI.skin = guiSkin;
		GUI.depth = guiDepth;
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.UpArrow))
			arrowKeysDown = true;
		else
			arrowKeysDown = false;
		if (Event.current.type == EventType.KeyDown)
			FileWindowKeys();
		// if we aren't attempting to hit the "OK" button for our confirm window
		if (!showMessageWindow)
			GUI.FocusWindow (fileWindowID);
		// if we're showing a message window and the current cursor isn't hovering over the message window, bring it up to the forefront
		else if (!messageWindowDelay || !messageWindowRect.Contains (Event.current.mousePosition))
			GUI.BringWindowToFront(messageWindowID);
		messageWindowDelay = false;
		// handle clicks/drags in the resize area
		if (Event.current.type == EventType.MouseDown)
		{
			// The resize handle is the 25 pixel square at the bottom right. mousePos is read
			// inside the window, so it is in window coordinates.
			if (new Rect (fileWindowRect.width - 25, fileWindowRect.height - 25, 25, 25).Contains(mousePos))
			{
				handleClicked = true;
				clickedPosition = mousePos;
				originalWindowRect = fileWindowRect;
			}
		}
		// handle the click/drag in the resize area if it's happening
		if (handleClicked)
		{
			if (Event.current.type == EventType.MouseDrag)
			{
				// Sizes are measured from the rect saved at mouse down and clamped to the same
				// limits as in Awake.
				fileWindowRect.width = Mathf.Clamp (originalWindowRect.width + (mousePos.x - clickedPosition.x), minWindowWidth, 1600);
				fileWindowRect.height = Mathf.Clamp (originalWindowRect.height + (mousePos.y - clickedPosition.y), minWindowHeight, 1200);
			}
			else if (Event.current.type == EventType.MouseUp)
			{
				handleClicked = false;
			}
		}
		if (fileWindowOpen)
			fileWindowRect = GUI.Window(fileWindowID, fileWindowRect, delegate { DrawFileWindow(); }, windowTitle);
		if (showMessageWindow)
			GUI.Window(messageWindowID, messageWindowRect, delegate { MessageWindow(); }, messageWindowTitle, messageWindowStyle);
		GUI.skin = saveSkin;
	}
	
	public void OpenFileWindow()
	{
		if (!fileWindowOpen)
		{
			showFiles = true;
			fileType = FileType.Open;
			ShowFileWindow();
		}
	}

	public void OpenFolderWindow(bool showFiles)
	{
		if (!fileWindowOpen)
		{
			// The parameter sets the field of the same name.
			this.showFiles = showFiles;
			fileType = FileType.Folder;
			ShowFileWindow();
		}
	}
	
	void ReturnHit()
	{
		if (showMessageWindow)
			CloseMessageWindow (true);
		else
			StartCoroutine(SelectFile());
	}
	
	public void SaveFileWindow()
	{
		if (!fileWindowOpen)
		{
			showFiles = true;
			fileType = FileType.Save;
			ShowFileWindow();
		}
	}
	
	IEnumerator SelectFile()
	{
		// Waiting for the end of the frame lets this GUI pass finish updating the selection and
		// fileName first.
		yield return new WaitForEndOfFrame();
		// if we're not currently acting on a message window directly nor are we currently checking up on any selection process
		if (!showMessageWindow && !selectFileInProgress)
		{	// are we trying to select a folder?
			if (selectedFileNumber >= 0 && selectedFileNumber < dirList.Count)
			{	// try to open this folder on a double-click
				filePath += dirList[selectedFileNumber] + pathChar;
				// The first numberOfVolumes folder entries are volumes, so their path is rebuilt
				// from the volume name instead of appended.
				if (showVolumes && selectedFileNumber < numberOfVolumes)
				{
					if (!windowsSystem)
						filePath = "/Volumes/" + dirList[selectedFileNumber] + pathChar;
					else
						filePath = dirList[selectedFileNumber] + pathChar + pathChar;
				}
				GetCurrentFileInfo ();
			}
			// otherwise, assume we're trying to select a file
			else if (fileName != string.Empty)
			{	// no point in trying to open/save the file if the name is just the default saved extension or no name at all 
				if (!(fileType == FileType.Save && autoAddExtension && fileName == addedExtension))
				{
					selectFileInProgress = true;
					string thisFileName = fileName;
					if (fileType == FileType.Save)
					{	
						if (autoAddExtension && !thisFileName.EndsWith(addedExtension))
							thisFileName += addedExtension;
						// look for an existing file with the thisFileName
						for (int i=0; i<fileList.Count; i++)
						{
							string file = fileList[i];	
							if (file == thisFileName)
							{
								ShowConfirmMessage("Warning", "A file with that name already exists. Are you sure you want to replace it?", "Cancel", "Replace");
								while (showMessageWindow)
									yield return null;
								if (!confirm)
								{
									fileName = thisFileName;
									selectFileInProgress = false;
									yield break;
								}
								break;
							}
						}
					}
					if (objectToSendTo==null)
						objectToSendTo = gameObject;
					
					if (fileType == FileType.Open)
					{
						// The window closes before the receiver is called, so the receiver sees it
						// closed.
						CloseFileWindow();
						objectToSendTo.SendMessage("OpenFile", filePath + thisFileName);
					}
					else if (fileType == FileType.Save)
					{
						CloseFileWindow();
						objectToSendTo.SendMessage("SaveFile", filePath + thisFileName);
						GetCurrentFileInfo();
					}
					selectFileInProgress = false;
					yield return new WaitForEndOfFrame();
				}
			}
		}
	}
	
	public void SetDefaultPath()
	{
		filePath = Application.dataPath;
		// In the OSX editor one folder is cut from dataPath: "/x/y/z" becomes "/x/y/".
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			filePath = filePath.Substring (0, filePath.LastIndexOf(pathChar)) + pathChar;
			// The key codes are stored as int and cast back in FileWindowKeys.
			cmdKey1 = (int)KeyCode.LeftApple;
			cmdKey2 = (int)KeyCode.RightApple;
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			pathChar = '\\';
			filePath = filePath.Replace ("/", "\\");
			// Backslashes replace slashes before the search, so LastIndexOf finds the Windows
			// separator.
			filePath = filePath.Substring (0, filePath.LastIndexOf(pathChar)) + pathChar;
			cmdKey1 = (int)KeyCode.LeftControl;
			cmdKey2 = (int)KeyCode.RightControl;
			// allow this mode
			windowsSystem = true;
		}
		else if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			// In the OSX player two folders are cut: "/x/y/z" becomes "/x/".
			filePath = filePath.Substring (0, filePath.LastIndexOf(pathChar));
			filePath = filePath.Substring (0, filePath.LastIndexOf (pathChar)) + pathChar;
			cmdKey1 = (int)KeyCode.LeftApple;
			cmdKey2 = (int)KeyCode.RightApple;
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			pathChar = '\\';
			filePath = filePath.Replace ("/", "\\");
			filePath = filePath.Substring (0, filePath.LastIndexOf(pathChar)) + pathChar;
			cmdKey1 = (int)KeyCode.LeftControl;
			cmdKey2 = (int)KeyCode.RightControl;
			// allow this mode
			windowsSystem = true;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{   
			// Mobile builds start in persistentDataPath.
			filePath = Application.persistentDataPath + pathChar;
		}
		else // unsupported platform
		{
			Debug.LogError ("You are not using a supported platform");
			Application.Quit();
		}
	}
	
	public void SetGameObject(GameObject go)
	{
		objectToSendTo = go;
	}
	
	public void setPath(string thisPath)
	{
		filePath = thisPath;
		// fix our slash direction just in case (this could happen if you pass this function from another platform)
		if (windowsSystem)
			filePath = filePath.Replace ("/", "\\");
		// The separator is appended after the slash replacement, so a trailing slash counts.
		if (!filePath.EndsWith (pathChar.ToString()))
			filePath += pathChar;
	}

	/// <summary>
	/// Sets up a list of file types that can be filtered and saved in the *.* file saving window.
	/// </summary>
	/// <param name='params'>
	/// 1st param: added extension : This extension gets appended to a filename if it doesn't end with the extension.
	/// Params 2...N: Filter extensions To Use. The FileBrowser uses this list if auto-filtering is enabled.
	/// </param>
	public void Setup(string[] @params)
	{
		// Element 0 becomes the added extension, and the whole array, element 0 included, becomes
		// the filter list.
		addedExtension = @params[0];
		Debug.Log(@params[0]);
		filterFileExtensions = @params;
	}

	public void SetWindowTitle(string title)
	{
		windowTitle = title;
	}
	
	void ShowConfirmMessage(string title, string msg, string b1Text, string b2Text)
	{
		message = msg;
		button1Text = b1Text;
		button2Text = b2Text;
		messageWindowTitle = title;
		showMessageWindow = true;
		messageWindowType = MessageWindowType.Confirm;
	}
	
	void ShowError(string msg)
	{
		message = msg;
		messageWindowTitle = "Error";
		showMessageWindow = true;
		messageWindowType = MessageWindowType.Error;
		// An error also clears the typed or selected name.
		fileName = string.Empty;
	}
	
	void ShowFileWindow()
	{
		GetCurrentFileInfo ();
		windowTitle = fileWindowTitles [(int)fileType];
		fileWindowOpen = isWindowOpened = true;
		// Enabling the component starts OnGUI.
		enabled = true;
	}

	IEnumerator WaitForFrame()
	{
		frameDone = false;
		selectedFileNumber = -1;
		yield return new WaitForEndOfFrame();
		frameDone = true;
		selectedFileNumber = -1;
		yield return new WaitForEndOfFrame();
	}
}
