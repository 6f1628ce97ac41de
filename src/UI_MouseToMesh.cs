/*
 * Lets clicks select 3D objects. On mouse down it raycasts through Camera and keeps the nearest
 * hit on a layer the camera renders whose texture is not fully transparent at the hit point. If
 * that hit is within MaxItemDistance, it selects the object, claims the event and starts the
 * object's ISimpleDrag. On mouse up it calls the selection's ISimpleEvent, then stops its drag and
 * clears the selection.
 */
using UnityEngine;

public class UI_MouseToMesh : UI_Control 
{
	public Camera Camera;
	public float MaxItemDistance = 100.0f;
	
	private GameObject SelectedItem;
	
	// ===================================================	
	
	protected override void ControlStart()
	{
		ManagerInf.RequiresInput = true;
		ManagerInf.RequiresDraw = false;
		ManagerInf.RequiresUpdate = false;
	}
	
	protected override UI_Control ControlOnInput()
	{		
		UI_Control result = null;
		
		// Local chaches
		Event e = Event.current;
		Vector2 mouse = e.mousePosition;
		
		switch(e.type)
		{
			case EventType.MouseDown:
				// GUI y is flipped to screen space and the transform position, read as a fraction
				// of the screen, is subtracted: mouse (100, 100) on 800x600 with position (0.1, 0)
				// gives (20, 500).
				Vector2 global = new Vector2(mouse.x, Screen.height - mouse.y) - new Vector2(Screen.width * transform.position.x, Screen.height * transform.position.y);
				Ray r = Camera.ScreenPointToRay(global);
				RaycastHit[] hits = Physics.RaycastAll(r);
				RaycastHit hit = new RaycastHit();
				float minDistance = 0.0f;
				foreach(RaycastHit h in hits)
				{
					GameObject g = h.collider.gameObject;
					
					// Layers
					int layer = 1 << g.layer;
					if((Camera.cullingMask & layer) == 0) { continue; }
					
					// Distance
					float dist = (h.point - r.origin).magnitude;
					
					// Alpha
					float alpha = 1.0f;
					if(g.renderer != null && g.renderer.sharedMaterial != null && g.renderer.sharedMaterial.mainTexture is Texture2D)
					{
						Texture2D texture = (Texture2D)g.renderer.sharedMaterial.mainTexture;
						// The hit's UV, scaled by the texture size, picks the pixel whose alpha is
						// tested.
						int i = (int)(h.textureCoord.x * texture.width);
						int j = (int)(h.textureCoord.y * texture.height);
						try
						{
							Color c = texture.GetPixel(i, j);
							alpha = c.a;
						}
						catch(System.Exception)
						{					
							// The texture might be read protected
							alpha = 1.0f;
						}
					}
					
					if(alpha > 0.0f)
					{
						// A minDistance of 0 means nothing has been kept yet, so a hit at distance
						// exactly 0 is never selected.
						if(minDistance == 0 || dist < minDistance)
						{
							hit = h;
							minDistance = dist;
						}
					}
				}
				if(minDistance > 0 && minDistance < MaxItemDistance)
				{
					GameObject g = hit.collider.gameObject;
					SelectedItem = g;
					
					result = this;
					
					ISimpleDrag drag = (SelectedItem) ? SelectedItem.GetComponent(typeof(ISimpleDrag)) as ISimpleDrag : null;
					if(drag != null)
					{
						drag.StartEvent();
					}
				}
				break;
			
			case EventType.MouseUp:
				ISimpleEvent clk = (SelectedItem) ? SelectedItem.GetComponent(typeof(ISimpleEvent)) as ISimpleEvent : null;
				if(clk != null)
				{
					clk.HandleEvent();
				}
				ISimpleDrag endDrag = (SelectedItem) ? SelectedItem.GetComponent(typeof(ISimpleDrag)) as ISimpleDrag : null;
				if(endDrag != null)
				{
						endDrag.StopEvent();
				}
				SelectedItem = null;
				break;
		}
		
		return result;
	}
}
