using System.IO;
using ZENLALIO.DataBase;
using ZENLALIO.VO;

namespace ZENLALIO.Assets.Operates
{
	/// <summary>
	/// Moves a cached file's use count in the AssetReference table by num; at zero or below the
	/// file (and the folder a ".7z" unpacked into) and its row go.
	/// </summary>
	public class ReferenceOp : IAssetOperate
	{
		public AssetOperate Type { get { return AssetOperate.Reference; } }
		public event OperateCompletedHandler Completed;
		public event OperateProgressHandler Progress;
		public event OperateFailedHandler Failed;

		public string path { get; private set; }
		public int num { get; private set; }

		public ReferenceOp(string path, int num)
		{
			this.path = path;
			this.num = num;
		}

		public void Do()
		{
			AssetReference r = DB.QueryReference(path) ?? new AssetReference(path, 0);
			r.count += num;

			if (r.count > 0) {
				DB.InsertOrUpdate(r);
			} else {
				if (File.Exists(path)) {
					File.Delete(path);
				}
				string folder = path.EndsWith(".7z") ? path.Substring(0, path.Length - 3) : null;
				if (folder != null && Directory.Exists(folder)) {
					Directory.Delete(folder, true);
				}
				DB.Delete(r);
			}

			if (Completed != null) {
				Completed(this);
			}
		}

		public override string ToString()
		{
			return "Reference " + num + " " + path;
		}
	}
}
