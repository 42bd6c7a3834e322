using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Boomlagoon.JSON;
using ZENLALIO.Assets;

namespace ZENLALIO
{
	/// <summary>
	/// Form POSTs to the asset gateway. An answer is JSON text: "null" means nothing, an object
	/// holding "http" is a link. Requests run as coroutines of the scene's AssetManager.
	/// </summary>
	public static class URLRequest
	{
		/// <summary>
		/// Calls back with the first gateway that answers a test request, or null when none does.
		/// </summary>
		public static void Test(List<string> gateways, Action<string> callback)
		{
			AssetManager.I.StartCoroutine(IETest(gateways, callback));
		}

		static IEnumerator IETest(List<string> gateways, Action<string> callback)
		{
			foreach (string gateway in gateways) {
				WWW www = new WWW(gateway, Form(new Hashtable { { "class", "AppController" }, { "action", "test" } }));
				yield return www;
				if (string.IsNullOrEmpty(www.error)) {
					callback(gateway);
					yield break;
				}
			}
			callback(null);
		}

		/// <summary>
		/// POSTs data and calls back with the answer's JSON (null for "null"), the transport or
		/// parse error, and whether the answer is a link.
		/// </summary>
		public static void Request(string url, Hashtable data, Action<JSONObject, string, bool> callback)
		{
			AssetManager.I.StartCoroutine(IERequest(url, data, callback));
		}

		static IEnumerator IERequest(string url, Hashtable data, Action<JSONObject, string, bool> callback)
		{
			WWW www = new WWW(url, Form(data));
			yield return www;

			JSONObject json = null;
			string error = www.error;
			if (string.IsNullOrEmpty(error)) {
				error = null;
				string text = www.text.Trim();
				if (text != string.Empty && text != "null") {
					try {
						json = JSONObject.Parse(text);
					} catch (Exception e) {
						error = e.Message;
					}
					if (json == null && error == null) {
						error = "not a JSON object: " + text;
					}
				}
			}
			callback(json, error, json != null && json.ContainsKey("http"));
		}

		static WWWForm Form(Hashtable data)
		{
			WWWForm form = new WWWForm();
			foreach (DictionaryEntry e in data) {
				form.AddField(e.Key.ToString(), Convert.ToString(e.Value, CultureInfo.InvariantCulture) ?? string.Empty);
			}
			return form;
		}
	}
}
