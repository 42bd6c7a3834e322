/*
 * AssetPackage is a SimpleSQL table row for an asset package that can also be built from a JSON
 * object, with its item details kept as raw JSON text in content. ParseContent expands that text
 * into bundle, web, movie and notice lists plus thumbnail data, which are not stored in the table.
 * ContrastTo treats this package as the old state and another parsed package as the new one,
 * pairing items by dex and queuing reference-count and load operations on an AssetOperateQueue.
 * GenerateReferenceOperate queues the same kind of operations for a whole package that is added or
 * removed outright.
 */
using System;
using System.Collections.Generic;
using SimpleSQL;
using ZENLALIO.Utils;
using ZENLALIO.Assets;
using Boomlagoon.JSON;
using ZENLALIO.Assets.Operates;
using System.Linq;

namespace ZENLALIO.VO
{

    public class AssetPackage : IOperable, ITypedAsset
    {
        public AssetPackage() { }

        /// <summary>
        /// A missing "dex" key leaves dex at -1, and any other missing key leaves its field null;
        /// "content" is kept as the serialized text of the JSON object so ParseContent can parse it
        /// again later.
        /// </summary>
        public AssetPackage(JSONObject json)
        {
            dex = -1;
            if (json.ContainsKey("dex"))
            {
                dex = (int)json.GetNumber("dex");
            }
            if (json.ContainsKey("name"))
            {
                name = json.GetString("name");
            }
            if (json.ContainsKey("hash")) 
            {
                hash = json.GetString("hash");
            }
            if (json.ContainsKey("content"))
            {
                content = json.GetObject("content").ToString();
            }
            if (json.ContainsKey("company"))
            {
                company = json.GetString("company");
            }
            if (json.ContainsKey("intro"))
            {
                intro = json.GetString("intro");
            }
        }

        /// <summary>
        /// Primary key of the table; a package built from JSON with no "dex" key keeps the value
        /// -1.
        /// </summary>
        [PrimaryKey]
        public int dex { get; set; }

        [NotNull, MaxLength(60), Indexed]
        public string name { get; set; }

        [MaxLength(64), Indexed, NotNull]
        public string hash { get; set; }

        /// <summary>
        /// Stored raw JSON text; because every parsed list below is marked Ignore, a package read
        /// back from the table must run ParseContent before its lists can be used.
        /// </summary>
        public string content { get; set; }

        public string company { get; set; }

        public string intro { get; set; }

        [Ignore]
        public List<BundleAsset> bundles { get; private set; }

        /// <summary>
        /// Holds the bundles named in "bundleinit", in the order they were matched;
        /// InsertInstantiateBundles queues a load for each one.
        /// </summary>
        [Ignore]
        public List<BundleAsset> instantiateBundles { get; private set; }

        [Ignore]
        public List<WebAsset> webs { get; private set; }

        /// <summary>
        /// Dex numbers copied from "webinit" in array order, with duplicates kept.
        /// </summary>
        [Ignore]
        public List<int> websinit { get; private set; }

        [Ignore]
        public List<MovieAsset> movies { get; private set; }

        [Ignore]
        public List<int> moviesinit { get; private set; }

        [Ignore]
        public List<NoticeAsset> notices { get; private set; }

        [Ignore]
        public List<int> noticesinit { get; private set; }

        [Ignore]
        public AssetType type { get { return AssetType.Package; } }

        [Ignore]
        public string thumbnail { get; private set; }

        /// <summary>
        /// When thumbnail is null the concatenation yields just the folder path ending in
        /// "/thumbnails/".
        /// </summary>
        [Ignore]
        public string thumbnailPath { get { return FileSystemHelper.CachePath + "/thumbnails/" + thumbnail; } }

        [Ignore]
        public string thumbnailUrl { get; private set; }

        /// <summary>
        /// Stays 0 until ParseContent runs, which sets a default of 1.
        /// </summary>
        [Ignore]
        public int thumbnailVersion { get; private set; }

