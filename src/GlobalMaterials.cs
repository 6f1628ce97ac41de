/*
 * For each child of the "AM2PM" object, replaces materials on this object's renderers with that
 * child's shared material wherever a material's name is a prefix of the child material's name. Up
 * to three renderers are checked: this object's own renderer, its particle system's renderer and
 * its ParticleRenderer.
 */
using UnityEngine;

public class GlobalMaterials : MonoBehaviour 
{
	void Start () 
	{
		GameObject parent = GameObject.Find( "AM2PM" );

		if ( parent != null )
		{	
			for ( int i = 0, n = parent.transform.childCount; i < n; ++i )
			{
				Transform child = parent.transform.GetChild( i );
				GameObject material = child.gameObject;

				string name = material.renderer.material.name;
				// j picks among the three renderers; absent ones are skipped.
				for ( int j = 0; j < 3; ++j )
				{	
					Renderer renderer = null;
				
					if ( j == 0 )
						renderer = this.renderer; 
					else if ( j == 1 )
						renderer = ( particleSystem != null ) ? particleSystem.renderer : null;
					else if ( j == 2 )
						renderer = this.GetComponent<ParticleRenderer>();

					if ( renderer == null )
						continue;

					// The copied array is edited and then assigned back below, because changing
					// elements of the returned array alone does not update the renderer.
					Material[] materials = renderer.sharedMaterials;

					for ( int m = 0, o = renderer.sharedMaterials.Length; m < o; ++m )
					{
						Material mat = renderer.sharedMaterials[ m ];

						if ( mat == null )
							continue;

						// Prefix match: a child material named "Glass_Night" replaces a slot
						// holding "Glass".
						if ( material.renderer.sharedMaterial.name.StartsWith( mat.name ) )
						{
							materials[ m ] = material.renderer.sharedMaterial;
						}
					}
					
					renderer.sharedMaterials = materials;
				}
            }
        }
	}
}
