using System.IO;
using UnityEngine;
using Xunit;
using ZENLALIO.DataBase;

public class StartTests
{
	[Fact]
	public void StartChecksTheGatewayAndOpensTheWebUI()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Assert.True(File.Exists(Path.Combine(app.DataDir, "cache/UI/web/index.html")));
			Assert.Equal(1, DB.appConfig.opencount);
			Assert.True(app.Logged("JS: WebUIInit("));
			Assert.NotNull(GameObject.Find("UI"));
		}
	}
}
