/*
 * Component with an empty Start; AI_Route keeps its route as an array of these.
 */
using UnityEngine;

public class AI_Node : MonoBehaviour
{
	void Start()
	{
	}
}