        /// <summary>
        /// Must run before ContrastTo, GenerateReferenceOperate or InsertInstantiateBundles,
        /// because those methods read the lists set up here. Each call rebuilds every list, so
        /// calling it again does not duplicate entries.
        /// </summary>
        public void ParseContent()
        {

            // Reset here so that parsing content that has no "thumbnailv" key falls back to 1
            // instead of a value left from an earlier parse.
            thumbnailVersion = 1;

            bundles = new List<BundleAsset>();
            movies = new List<MovieAsset>();
            webs = new List<WebAsset>();
            notices = new List<NoticeAsset>();

            moviesinit = new List<int>();
            websinit = new List<int>();
            noticesinit = new List<int>();

            instantiateBundles = new List<BundleAsset>();

            JSONObject cache = JSONObject.Parse(content);

            JSONArray ar;

            int icount;

            if (cache.ContainsKey("thumbnail"))
            {
                thumbnailUrl = cache.GetString("thumbnail").Replace("\\", string.Empty);
                thumbnail = thumbnailUrl.Substring(thumbnailUrl.LastIndexOf("/") + 1);
            }

            if (cache.ContainsKey("thumbnailv"))
            {
                thumbnailVersion = (int)cache.GetNumber("thumbnailv");
            }

            if (cache.ContainsKey("bundle"))
            {
                ar = cache.GetArray("bundle");
                icount = 0;
                while (icount < ar.Length)
                {
                    bundles.Add(new BundleAsset(ar[icount].Obj));
                    icount++;
                }

                // "bundleinit" is only read inside the "bundle" branch; for example, bundles with
                // dex [1,2,3] and bundleinit [1] end as bundles [2,3,1] and instantiateBundles
                // [1].
                if (cache.ContainsKey("bundleinit"))
                {
                    ar = cache.GetArray("bundleinit");
                    icount = 0;
                    while (icount < ar.Length)
                    {
                        int init = (int)ar[icount].Number;

                        // Walks from the end so RemoveAt does not shift unvisited entries; each
                        // match is moved to the tail of bundles and also recorded in
                        // instantiateBundles. Entries already moved to the tail are checked
                        // again on later passes, so a dex listed twice in bundleinit is recorded
                        // twice.
                        for (int j = bundles.Count - 1; j >= 0; j--)
                        {
                            BundleAsset theAsset = bundles[j];
                            if (theAsset.dex == init)
                            {
                                bundles.RemoveAt(j);
                                instantiateBundles.Add(theAsset);
                                bundles.Add(theAsset);
                            }
                        }
                        icount++;
                    }
                }
            }

            if (cache.ContainsKey("movie"))
            {
                ar = cache.GetArray("movie");
                icount = 0;
                while (icount < ar.Length)
                {
                    // Entries that are not JSON objects are skipped, so movies can be shorter than
                    // the "movie" array.
                    if (ar[icount].Obj != null)
                    {
                        movies.Add(new MovieAsset(ar[icount].Obj));
                    }
                    icount++;
                }
            }

            // The init arrays are read whether or not the matching asset array exists, and each
            // number is cast from double to int, which truncates any fraction.
            if (cache.ContainsKey("movieinit"))
            {
                ar = cache.GetArray("movieinit");
                icount = 0;
                while (icount < ar.Length)
                {
                    moviesinit.Add((int)ar[icount].Number);

                    icount++;
                }
            }

            if (cache.ContainsKey("web"))
            {
                ar = cache.GetArray("web");
                icount = 0;
                while (icount < ar.Length)
                {
                    if (ar[icount].Obj != null)
                    {
                        webs.Add(new WebAsset(ar[icount].Obj));
                    }
                    icount++;
                }
            }

            if (cache.ContainsKey("webinit"))
            {
                ar = cache.GetArray("webinit");
                icount = 0;
                while (icount < ar.Length)
                {
                    websinit.Add((int)ar[icount].Number);

                    icount++;
                }
            }

            if (cache.ContainsKey("notice"))
            {
                ar = cache.GetArray("notice");
                icount = 0;
                while (icount < ar.Length)
                {
                    if (ar[icount].Obj != null)
                    {
                        notices.Add(new NoticeAsset(ar[icount].Obj));
                    }
                    icount++;
                }
            }

            if (cache.ContainsKey("noticeinit"))
            {
                ar = cache.GetArray("noticeinit");
                icount = 0;
                while (icount < ar.Length)
                {
                    noticesinit.Add((int)ar[icount].Number);
                    icount++;
                }
            }
        }

        /// <summary>
        /// Needs ParseContent to have run first; each queued load gets null as its last argument,
        /// unlike the thumbnail loads, which pass a cache path.
        /// </summary>
        public void InsertInstantiateBundles(AssetOperateQueue aopQueue)
        {
            foreach (BundleAsset bundle in instantiateBundles)
            { aopQueue.Add(LoadOp.Create(bundle.type, bundle.dex, bundle.path, bundle.version, null)); }
        }

