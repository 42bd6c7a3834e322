/*
 * Describes a downloadable bundle that may carry a companion script, and turns differences between
 * two versions of it into load and reference-count operations on a queue. The constructor places
 * the bundle at CachePath/bundle/<name without .unity3d>/<name>. The script's path and URL are
 * derived by replacing the bundle name with the script name in those strings. ContrastTo compares
 * this current asset with a new one, and GenerateReferenceOperate adds or removes references for
 * the whole bundle. Both call the base version first and then deal with the script.
 */
using System;
using System.IO;
using ZENLALIO.Assets;
using ZENLALIO.Assets.Operates;
using ZENLALIO.VO.Attributes;
using Boomlagoon.JSON;
using ZENLALIO.Utils;

namespace ZENLALIO.VO
{

    public class BundleAsset : Asset<BundleAttributes>
    {
       public BundleAsset(JSONObject json) : base(json) {
           //这里决定了内容包的解析目录在那啊           
           RequireFileName(name);
           // For example, the name "a.unity3d" gives CachePath + "/bundle/a/a.unity3d".
           // RequireFileName has already rejected names with directory parts, so the path stays
           // inside that bundle folder.
           path = FileSystemHelper.CachePath + @"/bundle/" + name.Replace(".unity3d",string.Empty) + "/" + name;
       }

        /// <summary>
        /// Throws ArgumentException when a non-null name has a directory part or a backslash, or is
        /// "." or ".."; a null name passes.
        /// </summary>
        private static void RequireFileName(string value)
        {
            if (value != null && (value != Path.GetFileName(value) || value.IndexOf('\\') >= 0 || value == "." || value == ".."))
            {
                throw new ArgumentException("Invalid asset file name: " + value);
            }
        }

        public override AssetType type
        {
            get { return AssetType.Bundle; }
        }

        public override void ContrastTo(object other, AssetOperateQueue aopQueue)
        {

            var bundle = other as BundleAsset;
            base.ContrastTo(other, aopQueue);
            string temppath = string.Empty;
            if (bundle != null && bundle.attributes != null && bundle.attributes.scriptName != null && bundle.attributes.scriptName != string.Empty)
            {
                // Replace swaps every occurrence of the bundle name. For example,
                // ".../bundle/a/a.unity3d" with the script "s.bytes" becomes
                // ".../bundle/a/s.bytes", because the folder "a" does not contain the full name.
                var url = bundle.url.Replace(bundle.name, bundle.attributes.scriptName);
                temppath = bundle.path.Replace(bundle.name, bundle.attributes.scriptName);
                if (attributes != null && attributes.scriptName != null && attributes.scriptName != string.Empty)
                {
                    //new script not loaded ,load new script
                    if (FileSystemHelper.IsNeedUpdate(temppath, bundle.attributes.scriptVersion))
                    {
                        // The new script is loaded only when the cached file at temppath needs the
                        // new script version.
                        aopQueue.Add(LoadOp.Create(AssetType.Script, bundle.dex, url, bundle.attributes.scriptVersion, temppath));
                    }
                    //new script not same as current,count -1 current script,count +1 new script
                    if (bundle.attributes.scriptName != attributes.scriptName)
                    {
                        // When the script name changes, the new script gains one reference and the
                        // old one, found under this asset's own path, loses one. With the same
                        // name, no reference change is queued.
                        aopQueue.Add(new ReferenceOp(temppath, 1));

                        temppath = path.Replace(name, attributes.scriptName);
                        aopQueue.Add(new ReferenceOp(temppath, -1));
                    }
                }
                else
                {//first can't find current script
                    // With no current script, the new script is loaded without a version check and
                    // gains one reference.
                    aopQueue.Add(LoadOp.Create(AssetType.Script, bundle.dex, url, bundle.attributes.scriptVersion, temppath));
                    aopQueue.Add(new ReferenceOp(temppath, 1));

                }
            }
            else if (attributes != null && attributes.scriptName != null)
            {
                // Reached when the other asset has no script, or is not a BundleAsset, while this
                // one has a script; that script loses one reference.
                temppath = path.Replace(name, attributes.scriptName);
                aopQueue.Add(new ReferenceOp(temppath, -1));
            }

        }
        /// <summary>
        /// After the base operations, a bundle with a script queues one reference change for it, +1
        /// when adding and -1 when subtracting. A script load is queued only when adding, when
        /// addLoadOp is true and when the cached script needs the given version.
        /// </summary>
        public override void GenerateReferenceOperate(bool subtract, AssetOperateQueue aopQueue, bool addLoadOp = true)
        {
            base.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            if (attributes != null && attributes.scriptName != null && attributes.scriptName != string.Empty)
            {
                string temppath = path.Replace(name, attributes.scriptName);
                if (!subtract && addLoadOp && FileSystemHelper.IsNeedUpdate(temppath, attributes.scriptVersion))
                {
                    string tempurl = url.Replace(name, attributes.scriptName);
                    aopQueue.Add(LoadOp.Create(AssetType.Script, dex, tempurl, attributes.scriptVersion, temppath));
                }
                aopQueue.Add(new ReferenceOp(temppath, subtract ? -1 : 1));
            }
        }
    }
}
