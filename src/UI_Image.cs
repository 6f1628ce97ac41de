/*
 * Shows a texture that is assigned directly or loaded by name through ResourceManager whenever
 * Resource changes, with optional masking, auto-sizing, sprite-grid cells and cross-fading.
 * UpdateResource runs at the start of update, pre-layout and draw, so a changed Resource takes
 * effect in whichever of these runs first. On a change the old texture can be kept in OutImage;
 * update fades it out by raising t while draw blends the two textures. Draw also runs any pending
 * UnloadUnusedAssets.
 */
using UnityEngine;

public class UI_Image : UI_Control, IResource
{
	public string	Resource;
	public string	ResourceSuffix;
	
	public ScaleMode AspectRatio	=	ScaleMode.ScaleToFit;
	
	public Texture2D Image;
	public Texture2D Mask;
	
	public bool AutoSize;
	
	public bool		InvertMask			=	false;
	public MaskModes	MaskMode			=	MaskModes.OneBit;
	public AutoSizeModes	AutoSizeMode	=	AutoSizeModes.Both;
	
	public MonoBehaviour	OnChangeHandler		=	null;
	public string			OnChangeFunction;
	
	public bool		CrossFade		=	false;
	public float	FadeSeconds		=	0.5f;
	
	public int GridX;
	public int GridY;
	public int GridIndex;
	
	protected string loadedResource = "";
	protected Texture2D OutImage;
	protected float t;
	
	protected bool pendUnloadUnusedAssets = false;
	
	// ===================================================
		
	protected override void ControlStart()
	{
		if (Image == null) { ApplyTemplate(ref Image); }
		
		ManagerInf.RequiresDraw		=	true;
		ManagerInf.RequiresUpdate	=	true;
		
		// The mask is applied once, at start and only in play mode; UpdateResource does not call
		// ApplyMask, so images it loads later are not masked.
		if(Application.isPlaying)
		{
			ApplyMask();
		}
	}
	
	protected override void ControlOnUpdate()
	{
		if(OutImage)
		{
			// t grows by deltaTime/FadeSeconds: with FadeSeconds 0.5 and a 0.02 s frame it rises
			// 0.04 per frame and passes 1 after about 25 frames; a zero or negative FadeSeconds
			// ends the fade on the next update.
			t += FadeSeconds > 0.0f ? Time.deltaTime * (1.0f / FadeSeconds) : 1.0f;
			if(t > 1.0f) { t = 0.0f; OutImage = null; pendUnloadUnusedAssets = true; }
		}	
		UpdateResource();
	}
	
	protected override void ControlPreLayout()
	{
		UpdateResource();
		
		if(Image)
		{
			if(AutoSize)
			{
				  // Aspect is width over height: a 200x100 image gives 2, so HeightFromWidth turns
				  // a width of 300 into a height of 150, while Both uses the native pixel size.
				  float aspect = (float)Image.width / Image.height;
				switch(AutoSizeMode)
				{
					case AutoSizeModes.Both:
						ControlPlacement.width = Image.width;
						ControlPlacement.height = Image.height;
						break;
					case AutoSizeModes.HeightFromWidth:
						ControlPlacement.height = ControlPlacement.width * (1.0f / aspect);
						break;
					case AutoSizeModes.WidthFromHeight:
						ControlPlacement.width = ControlPlacement.height * aspect;
						break;
				}
			}
		}
	}
	