        /// <summary>
        /// Pairs items by dex: a pair is compared with ContrastTo, an item only in one is released
        /// with subtract true, and an item only in two is added with subtract false and a load
        /// allowed. For example, one [1,2] and two [2,3] contrasts 2, subtracts 1 and adds 3.
        /// </summary>
        private void getOperate(List<IOperable> one, List<IOperable> two, AssetOperateQueue aopQueue)
        {
            // The copies let matched items be removed while the original lists are being iterated.
            List<IOperable> oneCopy = new List<IOperable>(one.ToArray());
            List<IOperable> twoCopy = new List<IOperable>(two.ToArray());

            foreach (IOperable item in two)
            {
                // Any is used for its side effect and stops at the first match, so if one holds a
                // dex twice only the first is paired and the second stays in oneCopy and is
                // subtracted.
                one.Any(x =>
                {
                    bool r = x.dex == item.dex;

                    if (r)
                    {
                        twoCopy.Remove(item);
                        oneCopy.Remove(x);
                        x.ContrastTo(item, aopQueue);
                    }
                    return r;
                });
            }

            foreach (IOperable item in oneCopy)
            {
                item.GenerateReferenceOperate(true, aopQueue, true);
            }

            foreach (IOperable item in twoCopy)
            {
                item.GenerateReferenceOperate(false, aopQueue, true);
            }
        }

        /// <summary>
        /// other is cast with as, so anything that is not an AssetPackage leaves p null and the
        /// first read of p.bundles throws NullReferenceException.
        /// </summary>
        public void ContrastTo(object other, AssetOperateQueue aopQueue)
        {
            // package
            AssetPackage p = other as AssetPackage;

            // bundle
            List<IOperable> oneItems = bundles.ConvertAll<IOperable>(x => { return x; });
            // Each kind of asset is compared only against the same kind in the other package, so
            // equal dex values in different lists never pair up.
            List<IOperable> twoItems = p.bundles.ConvertAll<IOperable>(x => { return x; });

            getOperate(oneItems, twoItems, aopQueue);

            // web
            oneItems = webs.ConvertAll<IOperable>(x => { return x; });
            twoItems = p.webs.ConvertAll<IOperable>(x => { return x; });

            getOperate(oneItems, twoItems, aopQueue);

            // movies
            oneItems = movies.ConvertAll<IOperable>(x => { return x; });
            twoItems = p.movies.ConvertAll<IOperable>(x => { return x; });

            getOperate(oneItems, twoItems, aopQueue);

            // notice
            oneItems = notices.ConvertAll<IOperable>(x => { return x; });
            twoItems = p.notices.ConvertAll<IOperable>(x => { return x; });

            getOperate(oneItems, twoItems, aopQueue);

            // thumbnail
            string tbPath = FileSystemHelper.CachePath + "/thumbnails/" + p.thumbnail;

            // The new thumbnail is loaded when it needs an update. The reference counts move from
            // the old file to the new one whenever the name differs, even when the new file is
            // already cached; a same-named thumbnail keeps its count.
            // A package without a thumbnail key has no file to load or count.
            if (p.thumbnail != null && FileSystemHelper.IsNeedUpdate(tbPath, p.thumbnailVersion))
            {
                // A dex of -1 is passed for the thumbnail load, and tbPath tells the load where to
                // write the file in the cache.
                aopQueue.Add(LoadOp.Create(AssetType.Image, -1, p.thumbnailUrl, p.thumbnailVersion, tbPath));
            }

            if (thumbnail != p.thumbnail)
            {
                // thumbnail
                if (p.thumbnail != null) aopQueue.Add(new ReferenceOp(tbPath, 1));

                // tbPath is reused to point at this package's old thumbnail, whose count is
                // lowered.
                tbPath = FileSystemHelper.CachePath + "/thumbnails/" + thumbnail;

                // thumbnail
                if (thumbnail != null) aopQueue.Add(new ReferenceOp(tbPath, -1));
            }
        }

        /// <summary>
        /// subtract true releases every child item and the thumbnail with -1 references, while
        /// false adds +1 references; subtract and addLoadOp are passed unchanged to each child.
        /// </summary>
        public void GenerateReferenceOperate(bool subtract, AssetOperateQueue aopQueue, bool addLoadOp = true)
        {
            foreach (BundleAsset ib in bundles)
            {
                ib.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            }

            foreach (WebAsset iw in webs)
            {
                iw.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            }

            foreach (MovieAsset im in movies)
            {
                im.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            }

            foreach (NoticeAsset na in notices)
            {
                na.GenerateReferenceOperate(subtract, aopQueue, addLoadOp);
            }

            // thumbnail; a package without a thumbnail key has no file to load or count.
            if (thumbnail == null)
            {
                return;
            }
            string tbPath = FileSystemHelper.CachePath + "/thumbnails/" + thumbnail;
            if (!subtract)
            {
                if (addLoadOp && FileSystemHelper.IsNeedUpdate(tbPath, thumbnailVersion))
                { aopQueue.Add(LoadOp.Create(AssetType.Image, -1, thumbnailUrl, thumbnailVersion, tbPath)); }
            }
            // A reference change is queued in both directions, but a thumbnail load is only queued
            // when adding, when loads are allowed, and when the cached file needs an update.
            aopQueue.Add(new ReferenceOp(tbPath, subtract ? -1 : 1));
        }
    }
}
