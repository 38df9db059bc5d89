namespace UnityEditor.XCodeEditor {
	/// <summary>
	/// Xcode project source tree a file path is relative to.
	/// </summary>
	public enum TreeEnum {
		ABSOLUTE,		// Used for files that are in an arbitrary locations on the users drive
						// basically just the users absolute path for the file
		GROUP,			// [Sources/A.cs]
		BUILT_PRODUCTS_DIR, // Used for files that are .frameworks or the libstdc++.6.dylib file
		DEVELOPER_DIR,  // Used for the UnitTest.h or UnitTest.cpp files
		SDKROOT,		// Used for the libstdc++.6.dylib file
						// somewhere in the system dir Developer/InstalledFrameworks or something
		SOURCE_ROOT		// Used for all files in the local directory
	}
}
