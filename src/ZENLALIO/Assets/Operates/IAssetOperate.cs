namespace ZENLALIO.Assets.Operates
{
	public enum AssetOperate
	{
		Load,
		Reference,
		Instantiate
	}

	/// <summary>
	/// One step of an AssetOperateQueue: Do starts it, and it ends with Completed or Failed.
	/// </summary>
	public interface IAssetOperate
	{
		AssetOperate Type { get; }
		void Do();
		event OperateCompletedHandler Completed;
		event OperateProgressHandler Progress;
		event OperateFailedHandler Failed;
	}
}
