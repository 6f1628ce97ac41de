/// <summary>
/// AI Route. Contains all the route information & the main function for
/// getting the route information of the nodes for the AI.
/// </summary>

using System;
using UnityEngine;

[ExecuteInEditMode]
public class AI_Route : MonoBehaviour
{
	/// <summary>
	/// Start hides each node's child named "Cube" when DebugRoute is false; GetSize returns this
	/// array's length.
	/// </summary>
	public AI_Node[] AIRoute;
	/// <summary>
	/// Straight interpolates linearly between the two nodes; every other value, NotSet included,
	/// takes the Bezier path.
	/// </summary>
	public RouteTypes RouteType;
	public NodeLocation StartNode;
	public NodeLocation EndNode;
	/// <summary>
	/// Local x/z offset of the Bezier control point from the parent's centre, rotated by the parent
	/// in GetControlPoint.
	/// </summary>
	public Vector2 ControlPoint;
	public GameObject DebugReferenceObj = null;
	public GameObject DebugPtObj = null;
	public float DebugAmount = 0.0f;
	public float DebugRemain = 0.0f;
	public bool DebugRoute = true;
	/// <summary>
	/// Swaps which node FromNode and ToNode return, reversing travel; IsNearestEndNode ignores it.
	/// </summary>
	public bool InvertRoute = false;
	public Color DebugColour = Color.yellow;

	/// <summary>
	/// Curved routes are handled as 10 straight chords, with t stepping by 0.1.
	/// </summary>
	private const int kNumSegments = 10;

	/// <summary>
	/// Each value names an edge point 50 units from the parent's centre: local +z, +x, -z and -x.
	/// </summary>
	public enum NodeLocation
	{
		Top,
		Right,
		Bottom,
		Left,
	}

	public enum RouteTypes
	{
		NotSet,
		Straight,
		Curve
	}

	public int GetSize()
	{
		return AIRoute.Length;
	}

	NodeLocation FromNode { get{ return InvertRoute ? EndNode : StartNode; } }
	NodeLocation ToNode { get{ return InvertRoute ? StartNode : EndNode; } }

	void Start()
	{
		if(!DebugRoute)
		{
			// Each node must have a child named "Cube" carrying a MeshRenderer.
			for(int i = 0; i < AIRoute.Length; ++i)
				AIRoute[i].transform.Find("Cube").GetComponent<MeshRenderer>().enabled = false;
		}

	}

	void Update()
	{
	}

	void RenderLink(Vector3 srcPos, Vector3 trgPos)
	{
		Debug.DrawLine(srcPos, trgPos, DebugColour);
	}

	/// <summary>
	/// World position of a node: the parent's position plus the rotated edge offset on X and Z,
	/// with Y taken from the parent.
	/// </summary>
	Vector3 GetNodePlacement(NodeLocation node)
	{
		Transform mTransform = transform.parent.transform;
		Vector3 mZCSPosition = mTransform.position;

		Vector2 offset = GetNodeOffset(node);
		Vector3 point = new Vector3(mZCSPosition.x + offset.x, mZCSPosition.y, mZCSPosition.z + offset.y);

		return point;
	}

	public Vector3 GetNodePlacement(float t)
	{
		return GetNodePlacement(FromNode, ToNode, t);
	}
	
	/// <summary>
	/// t runs from 0 at fromNode to 1 at toNode, along a line or along the quadratic curve,
	/// depending on RouteType.
	/// </summary>
	Vector3 GetNodePlacement(NodeLocation fromNode, NodeLocation toNode, float t)
	{
		Transform mTransform = transform.parent.transform;
		Vector3 mZCSPosition = mTransform.position;

		Vector2 offset = RouteType == RouteTypes.Straight ? GetLinearOffset(fromNode, toNode, t) : GetBezierOffset(fromNode, toNode, t);
		Vector3 point = new Vector3(mZCSPosition.x + offset.x, mZCSPosition.y, mZCSPosition.z + offset.y);
		
		return point;
	}

	public Vector3 MovePointAlongPath(Vector3 at, ref float amount, out Vector3 dir)
	{
		return MovePointAlongPath(FromNode, ToNode, at, ref amount, out dir);
	}

