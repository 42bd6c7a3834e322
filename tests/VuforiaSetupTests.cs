/*
 * Checks that the bundle set-up behaviours change their objects only while the AR camera's
 * QCARBehaviour is enabled, and that trackable event handlers show or hide their child content as
 * tracking status changes. SetUpObjects builds three fresh objects, runs two frames so the added
 * behaviours act, and returns them for inspection. The test first calls it after DeviceInfoInit is
 * logged, when the behaviour is disabled, and again after switching to Scan mode enables it. It
 * then builds one image target and one marker with their handlers and drives their status through
 * found and extended tracking.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class VuforiaSetupTests
{
	// A bundle's set-up objects: a masked mesh, a placeholder mesh, a word with its text.
	static GameObject[] SetUpObjects(Material mask)
	{
		var masked = new GameObject("masked");
		// Two material slots let the test check that every slot, not just the first, is replaced
		// by the mask material.
		masked.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
		masked.AddComponent<MaskOutBehaviour>().maskMaterial = mask;
		var placeholder = new GameObject("placeholder");
		placeholder.AddComponent<MeshRenderer>();
		placeholder.AddComponent<MeshFilter>();
		placeholder.AddComponent<TurnOffBehaviour>();
		var word = new GameObject("word");
		word.AddComponent<MeshRenderer>();
		// The child must be named "Text" because the assertions look it up by that exact name.
		new GameObject("Text").transform.SetParent(word.transform);
		word.AddComponent<TurnOffWordBehaviour>();
		Host.RunFrames(2);
		return new[] { masked, placeholder, word };
	}

	[Fact]
	public void SetUpActsOnlyWhileVuforiaIsOnAndHandlersSwitchContent()
	{
		using (var app = new App())
		{
			var qcar = GameObject.Find("ARCamera").GetComponent<QCARBehaviour>();
			// The AR camera is expected to use the Android player and the Vuforia component
			// factory before any set-up runs.
			Assert.IsType<AndroidUnityPlayer>(qcar.UnityPlayer);
			Assert.IsType<VuforiaBehaviourComponentFactory>(BehaviourComponentFactory.Instance);
			var mask = new Material();

			// The web UI turns Vuforia off: the objects stay as they are.
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Assert.False(qcar.enabled);
			GameObject[] off = SetUpObjects(mask);
			// Unity's implicit bool conversion makes a removed component count as false, so these
			// checks pass only if nothing was changed.
			Assert.DoesNotContain(mask, off[0].GetComponent<Renderer>().sharedMaterials);
			Assert.True(off[1].GetComponent<MeshRenderer>() && off[1].GetComponent<MeshFilter>());
			Assert.True(off[2].GetComponent<MeshRenderer>() && off[2].transform.FindChild("Text"));

			// Switching to Scan mode is what enables the QCARBehaviour, which the next assertion
			// confirms.
			AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.Scan);
			Assert.True(qcar.enabled);
			GameObject[] on = SetUpObjects(mask);
			Assert.Equal(new[] { mask, mask }, on[0].GetComponent<Renderer>().sharedMaterials);
			// With Vuforia on, TurnOffBehaviour removes the renderer and mesh filter, and
			// TurnOffWordBehaviour removes the renderer and the "Text" child.
			Assert.False(on[1].GetComponent<MeshRenderer>() || on[1].GetComponent<MeshFilter>());
			Assert.False(on[2].GetComponent<MeshRenderer>() || on[2].transform.FindChild("Text"));

			// Trackable handlers switch their content on found and lost.
			var target = new GameObject("target");
			target.AddComponent<ImageTargetBehaviour>();
			target.AddComponent<DefaultTrackableEventHandler>();
			var child = new GameObject("model");
			child.transform.SetParent(target.transform);
			// The model starts inactive and its components must still end up enabled on found, so
			// the handler works on them directly.
			child.SetActive(false);
			var renderer = child.AddComponent<MeshRenderer>();
			var collider = child.AddComponent<BoxCollider>();

			var wireTarget = new GameObject("wireTarget");
			wireTarget.AddComponent<MarkerBehaviour>();
			wireTarget.AddComponent<WireframeTrackableEventHandler>();
			var wireChild = new GameObject("wire");
			wireChild.transform.SetParent(wireTarget.transform);
			var wireRenderer = wireChild.AddComponent<MeshRenderer>();
			var wire = wireChild.AddComponent<WireframeBehaviour>();
			// One frame lets the new handlers run and apply the initial, untracked status.
			Host.RunFrames(1);

			// Nothing is tracked yet: every handler, the scene's own too, starts with its content hidden.
			Assert.False(renderer.enabled || collider.enabled || wireRenderer.enabled || wire.enabled);
			// "Model" is the scene's own tracked content, checked alongside the new handlers.
			Assert.False(GameObject.Find("Model").GetComponent<Renderer>().enabled);
			Assert.True(app.Logged("Trackable target lost"));
			// The "track" command marks the named target as found, as the "Trackable wireTarget
			// found" log line confirms.
			Program.Run("track target found");
			Program.Run("track wireTarget found");
			Assert.True(renderer.enabled && collider.enabled && wireRenderer.enabled && wire.enabled);
			Assert.True(app.Logged("Trackable wireTarget found"));

			// Extended tracking keeps the default handler's content; the wireframe handler hides it.
			target.GetComponent<TrackableBehaviour>().SetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
			wireTarget.GetComponent<TrackableBehaviour>().SetStatus(TrackableBehaviour.Status.EXTENDED_TRACKED);
			Assert.True(renderer.enabled && collider.enabled);
			Assert.False(wireRenderer.enabled || wire.enabled);
		}
	}
}
