/*
 * A movie asset cached at CachePath/movie/<name>. Its name is checked before the path is built, so
 * it cannot contain directory parts or backslashes, or be "." or "..".
 */
using System;
using System.IO;
using ZENLALIO.VO.Attributes;
using Boomlagoon.JSON;
using ZENLALIO.Utils;
using ZENLALIO.Assets.Operates;


namespace ZENLALIO.VO
{
	public class MovieAsset:Asset<MovieAttributes>
	{ 
	    public MovieAsset(JSONObject json) : base(json) {
	        RequireFileName(name);
	        path = FileSystemHelper.CachePath + @"/movie/" + name;
	    }

	    /// <summary>
	    /// A rejected name throws ArgumentException; null passes.
	    /// </summary>
	    private static void RequireFileName(string value)
	    {
	        if (value != null && (value != Path.GetFileName(value) || value.IndexOf('\\') >= 0 || value == "." || value == ".."))
	        {
	            throw new ArgumentException("Invalid asset file name: " + value);
	        }
	    }
	    public override AssetType type {
	        get { return AssetType.Movie; }
	    }
	    
	}
}
