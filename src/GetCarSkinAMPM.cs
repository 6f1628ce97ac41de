/*
 * Each time this object is enabled, it copies the material list from the object tagged AMPM_Car
 * onto its own renderer. If either renderer or the tagged object cannot be found, it logs which
 * one.
 */
using UnityEngine;

public class GetCarSkinAMPM : MonoBehaviour {

	Texture pRefTexture;

	void OnEnable() 
	{	
		CarManager pCarManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		GameObject pAM2PM = GameObject.FindGameObjectWithTag("AMPM_Car");
		
		if (pAM2PM != null)
		{
			MeshRenderer pMeshRend = pAM2PM.GetComponent<MeshRenderer>();
			if (pMeshRend)
			{
				// pick up old texture for easier referencing
				pRefTexture = pMeshRend.materials[0].mainTexture;

				// get his combo texture
				MeshRenderer pMeshRend_new = GetComponent<MeshRenderer>();
				if (pMeshRend_new)
				{
					// Assigning sharedMaterials makes both renderers use the same material assets
					// rather than separate copies.
					pMeshRend_new.sharedMaterials = pMeshRend.sharedMaterials;
				}
				else
				{
					Debug.Log("No Mesh Render");
				}
			}
			else
			{
				Debug.Log("No AM2PM Mesh renderer");
			}
		}
		else
		{
			Debug.Log("No AM2PM Script");
		}
	}
}
