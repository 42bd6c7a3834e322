/*
 * A notice is parsed from one JSON object and has four optional parts: a message, URL settings, a
 * web asset and an asset package read from "index". Comparing with a newer notice, and adding or
 * removing the whole notice, are passed down to the package and the web asset, which queue the
 * actual operations. The message and URL parts get no operations here. When present, the package's
 * content is parsed straight away through ParseContent.
 */
using ZENLALIO.Assets.Operates;
using ZENLALIO.Utils;
using ZENLALIO.VO.Attributes;
using Boomlagoon.JSON;

namespace ZENLALIO.VO
{
    public class NoticeAsset:IOperable, ITypedAsset
    {
        public AssetType type { get { return AssetType.Notice; } }
        public int dex { get; private set; }
        public AssetPackage package { get; private set; }
        public MessageAttributes message { get; private set; }
        public URLAttributes url { get; private set; }
        public WebAsset web { get; private set; }


        public NoticeAsset(JSONObject json)
        {
            // dex is -1 when the JSON has no "dex".
            dex = - 1;
            if (json.ContainsKey("dex"))
            {
                dex = (int) json.GetNumber("dex");
            }

            if (json.ContainsKey("message"))
            {
                message = new MessageAttributes(json.GetObject("message"));
            }
            else
            {
                message = null;
            }
            if (json.ContainsKey("url"))
            {
                url = new URLAttributes(json.GetObject("url"));
            }

            if (json.ContainsKey("web"))
            {
                web = new WebAsset(json.GetObject("web"));
            }

            if (json.ContainsKey("index"))
            {
                package = new AssetPackage(json.GetObject("index"));
                package.ParseContent();
            }
        }        



        /// <summary>
        /// Pairs each part of this notice with the other notice's part. A part only on the other
        /// side is added, and a part only here is removed. Two parts with the same dex are compared
        /// in detail, while different dex values remove this part and add the other in full.
        /// </summary>
        public void ContrastTo(object other, AssetOperateQueue aopQueue)
        {
            var otherNotice = other as NoticeAsset;

            //generate for package
            if (package == null)
            {
                if (otherNotice.package != null)
                {
                    otherNotice.package.GenerateReferenceOperate(false, aopQueue,true);
                }
            }
            else if (otherNotice.package != null)
            {
                // For example, package dex 3 here and dex 5 in the other notice queues removal of
                // package 3 before the addition of package 5.
                if (otherNotice.package.dex == package.dex)
                {                    
                    package.ContrastTo(otherNotice.package, aopQueue);
                }
                else
                {
                    package.GenerateReferenceOperate(true, aopQueue,true);
                           otherNotice.package.GenerateReferenceOperate(false, aopQueue,true);
                }
            }
            else
            {
                package.GenerateReferenceOperate(true, aopQueue,true);
            }
            //generate for web
            if (web == null)
            {
                if (otherNotice.web != null)
                {
                    otherNotice.web.GenerateReferenceOperate(false, aopQueue,true);
                }
            }
            else 
            if (otherNotice.web != null)
            {
                if (otherNotice.web.dex == web.dex)
                {
                    web.ContrastTo(otherNotice.web, aopQueue);
                }
                else
                {
                    web.GenerateReferenceOperate(true, aopQueue,true);
                    otherNotice.web.GenerateReferenceOperate(false, aopQueue,true);
                }
            }
            else
            {
                web.GenerateReferenceOperate(true, aopQueue,true);
            }
        }

        /// <summary>
        /// Applies the same add or remove to whichever of the package and web asset exist; a notice
        /// with neither queues nothing.
        /// </summary>
        public void GenerateReferenceOperate(bool subtract, AssetOperateQueue aopQueue, bool addLoadOp = true)
        {
            if (package != null)
            {
                package.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            }
            if (web != null)
            {
                web.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            }

        }
    }
}
