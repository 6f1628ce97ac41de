using UnityEngine;

// Sits on the object tagged HintManager; HintClose loads NextLeveToLoad
public class HintSystem : MonoBehaviour
{
	public string NextLeveToLoad;
}
