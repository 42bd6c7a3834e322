/// <summary>
/// Names shared with the gateway's data.
/// </summary>
public static class DataParseCommon {

	/// <summary>
	/// The keys a package can be asked for by.
	/// </summary>
	public enum DexArg {
		dex,
		name,
		hash
	}
}
