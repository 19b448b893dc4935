/*
 * Chooses the UITexture's image in Start from the active device. iPad@2x and iPad get their own
 * textures, and iPhone@2x chooses by screen height, falling back to the 1136 texture. With no
 * device, the iPad@2x texture is used. Other device names leave the texture unchanged. While
 * calculatePixelSize is set, the widget is resized each frame.
 */
using UnityEngine;

public class GUITextureResolution : MonoBehaviour {

    public bool     calculatePixelSize;
	
	public Texture2D texIphone960X2;
	public Texture2D texIphone1136X2;
	public Texture2D texIpad;
	public Texture2D texIpadX2;

	private UITexture texture;

	private retinaProRuntimeDevice device;
	private retinaProRuntimeScreen screen;

	void Awake()
	{
		// This discards any inspector value, so sizing runs only once the flag is set true after
		// Awake.
		calculatePixelSize = false;
	}
	
	void Start()
	{
		texture = transform.GetComponent<UITexture>();
		
		retinaProAtlasController.sharedInstance.getActiveDevice(out device);
		retinaProAtlasController.sharedInstance.getActiveScreen(out screen);
		
		if(device != null)
		{
			switch(device.name)
			{
			case "iPad@2x":
				texture.mainTexture = texIpadX2;
				break;
			case "iPad":
				texture.mainTexture = texIpad;
				break;
			case "iPhone@2x":
				if(screen != null)
				{
					if(screen.height == 960)
					{
						texture.mainTexture = texIphone960X2;
					}
					else if(screen.height == 1136)
					{
						texture.mainTexture = texIphone1136X2;
					}
					else
					{
						texture.mainTexture = texIphone1136X2;
					}
				}
				else
				{
					texture.mainTexture = texIphone1136X2;
				}
				break;
			}
		}
		else
		{
			texture.mainTexture = texIpadX2;
		}
		
		if(calculatePixelSize)
		{
			CalculatePixelSize();
		}
	}

	void Update () 
	{
        if (calculatePixelSize)
        {
            CalculatePixelSize();
        }
	}

    void CalculatePixelSize()
    {
        if (device != null)
        {
            // For example, a 1024-pixel-wide texture with pixelSize 0.5 gives a width of 512, and
            // the cast drops any fraction.
            texture.width = (int)(texture.mainTexture.width * device.pixelSize);
            texture.height = (int)(texture.mainTexture.height * device.pixelSize);
        }
    }
}
