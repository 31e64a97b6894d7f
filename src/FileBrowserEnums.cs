/*
 * Declares enums for browser item kinds, file dialog modes and message window kinds.
 */
using System;

public enum FileBrowserType {
	File = 0,
	Directory = 1,
}

[Serializable]
public enum FileType {
	Open = 0,
	Save = 1,
	Folder = 2,
}

[Serializable]
public enum MessageWindowType {
	Error = 0,
	Confirm = 1,
}
