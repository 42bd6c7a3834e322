/*
 * A web asset stored at CachePath/web/<name>. Its name must pass a bare-file-name check before the
 * path is built.
 */
using System;
using System.IO;
using Boomlagoon.JSON;
using ZENLALIO.Utils;
using ZENLALIO.Assets.Operates;
using ZENLALIO.VO.Attributes;

namespace ZENLALIO.VO
{
    public class WebAsset : Asset<WebAttributes>
    {
		public WebAsset(JSONObject json) : base(json) {
            RequireFileName(name);
            path = FileSystemHelper.CachePath + @"/web/" + name;
        }

        /// <summary>
        /// Throws ArgumentException for a name with a directory part or a backslash, or equal to
        /// "." or ".."; null is allowed.
        /// </summary>
        private static void RequireFileName(string value)
        {
            if (value != null && (value != Path.GetFileName(value) || value.IndexOf('\\') >= 0 || value == "." || value == ".."))
            {
                throw new ArgumentException("Invalid asset file name: " + value);
            }
        }
		
		public override AssetType type {
			get { return AssetType.Web; }
		}
    }
}