	/// <summary>
	/// First snaps at onto the route, then spends amount as distance, with its sign giving the
	/// direction; amount comes back holding what could not be spent before the route ended.
	/// </summary>
	Vector3 MovePointAlongPath(NodeLocation fromNode, NodeLocation toNode, Vector3 at, ref float amount, out Vector3 dir)
	{
		Vector3 startPt = new Vector3();
		Vector3 endPt = new Vector3();
		float t0 = 0.0f;
		float t1 = 0.0f;
		int segment = -1;
		Vector3 nextPt = GetNearestPoint(fromNode, toNode, at, out segment, out dir);

		if(RouteType == RouteTypes.Straight)
		{
			startPt = GetNodePlacement(fromNode);
			endPt = GetNodePlacement(toNode);
			nextPt = MovePointAlongLine(startPt, endPt, nextPt, ref amount);
			dir =  endPt - startPt;
			dir.Normalize();
		}
		else
		{
			int increment = amount > 0.0f ? 1 : -1;

			// Walks chords from the nearest one, upward for positive amount and downward for
			// negative, stopping when amount reaches 0 or the index leaves 0..9. Example: amount 3
			// with 2 units left in a chord moves 2 to its end and leaves 1 for the next chord.
			for(int i = segment; (i < kNumSegments) && (i >= 0) && (amount != 0.0f); i += increment)
			{
				t0 = i / (float)kNumSegments;
				t1 = (i + 1) / (float)kNumSegments;
				startPt = GetNodePlacement(FromNode, ToNode, t0);
				endPt = GetNodePlacement(FromNode, ToNode, t1);

				nextPt = MovePointAlongLine(startPt, endPt, nextPt, ref amount);
				dir =  endPt - startPt;
				dir.Normalize();
			}
		}

		return nextPt;
	}
	
	/// <summary>
	/// Moves at toward etp when amount is positive, otherwise toward stp, capped by the distance to
	/// that end, and moves amount toward zero by the distance covered. Example: amount -4 with stp
	/// 1.5 away moves 1.5 and leaves -2.5. An amount of 0 moves nothing.
	/// </summary>
	Vector3 MovePointAlongLine(Vector3 stp, Vector3 etp, Vector3 at, ref float amount)
	{
		Vector3 delta = etp - at;
		Vector3 sdelta = stp - at;
		bool forward = amount > 0f;
		float mvAmount = forward ? Mathf.Min(delta.magnitude, amount) : Mathf.Min(sdelta.magnitude, Mathf.Abs(amount));
		delta.Normalize();
		sdelta.Normalize();
		Vector3 nextPt = at + (forward ? delta : sdelta) * mvAmount;
		amount = amount - (forward ? mvAmount : -mvAmount);
		return nextPt;
	}

	/// <summary>
	/// Compares distances to StartNode and EndNode regardless of InvertRoute; a tie counts as
	/// nearest the end.
	/// </summary>
	public bool IsNearestEndNode(Vector3 at)
	{
		Vector3 startPt = GetNodePlacement(StartNode);
		Vector3 endPt = GetNodePlacement(EndNode);
		float startDist = (at - startPt).magnitude;
		float endDist = (at - endPt).magnitude;
		return endDist <= startDist;
	}

	public Vector3 GetNearestPoint(Vector3 at)
	{
		int segment;
		Vector3 dir;
		return GetNearestPoint(FromNode, ToNode, at, out segment, out dir);
	}

	/// <summary>
	/// A straight route projects onto its one line and reports segment -1. A curve tests all 10
	/// chords and keeps the strictly closest, so on a tie the earlier chord wins. dir is that
	/// chord's unit direction.
	/// </summary>
	Vector3 GetNearestPoint(NodeLocation fromNode, NodeLocation toNode, Vector3 at, out int segment, out Vector3 dir)
	{
		dir = Vector3.zero;
		Vector3 startPt = new Vector3();
		Vector3 endPt = new Vector3();
		Vector3 nearestPt = new Vector3();
		float t0 = 0.0f;
		float t1 = 0.0f;
		float pointDist = 0.0f;

		if(RouteType == RouteTypes.Straight)
		{
			startPt = GetNodePlacement(FromNode);
			endPt = GetNodePlacement(ToNode);
			segment = -1;
			dir =  endPt - startPt;
			dir.Normalize();
			return ClosestPointOnLine(startPt, endPt, at);
		}
		else
		{
			float nearestDist = float.MaxValue;
			Vector3 nearest = Vector3.zero;
			segment = -1;

			for(int i = 0; i < kNumSegments; ++i)
			{
				t0 = i / (float)kNumSegments;
				t1 = (i + 1) / (float)kNumSegments;
				startPt = GetNodePlacement(FromNode, ToNode, t0);
				endPt = GetNodePlacement(FromNode, ToNode, t1);
				nearestPt = ClosestPointOnLine(startPt, endPt, at);
				pointDist = (at - nearestPt).magnitude;
				if(pointDist < nearestDist)
				{
					nearestDist = pointDist;
					nearest = nearestPt;
					segment = i;
					dir =  endPt - startPt;
					dir.Normalize();
				}
			}

			return nearest;
		}
	}

