namespace ZENLALIO.Assets.Operates
{
	public enum AssetType
	{
		Package,
		Bundle,
		UI,
		Web,
		WebUI,
		Movie,
		Notice,
		Image,
		Script
	}

	public interface ITypedAsset
	{
		AssetType type { get; }
	}

	/// <summary>
	/// An asset that turns into queue steps: ContrastTo compares it (the cached copy) with its newer
	/// copy, GenerateReferenceOperate adds (subtract false) or releases (subtract true) its files.
	/// </summary>
	public interface IOperable
	{
		int dex { get; }
		void ContrastTo(object other, AssetOperateQueue aopQueue);
		void GenerateReferenceOperate(bool subtract, AssetOperateQueue aopQueue, bool addLoadOp = true);
	}
}
