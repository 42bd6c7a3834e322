/*
 * A web asset placed at CachePath/UI/<name>. The base constructor's name check still runs before
 * this path replaces the web one.
 */
using Boomlagoon.JSON;
using ZENLALIO.Utils;
using ZENLALIO.Assets.Operates;

namespace ZENLALIO.VO
{
    public class WebUIAsset:WebAsset
    {
		public WebUIAsset(JSONObject json) : base(json) {
            path = FileSystemHelper.CachePath + @"/UI/" + name;
		}
		
		public override AssetType type {
			get { return AssetType.WebUI; }
		}
    }
}