	/// <summary>
	/// The edge distance is fixed at 50 units; the offset is rotated by the parent and returned as
	/// (x, z).
	/// </summary>
	Vector2 GetNodeOffset(NodeLocation node)
	{
		float segmentLength = 1.0f;
		Vector2 offset = new Vector2();
		switch(node) 
		{
		case NodeLocation.Top:
			//Offset from top centre by TileSize
			offset = new Vector2(0, (segmentLength * 50));
			break;

		case NodeLocation.Right:
			//Offset from left to right by TileSize
			offset = new Vector2((segmentLength * 50), 0);
			break;

		case NodeLocation.Bottom:
			//Offset from bottom centre by TileSize
			offset = new Vector2(0, -(segmentLength * 50));
			break;

		case NodeLocation.Left:
			//Offset from right to left by TileSize
			offset = new Vector2(-(segmentLength * 50), 0);
			break;
		}

		Transform mTransform = transform.parent.transform;
		Vector3 mPathOffset = mTransform.rotation * new Vector3(offset.x, 0.0f, offset.y);

		return new Vector2(mPathOffset.x, mPathOffset.z);
	}

	Vector2 GetLinearOffset(NodeLocation fromNode, NodeLocation toNode, float t)
	{
		Vector2 fromPoint = GetNodeOffset(fromNode);
		Vector2 toPoint = GetNodeOffset(toNode);

		return Vector2.Lerp(fromPoint, toPoint, t);
	}

	/// <summary>
	/// Quadratic Bezier (1-t)²·from + 2t(1-t)·control + t²·to. At t = 0.5 it weights from, control
	/// and to as 0.25, 0.5 and 0.25.
	/// </summary>
	Vector2 GetBezierOffset(NodeLocation fromNode, NodeLocation toNode, float t)
	{
		Vector2 fromPoint = GetNodeOffset(fromNode);
		Vector2 toPoint = GetNodeOffset(toNode);
		Vector2 controlPoint = GetControlPoint();

		float xFunc = (1-t)*(1-t)*fromPoint.x + 2*t*(1-t)*controlPoint.x + t*t*toPoint.x;
		float yFunc = (1-t)*(1-t)*fromPoint.y + 2*t*(1-t)*controlPoint.y + t*t*toPoint.y;
		return new Vector2(xFunc, yFunc);
	}

	/// <summary>
	/// The Vector2 converts to a Vector3 with z 0, and GetBezierOffset converts it back, keeping x
	/// and y as the XZ offset.
	/// </summary>
	Vector3 GetControlPoint()
	{
		Transform mTransform = transform.parent.transform;
		Vector3 mPathOffset = mTransform.rotation * new Vector3(ControlPoint.x, 0.0f, ControlPoint.y);
		return new Vector2(mPathOffset.x, mPathOffset.z);
	}

	/// <summary>
	/// Returns the zero vector when the length is at most 0.00001, so coincident chord ends cause
	/// no division by zero.
	/// </summary>
	Vector3 Normalized2D(Vector3 vector)
	{
		float length = vector.magnitude;
		if (length > 0.00001f)
			return vector/length;
		else
			return Vector2.zero;
	}

	/// <summary>
	/// Projects vPoint onto segment AB and clamps to its ends, with t being the distance along AB.
	/// Example: A(0,0,0), B(10,0,0), P(4,0,3) gives t = 4 and returns (4,0,0); a negative t returns
	/// A.
	/// </summary>
	Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
	{
		Vector3 vVector1 = vPoint - vA;
		Vector3 vVector2 = Normalized2D(vB - vA);
		float d = Vector3.Distance(vA, vB);
		float t = Vector3.Dot(vVector2, vVector1);
		if (t <= 0.0f)
			return vA;
		
		if (t >= d)
			return vB;

		Vector3 vVector3 = vVector2 * t;
		Vector3 vClosestPoint = vA + vVector3;
		return vClosestPoint;
	}
}
