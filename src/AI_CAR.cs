/*
 * Drives a car along spline routes laid across a 6-by-6 grid of track blocks, where each block's
 * BlockTag holds one or more AI_Route splines. Each frame, LateUpdate runs UpdateBob. UpdateBob
 * applies the halt slowdown and rebuilds the planned path. It starts from the nearest cube and
 * links neighbour blocks whose route ends lie within 1 unit of the last connector. It then moves
 * the car along ActiveRoute, fires trigger enter and exit calls, and updates sound, particles,
 * fuel and crash visuals. Route choice is shared state: the BlockTag.mChosenRoute written while
 * planning is read again when the car picks a route on entering that block. OnEnable must run
 * before Reset or driving, because it creates the lists and the AI_Path component.
 */
using UnityEngine;
using System.Collections.Generic;

// The AI that traverses a series of waypoints or pre-planned route.
public class AI_CAR : MonoBehaviour {
	public delegate void CubeChanged_delegate();
	/// <summary>
	/// Raised from MoveCar each time the car runs off the end of a route and moves to another cube,
	/// after PreviousCube and CurrentCube have been updated.
	/// </summary>
	public event CubeChanged_delegate CubeChanged;
	
	public RacerBoard Track;
	public GameObject BoardRoot;
	public GameObject CarObject;
	public float Speed = 10;
	public float Fuel = 100;
	public bool DemoMode = false;
	public bool CoDriver = false;
	/// <summary>
	/// How many further connected cubes are chained after NextCube when the path ahead is planned.
	/// </summary>
	public int RouteCubeLookAhead = 4;
	public GameObject FuelAlarmObj = null;

	// Get the actual track now... (Events)
	List<GameObject> TrackList = null;

	public GameObject CurrentCube;
	public GameObject PreviousCube;
	public GameObject NextCube;
	public bool Drive = false;
	public bool Crashed = false;
	public bool OutOfFuel = false;
	/// <summary>
	/// HaltCar is only a request; UpdateSpecial copies it into HaltCarLatch, which stays set until
	/// Reset, so clearing HaltCar afterwards does not stop the slowdown.
	/// </summary>
	public bool HaltCar = false;
	public bool HaltCarLatch = false;
	public float Dist = 0;
	public float vAdjust = 0;
	/// <summary>
	/// Body height before vAdjust is added; AlignWithGround sets it from the ground hit and the
	/// speed.
	/// </summary>
	public float vPosition = 0;
	public float vGround = 0;
	public GameObject FrontLeftWheel;
	public GameObject FrontRightWheel;
	public GameObject RearLeftWheel;
	public GameObject RearRightWheel;
	public ParticleEmitter[] MovementEmitters;
	public ParticleEmitter ExhaustEmitter;
	public GameObject CrashedToggleObj = null;


	public GameObject CrashedPrefab;
	public bool HideCarOnCrash = false;
	GameObject mCrashedPrefab = null;

	GameObject mFuelGuage = null;
	public float mUIFuel = 0;
	float mFuelAngle = 0;

	/// <summary>
	/// Tolerance for two route ends to count as joined, and for the car to count as sitting on a
	/// route.
	/// </summary>
	float kAllowedDistanceBetweenSplines = 1f;
	public float kLookLerpMin = 0.05f;
	public float kLookLerpMax = 0.35f;
	public float kSteerLerp = 0.4f;
	public float kLookAheadAmount = 40.0f;
	public float kMaxVerticalMulti = 2.0f;
	public float kMinVerticalSpeedUnit = 0.5f;
	const float kParticleVelocityControl = 0.5f;
	const float kSkidParticleMultipler = 4.0f;
	public float kFuelVelocityModifier = 0.01f;
	const float kMinFuelVelocityModifier = 0.01f;
	/// <summary>
	/// Any nonzero movement in a frame is billed as at least this distance when fuel is drained.
	/// </summary>
	const float kMinFuelVelocity = 1.2f;
	public float kFuelAnimateSpeed = 60.0f;
	/// <summary>
	/// Once the displayed fuel drops to this level, the speed factor is scaled down with it.
	/// </summary>
	const float kFuelSplutterMark = 2.5f;
	/// <summary>
	/// Height the ground ray starts from; also the divisor for the engine pitch boost taken from
	/// body height.
	/// </summary>
	const float kCarRayStartAdjust = 20.0f;
	const float kCarRayLength = 200.0f;
	/// <summary>
	/// Speed divided by this gives the distance handed to MovePointAlongPath each frame, with no
	/// frame-time scaling: Speed 50 gives 2.
	/// </summary>
	const float kSpeedInDivider = 25.0f;

	public float fFuelPercentageLeftAlarm = 25.0f;

	Transform CarTransform;
	Vector3 LastPosition;
	/// <summary>
	/// Route currently being driven; null makes MoveCar choose a route on CurrentCube.
	/// </summary>
	AI_Route ActiveRoute = null;
	/// <summary>
	/// Node positions of the planned routes, in driving order; cleared and refilled every unpaused
	/// frame.
	/// </summary>
	List<Vector3> mTargetSplinePoints = null;
	Quaternion mLastWheelOrientation = Quaternion.identity;
	/// <summary>
	/// Index into CurrentCube's routes; it is chosen only while it is -1, and Reset puts it back to
	/// -1.
	/// </summary>
	int CurrentRoute = -1;
	/// <summary>
	/// Far end of ActiveRoute, where the search for the next block starts; Vector3.zero means there
	/// is none.
	/// </summary>
	Vector3 ActiveConnector = Vector3.zero;
	/// <summary>
	/// Set by RefreshAITrack and consumed by the next LateUpdate.
	/// </summary>
	bool mRefreshTrack = false;

	float mInitialCarSpeed = 0;

	/// <summary>
	/// Speed factor from 0 to 1 applied to movement, look lerp and wheel spin; exactly 0 makes
	/// IsHalted true.
	/// </summary>
	public float mCarVelocityModifier = 0;
	/// <summary>
	/// Spin built up while halting; MoveCar turns the look point by this value times 90 degrees.
	/// </summary>
	float mCarRotationModifier = 0;
	/// <summary>
	/// -1 or 1 once a halt spin has started, 0 otherwise; a nonzero value also lengthens skid
	/// particles.
	/// </summary>
	int mCarRotationDir = 0;
	float mWheelRotation = 0;
	AI_Path AI_PATH = null;
	/// <summary>
	/// Outputs of the latest Route_FindConnectedCube call: block index, route index and the
	/// connector the next search starts from.
	/// </summary>
	int iNextCube = -1;
	int iNextCubeRoute = -1;
	Vector3 vNextConPos = Vector3.zero;
	/// <summary>
	/// Number of cubes added to the planned path in the current planning pass.
	/// </summary>
	int iMaxRoute = 0;
	/// <summary>
	/// Demo mode remembers the block it last chose to rotate and how many times in a row it chose
	/// it.
	/// </summary>
	int iLastRotateBlock = -1;
	int iLastRotateBloclCount = 0;

	CarManager pCarDataManager = null;

