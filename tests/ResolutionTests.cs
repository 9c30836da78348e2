/*
 * Checks that a 960x640 screen drops to fullscreen 480x320 while 1136x640 stays windowed, and that
 * both then load the main level.
 */
using UnityEngine;
using Xunit;

public class ResolutionTests : Scene
{
	[Theory]
	[InlineData(960, 640, 480, 320, true)]
	[InlineData(1136, 640, 1136, 640, false)]
	public void Small_screens_drop_to_480x320_and_every_screen_loads_the_main_level(int width, int height, int newWidth, int newHeight, bool full)
	{
		Screen.SetResolution(width, height, false);
		Application.loadedLevelName = "";
		stage.Resolution();
		Time.RunFrame(1 / 60f);
		Assert.Equal((newWidth, newHeight, full), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal("Life Of Leopard Main", Application.loadedLevelName);
	}
}
