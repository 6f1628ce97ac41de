/*
 * Instantiates the prefab named by Resource plus ResourceSuffix, loaded with Resources.Load, and
 * swaps it whenever Resource changes, optionally parenting the copy to this object. With CrossFade
 * the old instance is kept in OutPrefab while update raises t. Update sets the alpha of each
 * instance's UI_Control colour to t and 1 - t, and destroys the old instance through UI_Manager
 * once t passes 1. Each update also runs any pending UnloadUnusedAssets.
 */
using UnityEngine;

public class UI_Prefab : UI_Control, IResource
{
	public string Resource;
	public string ResourceSuffix;

	public MonoBehaviour	OnChangeHandler		=	null;
	public string			OnChangeFunction;
	
	public bool CreateAsChild	=	true;

	public bool		CrossFade		=	false;
	public float	FadeSeconds		=	0.5f;
	
	protected string loadedResource = "";
	protected GameObject Prefab;
	protected GameObject OutPrefab;
	protected float t;
	
	protected bool pendUnloadUnusedAssets = false;
	
	// ===================================================

	protected override void ControlStart()
	{
		ManagerInf.RequiresUpdate = true;
	}
	
	protected override void ControlOnUpdate()
	{
		if(OutPrefab)
		{
			t += FadeSeconds > 0.0f ? Time.deltaTime * (1.0f / FadeSeconds) : 1.0f;
			if(t > 1.0f) 
			{ 
				// Destroying through UI_Manager unregisters the instance's controls first and
				// removes the object at the manager's next sync.
				UI_Manager.Instance.DestroyUIObject(OutPrefab);
				OutPrefab = null; 
				pendUnloadUnusedAssets = true; 
			}
		}	
		
		UpdateResource();
		
		if(CrossFade)
		{
			// self
			if(Prefab)
			{
				UI_Control ctrl = Prefab.GetComponent(typeof(UI_Control)) as UI_Control;
				if(ctrl) 
				{
					ctrl.Colour = new Color(ctrl.Colour.r, ctrl.Colour.g, ctrl.Colour.b, t);
				}
			}
			if(OutPrefab)
			{
				UI_Control ctrl = OutPrefab.GetComponent(typeof(UI_Control)) as UI_Control;
				if(ctrl) 
				{
					ctrl.Colour = new Color(ctrl.Colour.r, ctrl.Colour.g, ctrl.Colour.b, 1.0f - t);
				}
			}
		}
		
		if(pendUnloadUnusedAssets)
		{
			ResourceManager.Instance.UnloadUnusedAssets();
			pendUnloadUnusedAssets = false;
			Debug.Log("UI_Prefab: UnloadUnusedAssets()");
		}
	}
	
	// ===================================================
	
	protected void UpdateResource()
	{
		if(Resource != loadedResource)
		{
			if(Resource != null && Resource.Length > 0)
			{
				string resourceName = Resource + ResourceSuffix;
				Object o = UnityEngine.Resources.Load(resourceName);
				// Only an exact GameObject is accepted; a failed or wrong-typed load is ignored
				// without a log, but loadedResource still changes.
				bool isResource = o && o.GetType() == typeof(GameObject);
				if(o && isResource)
				{
					if(Prefab != null)
					{
						this.Invoke(OnChangeHandler, OnChangeFunction, new object[] {resourceName});
					}
					if(CrossFade)
					{
						// An instance still fading out from an earlier change goes at once.
						if(OutPrefab)
						{
							UI_Manager.Instance.DestroyUIObject(OutPrefab);
						}
						OutPrefab = Prefab;
						// The fade restarts at 0 while a prefab goes out; the first prefab shows at once.
						t = OutPrefab ? 0.0f : 1.0f;
					}
					else
					{
						// Without cross-fade the old instance goes at once; DestroyUIObject
						// returns straight away when Prefab is null.
						UI_Manager.Instance.DestroyUIObject(Prefab);
					}
					Prefab = (GameObject)Instantiate(o);
					if(CreateAsChild)
					{
						Prefab.transform.parent = transform;
					}
				}
			}
			else if(loadedResource != null && loadedResource.Length > 0)
			{
				UI_Manager.Instance.DestroyUIObject(Prefab);
				Prefab = null;
			}
			
			// The unload runs at the end of this update; with cross-fade it waits until the old
			// instance is destroyed.
			if(!CrossFade)
			{
				pendUnloadUnusedAssets = true;
			}
			
			loadedResource = Resource;
		}
	}
	
	public void OnSetPrefabTag(MonoBehaviour from, string tag)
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
}
