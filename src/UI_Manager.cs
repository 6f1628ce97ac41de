/*
 * Keeps the scene's list of UI controls and drives them from Unity's callbacks. Controls register
 * and unregister into pending lists, which SyncroniseLists merges at the start of OnGUI, Update
 * and LateUpdate, so registration does not change AllControls while it is being iterated. On
 * repaint, root controls are sorted by depth, laid out and then drawn. On mouse events the same
 * roots are tried in reverse order until one takes the event. It also plays audio clips on added
 * AudioSource components and can fade them out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UI_Manager : MonoBehaviour 
{	
	public bool WorldTransformAsOffset	=	false;
	
	public Camera TopCamera;
	public Camera TopCameraB;
	public bool RenderTopCamera;
	
	private List<UI_Control> AllControls = new List<UI_Control>();
	
	private List<UI_Control> AddedList = new List<UI_Control>();
	private List<UI_Control> DeletedList = new List<UI_Control>();
	
	private List<GameObject> DeleteGameObjects = new List<GameObject>();
	
	private List<AudioSource> mActiveAudio = new List<AudioSource>();
	private Hashtable mAudioTimes = new Hashtable();
	
	private float mCutOffTime;
	
	// ===================================================
	//	Public interface
	// ===================================================
		
	private static UI_Manager _Instance;
	
	public event PostInput PostInputEvent;
		
	public static UI_Manager Instance 
	{
		// UI_Manager is an ExecuteInEditMode script, so _Instance may remain across playmode transitions -
		//	this can cause a MissingReferenceException when it not destoyed correctly		
		get 
		{
			if(!Application.isPlaying)
			{
				_Instance = null;
			}
			
			_Instance = _Instance ? _Instance : GameObject.FindObjectOfType(typeof(UI_Manager)) as UI_Manager;
			
			if(!_Instance)
			{
				Debug.Log("No UI_Manager found, we need a single instance in the scene!");
			}
			
			return _Instance;
		}
	}
	
	/// <summary>
	/// The control joins AllControls only at the next SyncroniseLists call.
	/// </summary>
	public void RegisterControl(UI_Control control)
	{
		AddedList.Add(control);
	}
	
	public void UnRegisterControl(UI_Control control)
	{
		DeletedList.Add(control);
	}
	
	public void DestroyUIObject(GameObject gameObject)
	{
		if(gameObject == null) { return; }
		// Add all children
		Component[] components = gameObject.GetComponentsInChildren(typeof(UI_Control), true);
		foreach(Component c in components)
		{
			UI_Control ctrl = c as UI_Control;
			if(ctrl != null)
			{
				UnRegisterControl(ctrl);
			}
		}
		
		// The object is destroyed at the next SyncroniseLists, once its controls have been removed
		// from AllControls.
		DeleteGameObjects.Add(gameObject);
	}
	
	// ===================================================
	//	Unity events
	// ===================================================
	
	void Start()
	{
		// Turning off useGUILayout skips the layout event for this OnGUI, so GUILayout calls
		// cannot be used here.
		useGUILayout = false;
	}
	
	void RenderUI()
	{
		// Sort controls into roots and draw depth buckets
		List<UI_Control> Roots = new List<UI_Control>();
		
		foreach(UI_Control control in AllControls)
		{
			if(control && control.IsARoot && control.IsVisible && control.ManagerInfo.RequiresDraw && control.gameObject.activeInHierarchy)
			{
				Roots.Add(control);
			}
		}
		
		// List.Sort orders roots ascending by CompareControlsByDepth; they are drawn in that
		// order, so later roots appear over earlier ones.
		Roots.Sort(new System.Comparison<UI_Control>(UI_Control.CompareControlsByDepth));
		
		// Layout
		for(int i=0; i<Roots.Count; i++)
		{
			UI_Control ctrl = Roots[i];
			
			ctrl.PreLayout();

			// After the root's PreLayout, every ILayout component on the root lays out the root
			// itself and then its children against the full screen rect.
			Component[] components = ctrl.GetComponents(typeof(Component));
			foreach(Component c in components)
			{
				ILayout layout = c as ILayout;
				if(layout != null)
				{
					// we always fill the screen at the moment
					Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
					ctrl.ControlPlacement = layout.OnLayout_Self(screenRect, ctrl.ControlPlacement);
					layout.OnLayout_Children(screenRect, ctrl.GetChildren(false));
				}
			}
		}
		
		// Draw
		for(int i=0; i<Roots.Count; i++)
		{
			UI_Control ctrl = Roots[i];
			
			ctrl.OnDraw(BaseOffset(ctrl), new Rect(0, 0, Screen.width, Screen.height), 1.0f, false);
		}
	}
	
	void OnGUI()
	{
		SyncroniseLists();
		
		Event e = Event.current;
		
		if(e.type == EventType.Repaint)
		{
			RenderUI();
			
			// The top camera is disabled so Unity stops rendering it on its own. It is then
			// rendered here after the UI, followed by TopCameraB if that is set.
			if(TopCamera && RenderTopCamera)
			{
				TopCamera.enabled = false;
				TopCamera.Render();
				if(TopCameraB)
				{
					TopCameraB.Render();
				}
			}
		}
		else if(e.isMouse)
		{
			ProcessInput();
		}
	}
	
	void ProcessInput()
	{
		// Sort controls into roots and draw depth buckets
		List<UI_Control> Roots = new List<UI_Control>();

		foreach(UI_Control control in AllControls)
		{
			if(control && control.IsARoot && control.ManagerInfo.Enabled && control.ManagerInfo.RequiresInput && control.gameObject.activeInHierarchy)
			{
				Roots.Add(control);
			}
		}

		Roots.Sort(new System.Comparison<UI_Control>(UI_Control.CompareControlsByDepth));

		// The roots are reversed so that the root drawn last, on top, gets the event first; the
		// loop stops at the first root whose OnInput returns a control.
		Roots.Reverse();

		// The type is read before dispatch so that PostInputEvent still gets the original type if
		// a control uses the event.
		EventType eventType = Event.current.type;

		// Layout
		UI_Control handled = null;
		for(int i=0; i<Roots.Count && !handled; i++)
		{
			UI_Control ctrl = Roots[i];
			handled = ctrl.OnInput(BaseOffset(ctrl));
		}
		
		if(PostInputEvent != null)
		{
			PostInputEvent(eventType, handled);
		}
	}
	
	void Update()
	{		
		if(!Application.isPlaying) { return; }
		
		UpdateAudio();
		SyncroniseLists();
		
		foreach(UI_Control control in AllControls)
		{
			if(control && control.IsARoot && control.ManagerInfo.RequiresUpdate && control.gameObject.activeInHierarchy)
			{
				control.OnUpdate();
			}
		}
	}
	
	void LateUpdate()
	{
		SyncroniseLists();
		
		foreach(UI_Control control in AllControls)
		{
			if(control && control.IsARoot && control.ManagerInfo.RequiresUpdate && control.gameObject.activeInHierarchy)
			{
				control.OnLateUpdate();
			}
		}
		
		// Every control gets PreStack before any control gets PostStack.
		foreach(UI_Control control in AllControls)
		{
			control.PreStack();
		}
		
		foreach(UI_Control control in AllControls)
		{
			control.PostStack();
		}
	}
	
	// ========================================
	// Audio
	// ========================================
	
	public bool PlayAudioClip(AudioClip clip)
	{
		bool result = false;
		
		// Each clip gets its own AudioSource on the manager, and its start time is kept for
		// StopAudio.
		AudioSource player = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		
		if(player)
		{
			player.clip = clip;
			player.volume = 1.0f;
			player.Play();
			mAudioTimes[player] = Time.time;
			mActiveAudio.Add(player);
			result = true;
		}
		
		return result;
	}
	
	public void UpdateAudio()
	{
		// Finished sources are collected first and removed afterwards, because a List cannot
		// change while foreach walks it.
		List<AudioSource> deleteList = new List<AudioSource>();
		foreach(AudioSource a in mActiveAudio)
		{
			if(!a.isPlaying)
			{
				deleteList.Add(a);
			}
		}
		
		foreach(AudioSource a in deleteList)
		{
			Destroy(a);
			mActiveAudio.Remove(a);
			mAudioTimes.Remove(a);
		}
	}
	
	public void StopAudio()
	{
		mCutOffTime = Time.time;
		StartCoroutine(FadeOutAudio());
	}
	
	IEnumerator FadeOutAudio()
	{
		float volume = 1.0f;
		// Volume drops by 0.1 every 0.1 seconds, about a second in all. Only sources started
		// strictly before the cutoff fade and stop, so a source started in the same frame as
		// StopAudio keeps playing.
		while(volume > 0.0f)
		{
			volume -= 0.1f;
			foreach(AudioSource a in mActiveAudio)
			{
				float time = (float)mAudioTimes[a];
				if(time < mCutOffTime)
				{
					a.volume = volume;
					if(volume <= 0.0f)
					{
						a.Stop();
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	// ===================================================
	//	Implementation methods
	// ===================================================
	
	private void SyncroniseLists()
	{
		foreach(UI_Control c in AllControls)
		{
			// A destroyed control compares equal to null under Unity's object equality and is
			// queued for removal.
			if(c == null)
			{
				DeletedList.Add(c);
			}
		}
		foreach(UI_Control c in DeletedList)
		{
			AllControls.Remove(c);
		}
		DeletedList.Clear();
		
		foreach(GameObject g in DeleteGameObjects)
		{
			Destroy(g);
		}
		DeleteGameObjects.Clear();
		
		// Additions come after removals, so a control that is registered and unregistered within
		// the same interval stays in AllControls.
		AllControls.AddRange(AddedList);
		AddedList.Clear();
	}
	
	private Vector2 BaseOffset(UI_Control control)
	{
		Vector2 result = new Vector2();
		
		if(WorldTransformAsOffset)
		{
			// World x and y are read as fractions of the screen, and y is negated because GUI y
			// grows downward: position (0.5, 0.25) on an 800x600 screen gives (400, -150).
			result = new Vector2(control.transform.position.x * Screen.width, -control.transform.position.y * Screen.height);
		}
		
		return result;	
	}
	
	public delegate void PostInput(EventType eventType, UI_Control handled);
}
