// Stand-in for the retinaPro asset: picks the device and screen from Screen's size, sizes textures pixel-perfect.
using UnityEngine;

public class retinaProRuntimeDevice
{
	public string name;
	public float pixelSize;
}

public class retinaProRuntimeScreen
{
	public int width;
	public int height;
}

public class retinaProAtlasController
{
	// Stateless, so one shared instance survives engine resets unchanged.
	public static readonly retinaProAtlasController sharedInstance = new retinaProAtlasController();

	class DeviceEntry
	{
		public retinaProRuntimeDevice device;
		public retinaProRuntimeScreen[] screens;

		public DeviceEntry(string name, float pixelSize, params int[] sizes)
		{
			device = new retinaProRuntimeDevice { name = name, pixelSize = pixelSize };
			screens = new retinaProRuntimeScreen[sizes.Length / 2];
			for (int i = 0; i < screens.Length; i++)
				screens[i] = new retinaProRuntimeScreen { width = sizes[2 * i], height = sizes[2 * i + 1] };
		}
	}

	static readonly DeviceEntry[] devices =
	{
		new DeviceEntry("iPhone", 1f, 320, 480),
		new DeviceEntry("iPhone@2x", 0.5f, 640, 960, 640, 1136),
		new DeviceEntry("iPad", 1f, 768, 1024),
		new DeviceEntry("iPad@2x", 0.5f, 1536, 2048),
	};

	public void getActiveDevice(out retinaProRuntimeDevice device)
	{
		retinaProRuntimeScreen screen;
		Find(out device, out screen);
	}

	public void getActiveScreen(out retinaProRuntimeScreen screen)
	{
		retinaProRuntimeDevice device;
		Find(out device, out screen);
	}

	// Copies are handed out so a caller can't change the table.
	static void Find(out retinaProRuntimeDevice device, out retinaProRuntimeScreen screen)
	{
		foreach (DeviceEntry entry in devices)
			foreach (retinaProRuntimeScreen s in entry.screens)
				if (s.width == Screen.width && s.height == Screen.height)
				{
					device = new retinaProRuntimeDevice { name = entry.device.name, pixelSize = entry.device.pixelSize };
					screen = new retinaProRuntimeScreen { width = s.width, height = s.height };
					return;
				}
		device = null;
		screen = null;
	}
}

public class retinaProUtil
{
	// Stateless, so one shared instance survives engine resets unchanged.
	public static readonly retinaProUtil sharedInstance = new retinaProUtil();

	public void refreshAllWidgetsPixelPerfect(GameObject go)
	{
		foreach (UITexture texture in go.GetComponentsInChildren<UITexture>())
		{
			if (texture.mainTexture == null)
				continue;
			texture.width = texture.mainTexture.width;
			texture.height = texture.mainTexture.height;
		}
	}
}