	public GameObject CarBody;
	GameObject CarBodyModel;
	public GameObject Shadow;
	Animation CarAnim;
	public GameObject Lightleft;
	public GameObject LightRight;

	AudioSource EngineSfx, WheelSfx, TerrainSfx, SplutterSfx;

	public MeshRenderer CarSkin;
	float fDeltaFuelTime;
	float fFuelLast = 100f;

	public bool IsHalted {
		// Exact comparison with 0 works because UpdateSpecial clamps the factor to 0. Fuel
		// splutter never goes below 0.01, so it alone never halts the car.
		get { return mCarVelocityModifier == 0; }
	}
	
	// Finds the appropriate child gameobject by name, should be a recursive find.
	GameObject FindChildObject(GameObject pSrcObject, string srcName) {
		GameObject pRetObj = new GameObject();
		foreach(Transform t in pSrcObject.transform) {
			if(t.transform.childCount > 0) {
				FindChildObject(t.gameObject, srcName);
			}
			
			if(t.name == srcName) {
				pRetObj = t.gameObject;
			}
		}
		
		return pRetObj;
	}
	
	// Finds the appropriate child audio source.
	AudioSource FindAudioSource(GameObject pObj, string srcName) {
		AudioSource[] pAudioComponents = pObj.GetComponentsInChildren<AudioSource>();
		foreach(AudioSource pComponent in pAudioComponents) {
			if(pComponent.name == srcName) {
				return pComponent;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Looks up the four sounds by object name; CarBody must have a direct child named Body.
	/// </summary>
	void ConfigureCarData() {
		if(!CarObject) {
			return;
		}

		EngineSfx = FindAudioSource(CarObject, "SFX_Engine");
		
		WheelSfx = FindAudioSource(CarObject, "SFX_Skid");
		
		TerrainSfx = FindAudioSource(CarObject, "SFX_Surface");
		
		SplutterSfx = FindAudioSource(CarObject, "SFX_Splutter");

		CarBodyModel = CarBody.transform.FindChild("Body").gameObject;
	}
	
	public void ConfigureData() {
		// Expects an object tagged CarManager to exist in the scene.
		pCarDataManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();
		
		if(!CarObject || !pCarDataManager)
			return;
		
		ConfigureCarData();
	}

	void OnEnable(){
		ConfigureData();
		// The speed set on the car is kept on its first enable and restored on each later one.
		Speed = mInitialCarSpeed > 0 ? mInitialCarSpeed : Speed;
		Fuel = mUIFuel = 100.0f;
		mCarVelocityModifier = 1.0f;
		mCarRotationModifier = 0;
		mCarRotationDir = 0;
		
		// Fresh lists on each enable, so any track gathered before is dropped until the next Reset
		// or refresh.
		TrackList = new List<GameObject>();
		mTargetSplinePoints = new List<Vector3>();
		mInitialCarSpeed = Speed;
		// The field keeps the added component, so AI_Path is added only once per instance even
		// across repeated enables.
		if(AI_PATH == null)
			AI_PATH = this.gameObject.AddComponent("AI_Path") as AI_Path;

		mFuelGuage = GameObject.Find("fuel_arrow");
		if(mFuelGuage != null)
			mFuelAngle = Mathf.Abs(mFuelGuage.transform.rotation.eulerAngles.z - 360);

		// A scene object named DemoMode works as a flag; it is destroyed once read, so only the
		// first car enabled after it appears switches to demo mode.
		GameObject obj = GameObject.Find("DemoMode");
		if(obj != null){
			DemoMode = true;
		    DestroyImmediate(obj);
		}
	}

	public void ChangeSkin() {
		pCarDataManager = GameObject.FindGameObjectWithTag("CarManager").GetComponent<CarManager>();

		if (pCarDataManager) {
			if(CarSkin){
				// Paints the first material with the texture chosen by CarManager's CarSkinToUse
				// index.
				CarSkin.materials[0].mainTexture = pCarDataManager.mCarPaints[pCarDataManager.CarSkinToUse];
			}
		}
	}

	public void ForceAITrackReset() {
		// Clears the planned points and rebuilds TrackList from BoardRoot's current children.
		TrackList.Clear();
		mTargetSplinePoints.Clear();
		GenerateTrackList();
	}

	public void RefreshAITrack() {
		// The rebuild is deferred to the end of the next LateUpdate.
		mRefreshTrack = true;
	}

	/// <summary>
	/// Keeps the car's cube references and TrackList valid when a board block object is swapped for
	/// another. Errors are logged rather than thrown.
	/// </summary>
	public void ReplaceBlock(GameObject oldBlock, GameObject newBlock) {
		try {
			CurrentCube = ReplaceBlockInternal(CurrentCube, oldBlock, newBlock);
			PreviousCube = ReplaceBlockInternal(PreviousCube, oldBlock, newBlock);
			NextCube = ReplaceBlockInternal(NextCube, oldBlock, newBlock);
			for (int i = 0; i < TrackList.Count; ++i) { 
				TrackList[i] = ReplaceBlockInternal(TrackList[i], oldBlock, newBlock);
			}
		} catch (System.Exception e) {
			Debug.Log(e);	
		}
	}
	GameObject ReplaceBlockInternal(GameObject refBlock, GameObject oldBlock, GameObject newBlock) {
		if(refBlock == oldBlock) {
			return newBlock;	
		}
		return refBlock;
	}

	/// <summary>
	/// With ResetRotation true, the cube references are cleared and ResetCar re-gathers the track
	/// and restarts sounds. With false, the car keeps its cubes and place, and only its drive, fuel
	/// and halt state are reset.
	/// </summary>
	public void Reset(bool ResetRotation = true) {
		ForceAITrackReset();

		Drive = Crashed = OutOfFuel = HaltCar = HaltCarLatch = false;
		if (ResetRotation) {
			PreviousCube = null;
			CurrentCube = null;
		}
		
		Speed = mInitialCarSpeed;
		Fuel = mUIFuel = 100.0f;
		mCarVelocityModifier = 1.0f;
		mCarRotationModifier = 0;
		mCarRotationDir = 0;

		if(ResetRotation) {
			ResetCar(ResetRotation);
			AlignWithGround(true, 0.0f);
			FrontLeftWheel.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
			FrontRightWheel.transform.localRotation = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
		}
		
		AlignWithGround(true, 0.0f);
		// Starting LastPosition here keeps the first frame's movement, fuel drain and trigger
		// sweep at zero.
		LastPosition = CarTransform.position;
		// Forces Route_FindInitialStartingCube to pick a starting route again on the next frame.
		CurrentRoute = -1;
	}

	void ResetCar(bool ResetRotation = true) {
		if (ResetRotation) {
			mTargetSplinePoints.Clear();
			AI_PATH.ClearVisualRoute();
		}
		
		// CarTransform is first assigned here; AlignWithGround and the movement code read it.
		CarTransform = transform;

		if(!Track) {
			return;
		}

		if (ResetRotation) {
			// Get the actual track now... (Events)
			TrackList.Clear();
			mTargetSplinePoints.Clear();
			GenerateTrackList();
		}
		
		if(mCrashedPrefab != null) {
			// Removes the wreck spawned by UpdateMisc so that a new crash can spawn a fresh one.
			Destroy(mCrashedPrefab);
			mCrashedPrefab = null;
		}
		
		if(EngineSfx) {
			EngineSfx.Play();
		}
		
		if(TerrainSfx) {
			TerrainSfx.Play();
		}

		// MoveCar needs a cube to place the car on; Reset clears CurrentCube before calling here
		// with ResetRotation true.
		if(CurrentCube == null)
			return;

		MoveCar(true);
	}
	
	void UpdateBob() {
		try {
			// Runs before the pause and crash checks, so a latched halt keeps slowing and spinning
			// even while the board is paused.
			UpdateSpecial ();
			if(Track == null) {
				return;
			}

			if(OutOfFuel || Crashed) {
				return;
			}

			// In the tutorial the planned path is still refreshed while paused, so the path shown
			// keeps up with the player's block moves.
			if (Application.loadedLevelName == "Tutorial" && Track.Paused) {
				UpdateVisualRoute();
			}

			if(!Track.Initialised || Track.Paused) {
				return;
			}

			// The path is rebuilt before moving, so MoveCar and the route choices use this frame's
			// block layout.
			mTargetSplinePoints.Clear();
			UpdateVisualRoute();

			if(Drive && !IsHalted) {
				// CheckTriggers sweeps from LastPosition to the new position, so it must follow
				// MoveCar and come before LastPosition is updated below.
				MoveCar(false);
				CheckTriggers();
			} else {
				// A stopped car is still kept on the ground, for blocks that move under it.
				AlignWithGround(false, 0.0f);
			}

			UpdateCarSFX();
			UpdateCarParticles();
			UpdateFuel();
			UpdateMisc();
			
			// Sound, particles and fuel above all measure this frame's movement against
			// LastPosition, so it is updated last.
			LastPosition = CarTransform.position;
		}catch(System.Exception e) {
			Debug.LogError(e);
		}
	}
	
	void LateUpdate() {
		try {
			UpdateBob();
			
			if(Crashed || OutOfFuel) {
				return;
			}
			
			// Applied after UpdateBob, so the rebuilt list and re-picked CurrentCube take effect
			// on the next frame.
			if(mRefreshTrack) {
				// Get the actual track now... (Events)
				TrackList.Clear();
				mTargetSplinePoints.Clear();
				GenerateTrackList();
				CurrentCube = FindCurrentTrackCube (CarTransform.position);
				mRefreshTrack = false;
			}
		}catch(System.Exception e) {
			Debug.LogError(e);
		}
	}
	
	/// <summary>
	/// Returns the route owning the single node nearest to srcPos across all routes. With nodes at
	/// distances 3 and 1 on route 0 and 2 on route 1, route 0 wins. Returns -1 when the block has
	/// no nodes.
	/// </summary>
	int FindCurrentCubeRoute(BlockTag pBlockTag, Vector3 srcPos) {
		int iRouteCount = pBlockTag.mRoutes.Length;
		int iChosenRoute = -1;
		float fNearest = float.MaxValue;
		for(int i = 0; i < iRouteCount; i++) {
			AI_Route pRoute = pBlockTag.mRoutes[i];
			// Find the route, where it starts.
			int iRouteSize = pRoute.AIRoute.Length;
			for(int ii = 0; ii < iRouteSize; ii++) {
				float dist = Vector3.Distance(pRoute.AIRoute[ii].transform.position, srcPos);
				if(dist < fNearest) {
					iChosenRoute = i;
					fNearest = dist;
				}
			}
		}
		
		return iChosenRoute;
	}
	
	/// <summary>
	/// Records the route as the block's choice and appends its nodes. If conPos matches the first
	/// node under Unity's approximate Vector3 equality, the nodes are appended last-to-first.
	/// </summary>
	void Route_AddRouteFromCubeToAIPath(GameObject pSrcBlock, int route, Vector3 conPos) {
		BlockTag pBlockTag = pSrcBlock.GetComponent<BlockTag>();
		if(pBlockTag) {
			pBlockTag.mChosenRoute = route;
			AI_Route pRoute = pBlockTag.mRoutes[route];
			int iRouteSize = pRoute.AIRoute.Length;
			
			if(conPos == pRoute.AIRoute[0].transform.position)	{
				for(int ii = iRouteSize - 1; ii != -1; ii--) {
					mTargetSplinePoints.Add(pRoute.AIRoute[ii].transform.position);
				}
			}else {
				for(int ii = 0; ii < iRouteSize; ii++) {
					mTargetSplinePoints.Add(pRoute.AIRoute[ii].transform.position);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Gives the first and last node positions of the route; both are zero when there is no
	/// BlockTag.
	/// </summary>
	void Route_GetConnecters(BlockTag pBlockTag, int pCurrentRoute, out Vector3 C1, out Vector3 C2) {
		C1 = Vector3.zero;
		C2 = Vector3.zero;
		
		if(!pBlockTag) {
			return;
		}
		
		AI_Route pRoute = pBlockTag.mRoutes[pCurrentRoute];
		if(!pRoute) {
			Debug.Log ("SHizznicks" + pCurrentRoute);
		}
		
		int iRouteSize = pRoute.AIRoute.Length;
		C1 = pRoute.AIRoute[0].transform.position;		
		C2 = pRoute.AIRoute[iRouteSize - 1].transform.position;
	}
	
	/// <summary>
	/// Looks at the four grid neighbours of srcCube for routes with a point within 1 unit of
	/// ActiveConnector. It picks one of those routes, sets its direction, and returns that
	/// neighbour. If none matches, it returns null with NextCubeIDX set to srcCube's index and the
	/// connector unchanged.
	/// </summary>
	GameObject Route_FindConnectedCube(GameObject srcCube, Vector3 ActiveConnector,out int NextCubeIDX, out int NextCubeRoute, out Vector3 NextConnectorPos) {
		// Find a possible cube on this connectors end.
		GameObject pNextCube = null;
		NextCubeIDX = -1;
		NextCubeRoute = -1;
		NextConnectorPos = Vector3.zero;
		int iNextCube = -1;
		if(srcCube == null) {
			return null;
		}
		
		// Find the block we're on, and check the 4 surrounding cubes for a possible connection.
		int iCurrentBlock = Track.GetBlockIndex(srcCube);
		
		// Board indices run in rows of 6, so 1 and -1 step sideways and 6 and -6 step a row.
		int[] Directions = {1, -1, 6, -6};
		List<int> RouteChoices = new List<int>();
		GameObject cEvalCube = null;
		
		for(int i = 0; i < Directions.Length; i++) {
			iNextCube = iCurrentBlock + Directions[i];

			// Make sure we're in the tracklist range, otherwise this try will stall on non existant GameObject
			if(iNextCube >= 0 && iNextCube < 36) {
				cEvalCube = Track.GetBlock(iNextCube);
				BlockTag pBlockTag =  cEvalCube.GetComponent<BlockTag>();
				if(pBlockTag) {
					// Check the routes to see if the route path is continuous.
					int RC =  pBlockTag.mRoutes.Length;
					for (int r = 0; r < RC; ++r) {
						// Get the closest point on each connector.
						Vector3 CP = pBlockTag.mRoutes[r].GetNearestPoint(ActiveConnector);
						float fDist = Vector3.Distance(CP, ActiveConnector);
						if(fDist < kAllowedDistanceBetweenSplines) {
							// If more than one neighbour matches, the last in the order +1, -1,
							// +6, -6 is kept.
							pNextCube = cEvalCube;
							NextCubeIDX = iNextCube;
							RouteChoices.Add(r);
						}
					}
				}
			}
		} 
		
		if(pNextCube != null) {
			BlockTag pBlockTag = pNextCube.GetComponent<BlockTag>();
			
			// Target routes preference should be overriden on a per route basis.
			int TargetRoute = pBlockTag.mChosenRoute;
			// A route remembered from earlier planning or driving is kept only if it still joins
			// this connector.
			if(TargetRoute != -1 && !RouteChoices.Contains(TargetRoute)) {
				// The route we remembered for some reason was invalid...
				TargetRoute = -1;
			}
			
			// Target route not picked yet...
			if(TargetRoute == -1) {
				int MaxChoices = RouteChoices.Count;
				
				// Random.Range with ints excludes the upper bound, so any collected choice can be
				// picked.
				int ChosenRoute = Random.Range(0, MaxChoices);
				// The co-driver always takes the first joining route, so the path it shows stays
				// the same from frame to frame.
				if(CoDriver) {
					ChosenRoute = 0;
					pBlockTag.mChosenRoute = ChosenRoute;
				}
				TargetRoute = RouteChoices[ChosenRoute];
				pBlockTag.mChosenRoute = TargetRoute;
			}
			NextCubeRoute = TargetRoute;
			AI_Route pNextRoute = pBlockTag.mRoutes[TargetRoute];
			// The route is driven in reverse when the connector is nearest its end node. The point
			// at placement 1.0 then becomes the connector the following search starts from.
			pNextRoute.InvertRoute = pNextRoute.IsNearestEndNode(ActiveConnector);
			NextConnectorPos = pNextRoute.GetNodePlacement(1.0f); 
		}else {
			// No neighbour joins: the index and connector stay on the current block so the caller
			// can see where the chain stopped.
			NextCubeIDX = iCurrentBlock;
			NextConnectorPos = ActiveConnector;
		}
		
		return pNextCube;
	}
	
	void DrawVisualRoute() {
		// Draw the actual visual path to point the direction....
		foreach(AI_Path.RouteData rData in AI_PATH.VisualRoute)
		{
			// Turns on the path markers for each cube and route recorded in AI_PATH.
			Track.VisualPathsOnCube(rData.iCubeID, rData.iRouteID, true);
		}
	}
	
	/// <summary>
	/// Turns off the markers recorded in AI_PATH and empties the list. Entries with -1 are skipped,
	/// and the list is emptied even if switching a marker off throws.
	/// </summary>
	public void ClearVisualRoute() {
		try {
			if(AI_PATH.VisualRoute.Count > 0) {
				foreach(AI_Path.RouteData rData in AI_PATH.VisualRoute)
				{
					if(rData.iCubeID != -1 && rData.iRouteID != -1) {
						Track.VisualPathsOnCube(rData.iCubeID, rData.iRouteID, false);
					}
				
			}
			AI_PATH.VisualRoute.Clear();
			}
		}catch(System.Exception){
			AI_PATH.VisualRoute.Clear();
		}
		
	}
	
	public void Route_FindInitialStartingCube() {
		bool isFirstValidCube = false;
		CurrentCube = null;
		// The starting cube is simply the board child nearest to the car.
		CurrentCube = FindCurrentTrackCube (CarTransform.position);
		
		if (CurrentCube == null) {
			Debug.Log ("No Current Cube");
			return;
		}
		

		BlockTag pBlockTag = CurrentCube.GetComponent<BlockTag>();
		if(pBlockTag) {
			// The starting route is chosen only while CurrentRoute is -1; on later frames the
			// current ActiveRoute and CurrentRoute are kept.
			if(CurrentRoute == -1)
			{
				// Only do this when we don't have a route... IE - Starting route.
				// Find the current cube route...
				CurrentRoute = FindCurrentCubeRoute(pBlockTag, CarTransform.position);
				ActiveRoute = pBlockTag.mRoutes[CurrentRoute];
				
				// Before driving starts, the starting route is run in reverse, and this pick is
				// marked as the first one for the retry below.
				if(!Drive) {
					ActiveRoute.InvertRoute = true;
					isFirstValidCube = true;
				}
				
			}
		}
		
		ActiveConnector = Vector3.zero;
		if(ActiveRoute != null) {
			ActiveConnector = ActiveRoute.GetNodePlacement(1.0f);
		} else {
			return;
		}
		
		// Vector3.zero stands for no connector, so planning stops here.
		if(ActiveConnector == Vector3.zero) {
			return;
		}
		
		Route_AddRouteFromCubeToAIPath(CurrentCube, CurrentRoute, ActiveConnector);
		
		// Obtain the next route or a possible intersection?
		iNextCube = -1;
		iNextCubeRoute = -1;
		vNextConPos = Vector3.zero;
		NextCube = Route_FindConnectedCube(CurrentCube, ActiveConnector, 
		                                   out iNextCube, out iNextCubeRoute, out vNextConPos);
		
		if(NextCube != null) {
			AI_PATH.AddVisualRoute(iNextCube, iNextCubeRoute);
			
			
			// If it's a new connector... make sure we init the new route...
			Route_AddRouteFromCubeToAIPath(NextCube, iNextCubeRoute, vNextConPos);
			iMaxRoute++;
		} else {
			// We got a bad route, no breadcrumb found / continue....
			if(isFirstValidCube) {
				GameObject RotaCube = Track.GetBlock(4, 3);
				RacerEvents pEvents = null;
				pEvents = RotaCube.GetComponentInChildren<RacerEvents>();
				if(pEvents) {
					pEvents.HumanTouch = false;
					pEvents.Action = RacerEvents.Actions.RotateBlock;
					pEvents.HandleEvent();
				}
				Route_FindInitialStartingCube();
			}
		}
	}
	
	/// <summary>
	/// Gathers only BoardRoot's direct children, in sibling order.
	/// </summary>
	void GenerateTrackList() {
		TrackList.Clear();
		int ChildCount = BoardRoot.transform.childCount;
		if(ChildCount == 0) {
			return;
		}
		
		for(int i = 0; i < ChildCount; i++) {
			GameObject Child = BoardRoot.transform.GetChild(i).gameObject;
			TrackList.Add(Child);
		}
	}
	
	GameObject FindCurrentTrackCube(Vector3 srcPosition) {
		return FindCurrentTrackCube(srcPosition, null);
	}

	/// <summary>
	/// Linear search for the nearest board child. MoveCar passes the cube it is leaving as exclude,
	/// so the car moves on to another cube. Null entries are skipped, and null is returned if
	/// nothing is left.
	/// </summary>
	GameObject FindCurrentTrackCube(Vector3 srcPosition, GameObject exclude) {
		float NearestDist = float.MaxValue;
		int RetIDX = -1;
		
		for(int i = 0; i < TrackList.Count; i++) {
			if(TrackList[i] == exclude) {
				continue;
			}
			
			if(TrackList[i] == null) {
				continue;
			}
			
			float fSrcDist = Vector3.Distance(srcPosition, TrackList[i].transform.position);
			if(fSrcDist < NearestDist) {
				NearestDist = fSrcDist;
				RetIDX = i;
			}
		}
		
		if(RetIDX == -1) {
			return null;
		}
		return TrackList[RetIDX];
	}
	
	/// <summary>
	/// Builds the same chain of routes as UpdateVisualRoute, up to RouteCubeLookAhead cubes past
	/// NextCube, but records no path markers and has no demo handling.
	/// </summary>
	void GenerateBestRoute() {
		// Clear out what we have...
		iMaxRoute = 0;
		Route_FindInitialStartingCube();
		
		GameObject pLastCube = NextCube;
		Vector3 LastConnectorPos = vNextConPos;
		
		if(pLastCube != null) {
			for(int i = 0; i < RouteCubeLookAhead; i++) {
				Vector3 OutConnector = Vector3.zero;
				pLastCube = Route_FindConnectedCube(pLastCube, LastConnectorPos,
				                                    out iNextCube, out iNextCubeRoute, out OutConnector);
				if(pLastCube != null) {
					Route_AddRouteFromCubeToAIPath(pLastCube, iNextCubeRoute, OutConnector);
					iMaxRoute++;
					LastConnectorPos = OutConnector;
				}else {
					// Failed to intersect.
					break;
				}
			}
		}
	}
	/// <summary>
	/// Replans the path each frame: it clears the markers, finds the starting cube and route, then
	/// chains up to RouteCubeLookAhead more cubes. In demo mode a break in the chain makes the car
	/// rotate a nearby block so that a way on can appear.
	/// </summary>
	public void UpdateVisualRoute() {
		Vector3 OutConnector = Vector3.zero;
		
		ClearVisualRoute();
		
		iMaxRoute = 0;
		Route_FindInitialStartingCube();
		
		if (CurrentCube == null) {
			return;
		}

		if(ActiveConnector == Vector3.zero) {
			return;
		}
		
		GameObject pLastCube = NextCube;
		Vector3 LastConnectorPos = vNextConPos;
		
		int[] pDirections = {1, -1, 6, -6};
		
		if(pLastCube != null) {
			for(int i = 0; i < RouteCubeLookAhead; i++) {
				OutConnector = Vector3.zero;
				pLastCube = Route_FindConnectedCube(pLastCube, LastConnectorPos,
				                                    out iNextCube, out iNextCubeRoute, out OutConnector);
				if(pLastCube != null) {
					// Add the new breadcrumb (visual route)
					// Then add the actual route.
					// Make sure we don't add routes that are not valid.
					try {
						AI_PATH.AddVisualRoute(iNextCube, iNextCubeRoute);
						Route_AddRouteFromCubeToAIPath(pLastCube, iNextCubeRoute, OutConnector);
						iMaxRoute++;
						LastConnectorPos = OutConnector;
					}catch(System.Exception ex) {
						Debug.Log("COCK + " + ex);
						return;
					}
				}else {
					// ADDITIONAL DEMO MODE CODE THAT NEEDS TO BE USED BY SINGLE PLAYER ALSO.
					if(DemoMode) {
						// After a failed search iNextCube holds the index of the last cube the
						// chain reached.
						GameObject CurrentBlock = Track.GetBlock(iNextCube);
						
						// Find the nearest cube to the connector...
						float fNearest = float.MaxValue;
						int ClosestBlockIDX = -1;
						// 2nd Nearest Rotate Block...
						for(int ii = 0; ii < pDirections.Length; ii++) {
							int ECubeIDX = iNextCube + pDirections[ii];
							if(ECubeIDX >= 0 && ECubeIDX < 36) {
								GameObject pCube = Track.GetBlock(ECubeIDX);
								float fDist = Vector3.Distance(pCube.transform.position, OutConnector);
								if(fDist < fNearest) {
									fNearest = fDist;
									ClosestBlockIDX = ECubeIDX;
								}
							}
						}
						if(ClosestBlockIDX != -1) {
							bool AllowLast = false;
							if(iLastRotateBlock == ClosestBlockIDX) {
								iLastRotateBloclCount++;
								// The same block chosen six frames running (count above 4) means
								// rotating it is not helping, so the dead-end cube itself is
								// rotated instead.
								if(iLastRotateBloclCount > 4) {
									// Try and find another block.
									AllowLast = true;
								}
							} else {
								iLastRotateBlock = ClosestBlockIDX;
								iLastRotateBloclCount = 0;
							}
							// 2nd BEST
							GameObject RotaCube = Track.GetBlock(ClosestBlockIDX);
							// Looks like the block we just came from has all routes used up....
							RacerEvents pEvents = null;
							if(AllowLast) {
								pEvents = CurrentBlock.GetComponentInChildren<RacerEvents>();
							}else {
								pEvents = RotaCube.GetComponentInChildren<RacerEvents>();
							}
							if(pEvents) {
								pEvents.HumanTouch = false;
								pEvents.Action = RacerEvents.Actions.RotateBlock;
								pEvents.HandleEvent();
							}
							NextCube = RotaCube;
						}
					}
					break;
				}
			}
		} else {
			return;
		}
		
		// Only the co-driver shows the planned path; the markers were cleared at the top of this
		// method.
		if(CoDriver) {
			DrawVisualRoute();
		}

	}
	
	void UpdateCarAnimation() {
		if(Crashed || OutOfFuel || IsHalted) {
			CarAnim.Stop();
		}
	}
	
	void UpdateCarSFX() {
		// UpdateBob returns early once a crash or empty tank is set, so this branch runs on the
		// frame MoveCar sets Crashed.
		if(Crashed || OutOfFuel) {
			EngineSfx.Stop();
			TerrainSfx.Stop();
			if(SplutterSfx != null) {
				SplutterSfx.Stop();
			}
			return;
		}
		
		// Add modifiers for the engine speed.
		float SpeedInc = (Speed - 30.0f) / 60.0f;
		float VelocityMagnitude = (LastPosition - CarTransform.position).magnitude;
		
		if(TerrainSfx != null) {
			// Pitch runs from 0.5 when halted to 1 + SpeedInc*0.3 at full speed factor: 1.15 at
			// Speed 60.
			TerrainSfx.pitch = 1.0f + Mathf.Lerp(-0.5f, SpeedInc * 0.3f, mCarVelocityModifier);
			// Surface noise is silenced while the body is above height 10, and muted when the car
			// did not move this frame.
			TerrainSfx.volume = CarBody.transform.position.y > 10.0f ? 0.0f : 1.0f;
			TerrainSfx.mute = VelocityMagnitude == 0.0f;
		}
		if(EngineSfx != null) {
			// Height above 7.5 raises the engine pitch: a body at y 17.5 adds 0.5 to SpeedInc.
			float HeightDiff = Mathf.Max(0.0f, CarBody.transform.position.y - 7.5f) / kCarRayStartAdjust;
			SpeedInc += HeightDiff;
			EngineSfx.pitch = 1.0f + Mathf.Lerp(-0.5f, SpeedInc * 0.5f, mCarVelocityModifier);
		}
	}
	
	void UpdateCarParticles() {
		// Adjust to the speed of the car for car emittance.
		float VelocityMagnitude = (LastPosition - CarTransform.position).magnitude;
		// Particle lifetime follows this frame's movement: with minEnergy 1 and 0.4 units moved,
		// maxEnergy becomes 0.2, or 0.8 while spinning.
		foreach(ParticleEmitter Emittor in MovementEmitters) {
			Emittor.emit = VelocityMagnitude > 0.0f;
			if(mCarRotationDir != 0) {
				Emittor.maxEnergy = Emittor.minEnergy * kSkidParticleMultipler;
			} else {
				Emittor.maxEnergy = Emittor.minEnergy;
			}
			Emittor.maxEnergy *= VelocityMagnitude * kParticleVelocityControl;
		}
		ExhaustEmitter.emit = !(Crashed || OutOfFuel);
	}
	
	void SetActiveRecurse(GameObject ToggleGameObject, bool state)  {
		// Switches the object and every descendant, so the alarm shows whatever active state its
		// children were in before.
		ToggleGameObject.SetActive(state);
		
		foreach(Transform t  in ToggleGameObject.transform) {
			if(t.transform.childCount > 0) {
				SetActiveRecurse(t.gameObject, state);
			}
			t.gameObject.SetActive(state);
		}
	}

	public void UpdateSpecial() {
		// The latch sets on the first frame HaltCar is seen and stays set.
		if (HaltCar && !HaltCarLatch) {
			HaltCarLatch = true;
		}
		
		if(HaltCarLatch) {
			// Reduce the car velocity 
			mCarVelocityModifier -= Time.deltaTime * 1.0f;
			mCarVelocityModifier = Mathf.Clamp(mCarVelocityModifier, 0.0f, 1.0f);

			if(mCarRotationDir == 0) {
				// A random spin direction is chosen once per halt and kept.
				mCarRotationDir = (Random.Range(0, 2) == 0) ? -1: 1;
			}
			
			// Spin grows 1 per second; MoveCar multiplies it by 90, so one second adds a 90 degree
			// turn to the look point.
			mCarRotationModifier += ((mCarRotationDir < 0) ? -1.0f : 1.0f) * Time.deltaTime; 
			mCarRotationModifier = Mathf.Clamp(mCarRotationModifier, -90.0f, 90.0f);
		}
	}
	
	void UpdateFuel() {
		// Drain the car fuel based on it's travel distance + velocity.
		float VelocityMagnitude = (LastPosition - CarTransform.position).magnitude;
		// A car moving 0.4 units in a frame is billed 1.2, so it burns 0.012 fuel that frame.
		VelocityMagnitude = (VelocityMagnitude > 0) ? Mathf.Max(VelocityMagnitude, kMinFuelVelocity) : 0.0f;
		float FuelConsumed = VelocityMagnitude * kFuelVelocityModifier;
		Fuel = Mathf.Clamp(Fuel - FuelConsumed, 0, 100.0f);
		
		// The displayed fuel chases the real value at kFuelAnimateSpeed units per second, and
		// snaps to it once within one step.
		float FuelDelta = kFuelAnimateSpeed * Time.deltaTime;
		if(Mathf.Abs(Fuel - mUIFuel) < FuelDelta) {
			mUIFuel = Fuel;
		} else if(mUIFuel > Fuel) {
			mUIFuel -= FuelDelta;
		} else if(mUIFuel < Fuel) {
			mUIFuel += FuelDelta;
		}
		mUIFuel = Mathf.Clamp(mUIFuel, 0.0f, 100.0f);
		
		// Adjust the guage...
		if(mFuelGuage != null) {
			// Maps 0 to 100 fuel onto -mFuelAngle to +mFuelAngle: with a 60 degree half-swing, 50
			// fuel gives 0 degrees.
			float GuageRotation = -mFuelAngle + ((mUIFuel / 100) * (mFuelAngle * 2));
			mFuelGuage.transform.rotation = Quaternion.Euler(0, 0, GuageRotation);
		}

		// Check for fuel guage flicker...
		if(mUIFuel < fFuelPercentageLeftAlarm) {
			if(FuelAlarmObj != null) {
				if(!FuelAlarmObj.activeSelf) {
					SetActiveRecurse(FuelAlarmObj.gameObject, true);
				}
			}
		} else {
			if(FuelAlarmObj != null) {
				if(FuelAlarmObj.activeSelf) {
					SetActiveRecurse(FuelAlarmObj.gameObject, false);
				}
			}
		}
		
		// Force the car to a stop at some point...
		if(mUIFuel <= kFuelSplutterMark) {
			// At the splutter mark the speed factor shrinks with fuel: 1.25 fuel gives 0.5, with a
			// floor of 0.01 so the car never fully halts here.
			mCarVelocityModifier = Mathf.Clamp(mUIFuel / kFuelSplutterMark, kMinFuelVelocityModifier, 1.0f);
			if(!OutOfFuel && SplutterSfx != null && !SplutterSfx.isPlaying) {
				SplutterSfx.Play();
			}
		}
		
		// The clamp and snap above let the displayed fuel reach exactly 0; UpdateBob then stops
		// updating this car.
		if(mUIFuel == 0)
		{
			OutOfFuel = true;
		}
	}
	
	void UpdateMisc() {
		// Update the objects that are used for when the car has crashed (Boxes)
		RacerBoard.ShowGameObject(CrashedToggleObj, Crashed);
		
		// Hack hide the car.
		bool Hide = HideCarOnCrash ? !Crashed : true;
		RacerBoard.ShowGameObject(CarBodyModel, Hide);
		RacerBoard.ShowGameObject(Shadow, Hide);
		RacerBoard.ShowGameObject(FrontLeftWheel, Hide);
		RacerBoard.ShowGameObject(FrontRightWheel, Hide);
		RacerBoard.ShowGameObject(RearLeftWheel, Hide);
		RacerBoard.ShowGameObject(RearRightWheel, Hide);
		
		// Spawns one wreck per crash at the body's pose, parented to this object; ResetCar
		// destroys it.
		if(Crashed && CrashedPrefab != null && mCrashedPrefab == null) {
			Vector3 Pos = CarBodyTransform.position;
			Quaternion Rot = CarBodyTransform.rotation;
			mCrashedPrefab = (GameObject)GameObject.Instantiate(CrashedPrefab, Pos, Rot);
			mCrashedPrefab.transform.parent = this.transform;
			
			// Fix the name..
			mCrashedPrefab.name = mCrashedPrefab.name.Replace("(Clone)", string.Empty);
		}
	}
	
	// Need to move the vehicle, and alight it to the floor... Also need to animate the tires, and handle turning.
	void MoveCar(bool reset) {
		float SpeedInc = (Speed - 30.0f) / 60.0f;
		float CurrentCarSpeed = reset ? 0.0f : Speed;
		float Time2 = reset ? 0.0f : Speed / kSpeedInDivider;
		
		SpeedInc *= mCarVelocityModifier;
		CurrentCarSpeed *= mCarVelocityModifier;
		Time2 *= mCarVelocityModifier; 
		
		// Allow the AI take over if there is no current path, and the tracklist is done.
		bool WayPointComplete = false;
		Vector3 PossiblyHeading = Vector3.zero;
		while(!WayPointComplete) {
			// Height is dropped so the route checks use only the car's ground position.
			Vector3 CarPositionUnit = new Vector3(CarTransform.position.x, 0, CarTransform.position.z);
			if(ActiveRoute == null) {
				// Pick a random route of the current block...
				List<int> RouteChoices = new List<int>();
				BlockTag pBlockTag = CurrentCube.GetComponent<BlockTag>();
				
				// Pick a random route that has an aligned boundary...
				int MaxRoutes = pBlockTag.mRoutes.Length;
				int RealChoices = 0;
				bool[] LegalRoute = new bool[MaxRoutes];
				for(int i = 0; i < MaxRoutes; i++) {
					Vector3 OutConnector = pBlockTag.mRoutes[i].GetNearestPoint(CarPositionUnit);
					// On reset every route is allowed, because the car may not sit on a spline
					// yet.
					if(!reset) {
						if(!((OutConnector - (CarPositionUnit)).magnitude < kAllowedDistanceBetweenSplines)) {
							continue;
						}
					}
					LegalRoute[i] = true;
					RealChoices++;
					RouteChoices.Add(i);
				}
				
				// If no route on the cube lies within 1 unit of the car, the car crashes. The halt
				// latch suppresses the crash, and the halting car stays where it is. On reset every
				// route is allowed, because the car may not be on a spline yet.
				if(RealChoices == 0 && HaltCarLatch) {
					return;
				}
				if(RealChoices == 0 && !HaltCarLatch) {
					// BAIL OUT LOGIC
					Crashed = true;
					break;
				}
				
				while(ActiveRoute == null) {
					int MaxChoices = RouteChoices.Count;
					
					int ChosenRoute = Random.Range(0, MaxChoices);
					// The co-driver and demo car follow the route chosen by planning. They keep
					// the direction Route_FindConnectedCube set on it.
					if(CoDriver || DemoMode) {
						ChosenRoute = pBlockTag.mChosenRoute;
						ActiveRoute = pBlockTag.mRoutes[ChosenRoute];
					} else {
						int RouteChoice = RouteChoices[ChosenRoute];
						
						ActiveRoute = pBlockTag.mRoutes[RouteChoice];
						// Find whether or not we should drive in reverse on this route...
						ActiveRoute.InvertRoute = ActiveRoute.IsNearestEndNode(CarPositionUnit);
					}
				}
			}
			
			// Move along the route; any remaining distance carries over onto the next cube.
			CarTransform.position = ActiveRoute.MovePointAlongPath(CarPositionUnit, ref Time2, out PossiblyHeading);
			// Leftover distance means the route end was passed: the car moves to the nearest other
			// cube and clears its route. The old block's choice is reset so planning can choose
			// again there, and the loop spends the rest of the distance.
			if(Time2 > 0.0f) {
				// Record the previous cube...
				PreviousCube = CurrentCube;
				CurrentCube = FindCurrentTrackCube (CarPositionUnit, CurrentCube);
				ActiveRoute = null;
				
				// Reset the previous cube's chosen route...
				PreviousCube.GetComponent<BlockTag>().mChosenRoute = -1;
				CubeChanged();
			}else {
				WayPointComplete = true;	
			}
		}
		
		// Normal Bobbing during drive...
		if(!Crashed && !OutOfFuel) {
			// The point 40 units ahead along the route sets the heading.
			float LookDistance = kLookAheadAmount;
			Vector3 LookPos;
			ActiveRoute.MovePointAlongPath(CarTransform.position, ref LookDistance, out LookPos);
			
			// Adjustment at low speeds
			float RealLookLerp = kLookLerpMin + (SpeedInc * (kLookLerpMax - kLookLerpMin));
			float LookLerp = reset ? 1.0f : RealLookLerp;

			// Adjust the look position to allow for rotation steering
			if(mCarRotationDir != 0) {
				LookPos = Quaternion.AngleAxis(-mCarRotationModifier * 90.0f, Vector3.up) * LookPos;
			}
			CarTransform.rotation = Quaternion.Slerp(CarTransform.rotation, Quaternion.LookRotation(LookPos), LookLerp);
			
			// Get the wheels to point in the direction they would be heading.		
			// Also add some adjustment to have the wheels lag a bit as the car turns...
			Vector3 L1 = ActiveRoute.GetNodePlacement(1.0f);
			Vector3 L2 = L1 - CarTransform.position;
			float SteerLerp = reset ? 1.0f : kSteerLerp;
			
			Quaternion Towards = Quaternion.FromToRotation(PossiblyHeading, L2);
			Quaternion LerpOrientation = Quaternion.Slerp(mLastWheelOrientation, Towards, SteerLerp);
			mLastWheelOrientation = LerpOrientation;
			
			float YawDifference = Mathf.Abs(mLastWheelOrientation.eulerAngles.y - Towards.eulerAngles.y);
			// Skid sound needs a yaw gap over 8 degrees, SpeedInc above 0.5 (Speed above 60 at
			// full speed factor), and a 1 in 5 chance each frame.
			if(YawDifference > 8.0f && !WheelSfx.isPlaying && Random.Range(0, 5) == 0 && SpeedInc > 0.5f) {
				WheelSfx.Play();
			}
			
			FrontLeftWheel.transform.localRotation = LerpOrientation;
			FrontRightWheel.transform.localRotation = LerpOrientation;
			
			// The wheels are set to a fresh base rotation each frame and the spin below is applied
			// on top, so it does not pile up.
			RearLeftWheel.transform.localRotation = new Quaternion(0, 0, 0, 1);
			RearRightWheel.transform.localRotation = new Quaternion(0, 0, 0, 1);
			
			// Spin is 9 degrees per second for each unit of speed, wrapped to 0–360: Speed 60 at
			// 60 frames per second turns 9 degrees a frame.
			mWheelRotation = Mathf.Repeat(mWheelRotation + (Time.deltaTime * CurrentCarSpeed * 540.0f / 60.0f), 360);
			
			FrontLeftWheel.transform.Rotate (Vector3.forward, mWheelRotation);
			FrontRightWheel.transform.Rotate (Vector3.forward, mWheelRotation);
			RearLeftWheel.transform.Rotate (Vector3.forward, mWheelRotation);
			RearRightWheel.transform.Rotate (Vector3.forward, mWheelRotation);
			
			AlignWithGround(reset, SpeedInc);
			AlignLightsWithGround(reset, SpeedInc);
		}
	}

	/// <summary>
	/// Places the two lights on the path surface 40 units to the body's left, 6 ahead and 6 behind.
	/// Each is cast down from 40 above and raised 2, tilted halfway toward the surface normal, and
	/// turned to the car's yaw plus 90. Returns false, moving nothing, while Lightleft is inactive.
	/// </summary>
	bool AlignLightsWithGround(bool reset, float speedUnit) {
		if (!Lightleft.activeSelf) {
			return false;
		}

		Transform CT = CarBodyTransform;
		Vector3 CP = CarTransform.position;
		Vector3 KLP = CP + (-CT.right * 40.0f);
		Vector3 BLP = KLP + CT.forward * 6;
		Vector3 LLP = KLP + -CT.forward * 6;
		
		Vector3 BaseLightPosition = BLP;
		Vector3 LagLightPosition = LLP;
		
		RaycastHit hit;
		if(Physics.Raycast(BaseLightPosition + Vector3.up * 40.0f,
		                   -Vector3.up, out hit, 40.0f, 1 << LayerMask.NameToLayer("Path"))) {
			if(Lightleft != null) {
				var lOldPos = Lightleft.transform.position;
				Lightleft.transform.position = new Vector3(hit.point.x, hit.point.y + 2.0f, hit.point.z);
				Lightleft.transform.up = Vector3.Lerp(Lightleft.transform.up, hit.normal, 0.5f);
				float ResetOffsetY = reset ? 180.0f : CarTransform.rotation.eulerAngles.y + 90;
				Lightleft.transform.Rotate(Vector3.up, ResetOffsetY);
			}
		}

		RaycastHit hitLag;
		if(Physics.Raycast(LagLightPosition + Vector3.up * 40.0f,
		                   -Vector3.up, out hitLag, 40.0f, 1 << LayerMask.NameToLayer("Path"))) {
			if(LightRight != null) {
				var lOldPos = LightRight.transform.position;
				LightRight.transform.position = new Vector3(hitLag.point.x, hitLag.point.y + 2.0f, hitLag.point.z);
				LightRight.transform.up = Vector3.Lerp(LightRight.transform.up, hitLag.normal, 0.5f);
				float ResetOffsetY = reset ? 180.0f : CarTransform.rotation.eulerAngles.y + 90;
				LightRight.transform.Rotate(Vector3.up, ResetOffsetY);
			}
		}

		return true;
	}
	
	/// <summary>
	/// Casts down from height 20 at the car's x and z, up to 200 units, against the Path layer. It
	/// then sets body height, tilt and shadow, and applies the yaw. On a miss the body loses its
	/// tilt and keeps its last height. Returns whether the ground was hit.
	/// </summary>
	public bool AlignWithGround(bool reset, float speedUnit) {
		Transform CT = CarBodyTransform;
		Vector3 CP = CarTransform.position;
		Vector3 KLP = new Vector3(CP.x, kCarRayStartAdjust, CP.z);
		float ResetOffsetY = reset ? 180.0f : CarTransform.rotation.eulerAngles.y + 90;
		
		bool RetV = false;
		RaycastHit hit;
		if(Physics.Raycast(KLP, -Vector3.up, out hit, kCarRayLength, 1 << LayerMask.NameToLayer("Path"))) {
			float UpSmoother = reset ? 1.0f : 0.6f;
			vGround = hit.point.y;
			CT.up = Vector3.Lerp(CT.up, hit.normal, UpSmoother);
			// Height rises with speed and with ground height: ground at 5 gives 5 at speedUnit 0
			// and 10 at speedUnit 0.5 or above.
			vPosition = vGround * (1.0f + (Mathf.Min(kMinVerticalSpeedUnit, speedUnit) * kMaxVerticalMulti));
			if(Shadow != null) {
				Shadow.transform.position = new Vector3(CP.x, hit.point.y + 1.25f, CP.z);
				Shadow.transform.up = Vector3.Lerp(Shadow.transform.up, hit.normal, UpSmoother);
				Shadow.transform.rotation = CT.rotation;
			}
			
			RetV = true;
		}
		
		if(!RetV) {
			CT.rotation = Quaternion.identity;
		}
		
		CT.position = new Vector3(CP.x, vPosition + vAdjust, CP.z);
		// The rotation so far carries only the surface tilt; this adds the car's yaw plus 90, or a
		// fixed 180 on reset.
		CT.Rotate(Vector3.up, ResetOffsetY);
		
		return RetV;
	}
	
	Transform CarBodyTransform {
		get {
			// Falls back to the car's own transform when no separate body is set.
			return CarBody != null ? CarBody.transform: CarTransform;
		}
	}
	
	// See if were passing a cube trigger event
	List<GameObject> mActiveTriggerObj = new List<GameObject>();
	/// <summary>
	/// Sweeps the segment moved this frame against layer 11. Newly hit objects get TriggerEnter on
	/// each TriggerAction component. Objects in the active list that this frame's sweep missed get
	/// TriggerExit. A trigger stays active only on frames whose segment crosses it.
	/// </summary>
	void CheckTriggers() {
		// Check the updated position so it's new boy...
		Vector3 ResultDir = CarTransform.position - LastPosition;
		Vector3 kCarScanDir = new Vector3(ResultDir.x, ResultDir.y, ResultDir.z);
		kCarScanDir.Normalize();
		
		// This is for triggers only.
		const int FilterValue = (1 << 11);
		// Raycast to find trigger boxes.
		RaycastHit[] hits = Physics.RaycastAll(LastPosition, kCarScanDir, (ResultDir).magnitude, FilterValue);
		List<GameObject> pNewTriggerList = new List<GameObject>();
		if(hits.Length > 0) {
			foreach(RaycastHit hit in hits) {
				GameObject pObj = hit.transform.gameObject;
				pNewTriggerList.Add(pObj);
				
				// Notify entered...
				if(!mActiveTriggerObj.Contains(pObj)) {
					Component[] Components = pObj.GetComponents(typeof(TriggerAction));
					foreach(Component Comp in Components) {
						(Comp as TriggerAction).TriggerEnter();
					}
					mActiveTriggerObj.Add(pObj);
				}
			}
		}

		// Iterates a copy, because objects are removed from mActiveTriggerObj inside the loop.
		List<GameObject> OldTriggerList = new List<GameObject>(mActiveTriggerObj);

		// Check for triggers exited...
		foreach(GameObject pObj in OldTriggerList) {
			if(!pNewTriggerList.Contains(pObj)) {
				// A destroyed trigger gets no exit call but is still removed from the list.
				if(pObj != null) {
					Component[] Components = pObj.GetComponents(typeof(TriggerAction));
					foreach(Component Comp in Components) {
						(Comp as TriggerAction).TriggerExit();
					}
				}
				mActiveTriggerObj.Remove(pObj);
			}
		}
	}
	
	/// <summary>
	/// Returns the object nearest to the car, keeping the first on a tie, or null for an empty
	/// array.
	/// </summary>
	public GameObject FindNearestObject(GameObject[] objs) {
		GameObject RetVal = null;
		float fCurrentNearest = float.MaxValue;
		foreach(GameObject pCheck in objs) {
			float dist = (CarTransform.position - pCheck.transform.position).magnitude;
			if(dist < fCurrentNearest) {
				RetVal = pCheck;
				fCurrentNearest = dist;
			}
		}
		return RetVal;
	}
}
