using UnityEngine;

// One pending bundle load handed out by ResourceManager.LoadAsync
public class AsyncRequest
{
	public AssetBundleRequest Request;
	public int TicketId;
	public IResourceClient Client;
	public string ResourceName;
	public System.Type Type;
	public bool Cancelled = false;
}
