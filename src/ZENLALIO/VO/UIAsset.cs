/*
 * A bundle asset cached under CachePath/UI/<name without .unity3d>/<name> instead of the bundle
 * folder, keeping BundleAsset's script handling.
 */
using Boomlagoon.JSON;
using ZENLALIO.Utils;
using ZENLALIO.Assets.Operates;

namespace ZENLALIO.VO
{
    public class UIAsset : BundleAsset
    {


		public UIAsset(JSONObject json) : base(json) {
            path = FileSystemHelper.CachePath + @"/UI/" + name.Replace(".unity3d",string.Empty) + "/" + name;
		}
		
		public override AssetType type {
			get { return AssetType.UI; }
		}
    }
}
