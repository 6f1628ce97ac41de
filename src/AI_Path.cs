/*
 * Keeps a list of route records, each pairing a cube ID with a route ID, which AddVisualRoute
 * appends to and ClearVisualRoute empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_Path : MonoBehaviour
{
	public List<RouteData> VisualRoute;

	void Start()
	{
		// AddVisualRoute needs this list to exist, so it must run after Start; ClearVisualRoute
		// skips a null list.
		VisualRoute = new List<RouteData>();
		VisualRoute.Clear();
	}

	public void AddVisualRoute(int CubeID, int RouteID)
	{
		RouteData rData = new RouteData();
		// Reset sets both IDs to -1 before they are overwritten here.
		rData.Reset();
		rData.iRouteID = RouteID;
		rData.iCubeID = CubeID;

		VisualRoute.Add(rData);
	}

	public void ClearVisualRoute()
	{
		if(VisualRoute != null)
			VisualRoute.Clear();
	}

	public struct RouteData
	{
		public int iCubeID;
		public int iRouteID;

		public void Reset()
		{
			iCubeID = -1;
			iRouteID = -1;
		}
	};
}
