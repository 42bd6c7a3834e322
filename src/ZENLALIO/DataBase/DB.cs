using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleSQL;
using ZENLALIO.VO;

namespace ZENLALIO.DataBase
{
	/// <summary>
	/// The app's SQLite tables (AssetPackage, AssetReference, AppConfig) over the scene's
	/// SimpleSQLManager, and the one config row.
	/// </summary>
	public static class DB
	{
		static SimpleSQLManager manager;

		public static AppConfig appConfig;

		public static void Setup(SimpleSQLManager db)
		{
			manager = db;
			manager.CreateTable<AssetPackage>();
			manager.CreateTable<AssetReference>();
			manager.CreateTable<AppConfig>();

			appConfig = manager.QueryFirst<AppConfig>("select * from `AppConfig` where `id` = ?", AppConfig.RowId) ?? new AppConfig();
			// Adds the starts AppOpenInit counted before the database was open.
			appConfig.opencount += AppConfig.pendingOpens;
			AppConfig.pendingOpens = 0;
			InsertOrUpdate(appConfig);
		}

		/// <summary>
		/// The first package matching every key of term that names an AssetPackage column
		/// ("qrcode" carries a package name); other keys (class, action, appname, ...) are skipped.
		/// False when nothing matches or no key names a column.
		/// </summary>
		public static bool QueryAssetPackage(out AssetPackage package, Hashtable term)
		{
			package = null;
			var columns = typeof(AssetPackage).GetProperties().Where(p => !p.IsDefined(typeof(IgnoreAttribute), true)).Select(p => p.Name).ToList();
			var where = new List<string>();
			var args = new List<object>();
			foreach (DictionaryEntry e in term) {
				string key = e.Key.ToString() == "qrcode" ? "name" : e.Key.ToString();
				if (columns.Contains(key)) {
					where.Add("`" + key + "` = ?");
					args.Add(e.Value);
				}
			}
			if (where.Count == 0) {
				return false;
			}
			package = manager.QueryFirst<AssetPackage>("select * from `AssetPackage` where " + string.Join(" and ", where.ToArray()), args.ToArray());
			return package != null;
		}

		/// <summary>
		/// The use count and version row of a cached file, or null.
		/// </summary>
		public static AssetReference QueryReference(string path)
		{
			return manager.QueryFirst<AssetReference>("select * from `AssetReference` where `path` = ?", path);
		}

		public static void InsertOrUpdate(object row)
		{
			manager.InsertOrReplace(row);
		}

		/// <summary>
		/// Deletes the row by its [PrimaryKey] value.
		/// </summary>
		public static void Delete<T>(T row)
		{
			manager.Delete<T>(typeof(T).GetProperties().First(p => p.IsDefined(typeof(PrimaryKeyAttribute), true)).GetValue(row, null));
		}

		public static List<T> Query<T>(string sql, params object[] args)
		{
			return manager.Query<T>(sql, args);
		}
	}
}
