/*
 * Checks that cross-promotion icons and names are reused from disk until the saved check time has
 * passed. After that they are downloaded again from a backend folder that Restart hands to the
 * Parse client.
 */
using System;
using System.IO;
using Xunit;

public class CrossPromotionRules : SceneTest
{
	void Restart(string backend)
	{
		GameData.SaveToDisk(); // Unity writes PlayerPrefs when the app quits.
		Start(frames: 0);
		Parse.ParseClient.Initialize(backend);
		Frames(70);
	}

	[Fact]
	public void IconsComeFromDiskUntilTheSavedIntervalPassesThenDownloadAgain()
	{
		string backend = Directory.CreateDirectory(Path.Combine(data, "backend")).FullName;
		byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Parse", "crossIcon1.png"));
		// LoadImage reads the size from bytes 16 to 23, so this changed copy can be told from the
		// bundled 192-wide icon by the width of 64 expected later.
		png[19] = png[23] = 64;
		File.WriteAllBytes(Path.Combine(backend, "new.png"), png);
		string row = "{\"show\":\"yes\",\"order\":#,\"title\":\"New #\",\"url\":\"u#\",\"time\":24,\"icon\":\"new.png\"}";
		File.WriteAllText(Path.Combine(backend, "CrossAndroid.json"), "[" + row.Replace("#", "1") + "," + row.Replace("#", "2") + "]");
		Start();
		Restart(backend);
		Assert.True(Gui.crossPromotion.enabled);
		Assert.Equal(192, Gui.iconCrossPromotionUp.mainTexture.width);
		Assert.Equal("Promoted Game One", GameData.LoadNameIconUpCrossPromotion());
		// A check time of 0 makes the interval count as passed. The next restart then downloads
		// the icons and names and writes iconDown.png into the data folder.
		GameData.SaveCheckTimeCrossPromotion(0);
		Restart(backend);
		Assert.Equal(64, Gui.iconCrossPromotionUp.mainTexture.width);
		Assert.Equal("New 2", GameData.LoadNameIconDownCrossPromotion());
		Assert.Equal(64, File.ReadAllBytes(Path.Combine(data, "iconDown.png"))[19]);
	}
}
