/// <summary>
/// How a load was entered; AppMan.LoadAsset reads the value: 0 is the app's start-up (its content
/// stays hidden), 1 keeps the current content, 2 ends add mode, only 4 keeps the web back flag.
/// </summary>
public enum TargetEntry {
	Enter_Scan = 5,
	Enter_Add = 1,
	Enter_LoadBack = 3,
	Enter_Web = 4
}
