/*
 * Drives the message panel in one running app. Posted strings and gateway system messages queue
 * and show one at a time, and a message's button runs its callback or, for a linked message, asks
 * the page to open a web address. With the downloaded message file unset, system messages fall
 * back to their built-in texts.
 */
using UnityEngine;
using Xunit;
using ZENLALIO;

public class MessageTests
{
	static string Text { get { return MessagePostControl.I.tx.text; } }

	[Fact]
	public void MessagesQueueShowOneByOneAndNoticesComeFromTheGateway()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntil(() => Text == "Messages updated"));
			bool clicked = false;
			MessagePostControl.I.PostString("first", 2);
			Assert.True(MessagePostControl.I.PostSystemMessage("WebError", () => clicked = true));
			// An unknown key posts nothing and returns false, so only two messages queue behind
			// the update notice.
			Assert.False(MessagePostControl.I.PostSystemMessage("NoSuchKey"));
			Assert.True(app.RunUntil(() => Text == "first"));
			Assert.True(app.RunUntil(() => Text == "The page could not be loaded"));
			GameObject.Find("Message").SendMessage("MessageButtonAction");
			Assert.True(clicked);
			Assert.True(app.RunUntil(() => GameObject.Find("messagePanel") == null, 2));
			Assert.Equal("The page could not be loaded", Text);
			mStaticVar.SystemMessagePath = null;
			Assert.Equal("网页加载失败，请稍后重试", MessagePostControl.I.GetSystemMessage("WebError").message);

			GameObject.Find("AppMan").SendMessage("LoadRandomMessage");
			Assert.True(app.RunUntil(() => Text == "Open the page", 10));
			Assert.NotNull(GameObject.Find("link"));
			app.ClearLog();
			GameObject.Find("Message").SendMessage("MessageButtonAction");
			Assert.True(app.Logged("JS: OpenWeb({\"url\":\"" + app.Base + "/files/page.html?xDeviceInfo="));
		}
	}
}
