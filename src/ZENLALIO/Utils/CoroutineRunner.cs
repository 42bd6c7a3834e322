using System.Collections;
using UnityEngine;

namespace ZENLALIO.Utils
{
	/// <summary>
	/// A hidden object that runs the coroutines of classes that are not components (downloads,
	/// gateway requests).
	/// </summary>
	public class CoroutineRunner : MonoBehaviour
	{
		static CoroutineRunner runner;

		public static Coroutine Run(IEnumerator routine)
		{
			if (runner == null) {
				GameObject go = new GameObject("CoroutineRunner");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<CoroutineRunner>();
			}
			return runner.StartCoroutine(routine);
		}
	}
}
