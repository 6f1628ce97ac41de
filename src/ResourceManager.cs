/*
 * Loads assets by name, trying asset bundles first and then Resources. One ResourceManager is
 * expected in the scene, reached through Instance. Start begins a coroutine that loads each named
 * bundle from a file URL. Until it finishes, bundles stays null, so Load serves only from
 * Resources and LoadAsync fails. LoadAsync uses bundles only and returns a ticket. Update hands
 * each finished, uncancelled result to its client, then drops finished, cancelled or clientless
 * requests. Each result is therefore delivered at most once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour
{
	public bool EnableResources = true;
	
	public bool EnableBundles = false;
	public string[] bundleNames;
	
	private AssetBundle[] bundles;
	private List<AsyncRequest> AsyncRequests = new List<AsyncRequest>();
	
	/// <summary>
	/// Tickets count up from 0, so -1 can mean failure.
	/// </summary>
	private int NextTicketId = 0;

	private static ResourceManager _Instance;

	public static ResourceManager Instance
	{
		get
		{
			// Looked up once, then cached. If none exists, it logs and returns null, and will
			// search again on the next call.
			if (!_Instance)
			{
				_Instance = (ResourceManager) FindObjectOfType(typeof(ResourceManager));

				if (!_Instance)
					Debug.Log ("No ResourceManager found, we need a single instance in the scene!");
			}
			return _Instance;
		}
	}

	void Start()
	{
		StartCoroutine(LoadBundles());
	}
	
	IEnumerator LoadBundles()
	{
		if (EnableBundles)
		{
			List<AssetBundle> loadedBundles = new List<AssetBundle>();
			
			foreach (string bundleName in bundleNames)
			{
				string rawPath = Application.dataPath;
				string srcPath = rawPath + "/";
				string bundleDir = "StreamingAssets/AssetBundles/";
				if (Platform.appVersion == Platform.appVer.IPAD || Platform.appVersion == Platform.appVer.IPOD)
				{
					if (!Application.isEditor)
					{
						bundleDir = "Raw/AssetBundles/";
					}
				}
				string bundleFile = "file://" + srcPath + bundleDir + bundleName + ".unity3d";
				
				Debug.Log ("ResourceManager: Loading bundle - " + bundleFile + " ...");
				
				WWW bundleWWW = new WWW (bundleFile);
				
				// Bundles are loaded one after another; each waits for the previous download.
				yield return bundleWWW;

				AssetBundle bundle = bundleWWW.assetBundle;
								
				// A failed load still adds a null entry, which Load and LoadAsync skip with their
				// bundle checks.
				loadedBundles.Add(bundle);
				
				if (bundleWWW.error != null) {
					Debug.Log ("WWW ERROR -> "+ bundleWWW.error);
				} else {
					Debug.Log ("No WWW Error...");
				}
				
				if (bundle)
				{
					bundle.name = bundleName;
					Debug.Log ("ResourceManager: Bundle loaded - " + bundle.name);
				}
				else
				{					
					Debug.Log ("Progress = " + bundleWWW.progress);
					Debug.Log ("ResourceManager: BUNDLE LOAD FAILED!");
				}
			}
			bundles = loadedBundles.ToArray();
		}
	}

	public UnityEngine.Object Load(string resource)
	{
		return Load(resource, null);
	}
	
	public UnityEngine.Object Load(string resource, Type type)
	{
		UnityEngine.Object ret = null;
		if (bundles != null)
		{
			// Stops at the first bundle that returns an object; setting EnableBundles to false
			// skips all bundles.
			for (int i = 0; EnableBundles && i < bundles.Length && !ret; i++)
			{
				AssetBundle bundle = bundles[i];
				if (bundle && bundle.Contains(resource))
				{
					if (type == null)
					{
						ret = bundle.Load (resource);
					}
					else
					{
						ret = bundle.Load(resource, type);
					}
					if (ret)
					{
						Debug.Log ("ResourceManager: Loaded resource '" + resource + "' (" + ret.GetType().ToString () + ") from bundle - " + bundle.name);
					}
				}
			}
		}
		// The Resources fallback asks for the same type, when one is given.
		if (EnableResources && ret == null)
		{
			ret = (type == null) ? Resources.Load (resource) : Resources.Load (resource, type);
			if (ret)
			{
				Debug.Log ("ResourceManager: Loaded resource '" + resource + "' (" + ret.GetType().ToString () + ") from main resources");
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Returns the new ticket, or -1 if no loaded bundle holds the resource. There is no fallback
	/// to Resources here.
	/// </summary>
	public int LoadAsync(string resource, Type type, IResourceClient client)
	{
		int ret = -1;
	
		if (bundles != null)
		{
			for (int i = 0; EnableBundles && i < bundles.Length && ret == -1; i++)
			{
				AssetBundle bundle = bundles[i];
				if (bundle && bundle.Contains(resource))
				{
					AssetBundleRequest request = bundle.LoadAsync(resource, type);
					
					if (request != null)
					{					
						int ticketId = NextTicketId++;	
						Debug.Log ("ResourceManager: Started async load of resource '" + resource + "' (" + type.ToString () + ") from bundle - " + 
							bundle.name + " (Ticket=" + ticketId.ToString () + ")");
						AsyncRequest areq = new AsyncRequest();
						areq.Request = request;
						areq.TicketId = ticketId;
						areq.Client = client;
						areq.ResourceName = resource;
						areq.Type = type;
						AsyncRequests.Add(areq);
						ret = ticketId;
					}
				}
			}
		}
		if (ret == -1)
		{
			Debug.Log ("ResourceManager: Failed to start async load of resource '" + resource + "' (" + type.ToString () + ")");
		}
		return ret;
	}

	public bool CancelAsync(int ticketId) 
	{
		bool ret = false;
		AsyncRequest arq = AsyncRequests.Find(delegate(AsyncRequest o) {
			return o.TicketId == ticketId;
		});	
		
		if (arq != null)
		{
			Debug.Log ("ResourceManager: Async resource '" + arq.ResourceName + "' (" + arq.Type.ToString() + ") *CANCELLED* (Ticket=" + arq.TicketId.ToString () + ")");
			// Only flags the request. It is removed on the next Update, and its client is never
			// called.
			arq.Cancelled = true;
			ret = true;
		}
		return ret;
	}

	private bool CheckToRemove(AsyncRequest req)
	{
		return (req.Cancelled || req.Request.isDone || req.Client == null);
	}

	/// <summary>
	/// Delivery runs before removal, so a request that finished this frame is reported once and
	/// then dropped.
	/// </summary>
	public void Update()
	{
		foreach(AsyncRequest req in AsyncRequests)
		{
			if (!req.Cancelled && req.Client != null && req.Request.isDone)
			{
				Debug.Log ("ResourceManager: Async resource '" + req.ResourceName + "' (" + req.Type.ToString() + ") *LOAD COMPLETE* (Ticket=" + req.TicketId.ToString () + ")");
				req.Client.AsyncObjectReady(req.TicketId, req.Request.asset);
			}
		}
		AsyncRequests.RemoveAll(CheckToRemove);
	}
	
	public void UnloadUnusedAssets()
	{
		Resources.UnloadUnusedAssets();
	}
}
