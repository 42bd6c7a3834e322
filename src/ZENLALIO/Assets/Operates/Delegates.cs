namespace ZENLALIO.Assets.Operates
{
	/// <summary>
	/// Callbacks a caller hands to a queue or to AssetManager.
	/// </summary>
	public delegate void CompletedCallback(object asset);
	public delegate void LoadProgressCallback(int loaded, int total, float p);
	public delegate void FailedCallback(string error);

	/// <summary>
	/// Events each operation raises; the queue moves on from them.
	/// </summary>
	public delegate void OperateCompletedHandler(IAssetOperate operate);
	public delegate void OperateProgressHandler(IAssetOperate operate, float progress);
	public delegate void OperateFailedHandler(IAssetOperate operate, string error);
}
