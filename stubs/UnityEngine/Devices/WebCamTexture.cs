// Stands in for Unity's UnityEngine.WebCamTexture: a blank frame of the requested size from a back and a front camera.
namespace UnityEngine
{
	/// <summary>The feed of a device camera.</summary>
	public class WebCamTexture : Texture
	{
		/// <summary>A back and a front camera.</summary>
		public static WebCamDevice[] devices
		{
			get
			{
				return new WebCamDevice[]
				{
					new WebCamDevice { name = "Back Camera", isFrontFacing = false },
					new WebCamDevice { name = "Front Camera", isFrontFacing = true }
				};
			}
		}

		/// <summary>A feed of the named camera at the requested size.</summary>
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
		{
			this.deviceName = deviceName;
			this.requestedWidth = requestedWidth;
			this.requestedHeight = requestedHeight;
			width = requestedWidth > 0 ? requestedWidth : 640;
			height = requestedHeight > 0 ? requestedHeight : 480;
		}

		/// <summary>Camera name.</summary>
		public string deviceName { get; set; }

		/// <summary>Requested width.</summary>
		public int requestedWidth { get; set; }

		/// <summary>Requested height.</summary>
		public int requestedHeight { get; set; }

		/// <summary>Whether the feed runs.</summary>
		public bool isPlaying { get; private set; }

		/// <summary>Whether a new frame came this frame: every frame while playing.</summary>
		public bool didUpdateThisFrame
		{
			get { return isPlaying; }
		}

		/// <summary>Clockwise rotation of the feed: none.</summary>
		public int videoRotationAngle
		{
			get { return 0; }
		}

		/// <summary>Whether the feed is mirrored vertically: no.</summary>
		public bool videoVerticallyMirrored
		{
			get { return false; }
		}

		/// <summary>Starts the feed.</summary>
		public void Play()
		{
			isPlaying = true;
		}

		/// <summary>Stops the feed.</summary>
		public void Stop()
		{
			isPlaying = false;
		}
	}
}