	protected override void ControlOnDraw()
	{
		UpdateResource();
		
		Rect rect = new Rect(ControlRect);
		
		if(Image)
		{
			if(CrossFade && OutImage)
			{
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, t); 
				GUI.DrawTexture(rect, Image, AspectRatio);
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f - t); 
				GUI.DrawTexture(rect, OutImage, AspectRatio);
			}
			else if(GridX > 0 && GridY > 0)
			{
				// we want to index from top left, not bottom left
				int localI = GridIndex % GridX;
				// Rows wrap modulo GridY and are flipped because texture coordinates start at the
				// bottom: with GridX 4, GridY 2 and GridIndex 5, localI is 1 and localJ is 2 - 1 -
				// 1 = 0.
				int localJ = GridY - 1 - ((GridIndex / GridX) % GridY);
				
				
				int imageW = Image.width / GridX;
				int imageH = Image.height / GridY;
				
				float offsetX	=	(float)localI / GridX;
				float offsetY	=	(float)localJ / GridY;
				
				// Integer division drops any remainder pixels first, so a 256x128 sheet in a 4x2
				// grid gives 64x64 cells and a coordinate rect 0.25 wide and 0.5 high.
				float gridW	=	(float)imageW / Image.width;
				float gridH	=	(float)imageH / Image.height; 
				
				Rect coord = new Rect(offsetX, offsetY, gridW, gridH);
				
				GUI.DrawTextureWithTexCoords(rect, Image, coord, true);
			}
			else
			{
				GUI.DrawTexture(rect, Image, AspectRatio);
			}
		}
		
		if(pendUnloadUnusedAssets)
		{
			ResourceManager.Instance.UnloadUnusedAssets();
			pendUnloadUnusedAssets = false;
			Debug.Log("UI_Image: UnloadUnusedAssets()");
		}
	}
	
	// ===================================================
	
	protected void UpdateResource()
	{
		// loadedResource is updated even when loading fails, so a failed name is not retried until
		// Resource changes again.
		if(Resource != loadedResource)
		{
			if(Resource != null && Resource.Length > 0)
			{
				string resourceName = Resource + ResourceSuffix;
				Object o = ResourceManager.Instance.Load(resourceName);
				bool isResource = o && o.GetType() == typeof(Texture2D);
				if(o && isResource)
				{
					// The change handler is invoked only when an image is being replaced, not on
					// the first load.
					if(Image != null)
					{
						this.Invoke(OnChangeHandler, OnChangeFunction, new object[] {resourceName});
					}
					if(CrossFade)
					{
						OutImage = Image;
					}
					Image = (Texture2D)o;
				}
				else if(!o)
				{
					Debug.Log("UI_Image: ERROR: Failed to load image resource - "+resourceName);
				}
				else if(!isResource)
				{
					Debug.Log("UI_Image: ERROR: Resource not an image - "+resourceName);
				}
			}
			else if(loadedResource != null && loadedResource.Length > 0)
			{
				Image = null;
			}
			
			// Without cross-fade the old texture is unused at once, so the unload is queued now;
			// with cross-fade it is queued when the fade ends.
			if(!CrossFade)
			{
				pendUnloadUnusedAssets = true;
			}
			
			loadedResource = Resource;
		}
	}
	
	public void OnSetImageTag(MonoBehaviour from, string tag)
	{
		Resource = tag;
	}
	
	// ===================================================
	//	ScriptKit validator
	// ===================================================
	
	public string ResourceValue
	{
		set {Resource = value;}
		get {return Resource;}
	}
	
	// ===================================================
		
	public void ApplyMask()
	{
		if(Image == null || Mask == null) { return; }
		
		if(Image.width != Mask.width || Image.height != Mask.height)
		{
			Debug.Log("UI_Image: ERROR: Image & Mask must be exactly the same size! (ApplyMask aborted)");
			Debug.Log("Image => ("+Image.width.ToString()+","+Image.height.ToString()+")");
			Debug.Log("Mask  => ("+Mask.width.ToString()+","+Mask.height.ToString()+")");
			return;
		}
		
		Texture2D result = (Texture2D)GameObject.Instantiate(Image);
		
		for(int j=0; j<Image.height; ++j)
		{
			for(int i=0; i<Image.width; ++i)
			{
				switch(MaskMode)
				{
					case MaskModes.OneBit:
						// A mask pixel that is not exactly red clears the copied pixel to
						// transparent; InvertMask flips the test through the XOR, so red pixels
						// are cleared instead.
						if((Mask.GetPixel(i, j) != Color.red) ^ InvertMask)
						{
							result.SetPixel(i, j, new Color(0.0f, 0.0f, 0.0f, 0.0f));
						}
						break;
					case MaskModes.Alpha:
						Color imgColour = Image.GetPixel(i, j);
						Color maskColour = Mask.GetPixel(i, j);
						
						// Mask alpha scales image alpha: a mask alpha of 0.25 on an image alpha of
						// 0.8 gives 0.2, or 0.6 when inverted.
						float newAlpha = (InvertMask ? 1.0f - maskColour.a : maskColour.a) * imgColour.a;
						
						result.SetPixel(i, j, new Color(imgColour.r, imgColour.g, imgColour.b, newAlpha));
						
						break;
				}
			}
		}
		
		result.Apply();
		Image = result;
	}
	
	public enum MaskModes
	{
		OneBit,
		Alpha
	};
	
	public enum AutoSizeModes
	{
		Both,
		WidthFromHeight,
		HeightFromWidth,
	};
}
