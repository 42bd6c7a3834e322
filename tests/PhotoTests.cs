/*
 * Takes a photo through the PhotoAction object's messages and checks that the canvas is hidden
 * during capture and that the bytes form a JPEG. It then checks saving to the _ARPhoto folder, the
 * open link in the saved message, cancelling a save with a new photo, and sharing, which saves a
 * second file. Finally it registers no plug-in class and checks that photos fall back to the data
 * folder.
 */
using System.IO;
using UnityEngine;
using Xunit;
using ZENLALIO;

public class PhotoTests
{
	[Fact]
	public void TakeSaveAndSharePhotos()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			GameObject photo = GameObject.Find("PhotoAction");
			Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
			photo.SendMessage("TakePhoto");
			Assert.False(canvas.enabled);
			Assert.True(app.RunUntil(() => mStaticVar.NowPhotobyte != null, 2));
			Assert.True(canvas.enabled);
			Assert.NotNull(GameObject.Find("photoPanel"));
			byte[] jpeg = mStaticVar.NowPhotobyte;
			// 0xFF 0xD8 is the JPEG start-of-image marker.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpeg[0], jpeg[1] });

			string folder = Path.Combine(app.DataDir, "_ARPhoto");
			photo.SendMessage("SavePhoto");
			Assert.True(app.RunUntil(() => MessagePostControl.I.tx.text == "Photo saved: tap to open", 10));
			string[] saved = Directory.GetFiles(folder);
			Assert.Single(saved);
			Assert.Equal(jpeg, File.ReadAllBytes(saved[0]));
			GameObject.Find("Message").SendMessage("MessageButtonAction");
			Assert.True(app.Logged("openphoto: " + saved[0]));

			photo.SendMessage("TakePhoto");
			photo.SendMessage("SavePhoto");
			photo.SendMessage("TakePhoto");
			// A new TakePhoto during a save cancels that save, so the folder still holds a single
			// file.
			Assert.True(app.RunUntilLogged("Cancel This", 2));
			Host.RunFrames(5);
			Assert.Single(Directory.GetFiles(folder));

			photo.SendMessage("SharePhoto");
			Assert.True(app.RunUntil(() => Directory.GetFiles(folder).Length == 2, 2));

			// With no photo plug-in to name a folder (as on iOS), photos go to the app's data folder.
			AndroidJavaClass.Register("com.syderel.cloudcard.UnityPlugin", null);
			try
			{
				var bare = new GameObject("BarePhoto").AddComponent<PhotoActionControl>();
				Host.RunFrames(1);
				bare.TakePhoto();
				bare.SavePhoto();
				Assert.True(app.RunUntil(() => Directory.GetFiles(app.DataDir, "ARphoto*.jpg").Length == 1, 2));
			}
			finally { UnityPlugin.Register(); }
		}
	}
}
