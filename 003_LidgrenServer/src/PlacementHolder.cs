/*
 * Builds one combined mesh per view level, once per object name, and shares it between all
 * PlacementHolder instances that have that name. Three child views stand for detail, mid and icon;
 * only the one chosen by idxToBeView is active. The first instance with a given name adds
 * CombineChildrenExtended to each view's second child, then its ProcessCache coroutine clones the
 * combined results under a shared holder object and stores their MeshFilters in static lists.
 * Later instances with the same name poll those lists until the entry is ready, then swap their
 * own child meshes for renderers that share the cached meshes and materials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlacementHolder : MonoBehaviour {

	/// <summary>
	/// The three level-of-detail roots. Each must have at least two children, because Awake and
	/// ProcessCache work on GetChild( 1 ).
	/// </summary>
	public GameObject viewDetail;
	public GameObject viewMid;
	public GameObject viewIcon;

	/// <summary>
	/// When false, the coroutine only polls cacheReady for an entry that another instance with the
	/// same name is building.
	/// </summary>
	bool isCreateCache;//purely for the first time cache instantiatiation
	/// <summary>
	/// Index into all five static lists. It stays valid until ClearCache replaces them.
	/// </summary>
	int cacheIdx;
	/// <summary>
	/// Set once this instance has either finished building its cache entry or applied one. It stops
	/// the ProcessCache loop and makes OnEnable only refresh the view.
	/// </summary>
	bool isCacheReady;
	/// <summary>
	/// True means nothing is left to store for that level: either it is already stored, or it had
	/// at most one MeshFilter and was never given a combiner.
	/// </summary>
	bool isCachedDetail;
	bool isCachedMid;
	bool isCachedFar;
	CombineChildrenExtended combinerDetail;
	CombineChildrenExtended combinerMid;
	CombineChildrenExtended combinerFar;

	#region cache
	/// <summary>
	/// Shared parent of all cloned combined meshes. It keeps them alive after the source views have
	/// been destroyed or replaced.
	/// </summary>
	public static GameObject cacheHolder = null;

	/// <summary>
	/// Five parallel lists: entry i in each belongs to the name cacheName[ i ]. A mesh array stays
	/// null when that level needed no combining.
	/// </summary>
	public static List< string > cacheName = new List< string >();
	public static List< bool > cacheReady = new List< bool >();
	public static List< MeshFilter[] > cachedCombinedDetail = new List< MeshFilter[] >();
	public static List< MeshFilter[] > cachedCombinedMid = new List< MeshFilter[] >();
	public static List< MeshFilter[] > cachedCombinedFar = new List< MeshFilter[] >();

	/// <summary>
	/// Destroys the holder along with every cloned mesh under it and starts over with empty lists.
	/// Indices handed out earlier no longer match any entry.
	/// </summary>
	public static void ClearCache()
	{
		if( cacheHolder != null )
			Destroy( cacheHolder );
	
		cacheHolder = null;

		cacheName = new List< string >();
		cacheReady = new List< bool >();
		cachedCombinedDetail = new List< MeshFilter[] >();
		cachedCombinedMid = new List< MeshFilter[] >();
		cachedCombinedFar = new List< MeshFilter[] >();
	}

	/// <summary>
	/// Appends one slot to every list and returns its index. With two entries already present it
	/// returns 2. It does not check for duplicates; Awake does that through IndexOf before calling
	/// it.
	/// </summary>
	public static int CreateCache( string name )
	{
		if( cacheHolder == null )
		{
			cacheHolder = new GameObject( "Placement Holder cache" );
		}

		cacheName.Add( name );
		cacheReady.Add( false );
		cachedCombinedDetail.Add( null );
		cachedCombinedMid.Add( null );
		cachedCombinedFar.Add( null );

		return cacheName.Count - 1;
	}
	#endregion

	/// <summary>
	/// Starts at 0, so the detail view is shown by default.
	/// </summary>
	int _idxToBeView;
	public int idxToBeView
	{
		get
		{
			return _idxToBeView;
		}
		set
		{
			// Values outside 0..2 and unchanged values are ignored, so RefreshView runs only on a
			// real switch.
			if( _idxToBeView != value && value >= 0 && value <= 2 )
			{
				_idxToBeView = value;
				RefreshView();
			}
		}
	}

	public bool isOverriding = true;
	public bool cacheThis = true;

	void Awake()
	{
		if( cacheThis )
		{
			// GetComponentsInChildren skips inactive objects by default, so every descendant is
			// switched on first to make the filter counts complete. RefreshView later turns off
			// the unused views.
			ActivateRecursively( gameObject );

			//polling properties
			isCacheReady = false;
			// Assume each level needs nothing. A level is marked pending only when a combiner is
			// actually added to it.
			isCachedDetail = true;
			isCachedMid = true;
			isCachedFar = true;

			//cache polling properties
			cacheIdx = cacheName.IndexOf( transform.name );

			// IndexOf returns the first matching name, so every later instance with the same
			// transform name reuses that one entry.
			isCreateCache = ( cacheIdx == -1 );

			if( isCreateCache )
			{
				cacheIdx = CreateCache(	transform.name );

				//collect Detail
				Transform myTransform = viewDetail.transform.GetChild( 1 );
				// This count includes a MeshFilter on the child itself. For example, 3 filters get
				// a combiner, 1 only logs, and 0 leaves the level untouched.
				var filters = myTransform.gameObject.GetComponentsInChildren< MeshFilter >();

				// The combiner is set to remove its source objects once it finishes.
				if( filters.Length > 1 )
				{
					combinerDetail = myTransform.gameObject.AddComponent< CombineChildrenExtended >();
					combinerDetail.castShadow = false;
					combinerDetail.receiveShadow = false;
					combinerDetail.destroyAfterOptimized = true;

					isCachedDetail = false;
				}
				else if( filters.Length == 1 )
				{
					Debug.Log( "Optimized by not creating combine children on detailed " + transform.name );
				}

				//collect Mid
				myTransform = viewMid.transform.GetChild( 1 );
				filters = myTransform.gameObject.GetComponentsInChildren< MeshFilter >();

				if( filters.Length > 1 )
				{
					combinerMid = myTransform.gameObject.AddComponent< CombineChildrenExtended >();
					combinerMid.castShadow = false;
					combinerMid.receiveShadow = false;
					combinerMid.destroyAfterOptimized = true;

					isCachedMid = false;
				}
				else if( filters.Length == 1 )
				{
					Debug.Log( "Optimized by not creating combine children on detailed " + transform.name );
				}

				//collect Far
				myTransform = viewIcon.transform.GetChild( 1 );
				filters = myTransform.gameObject.GetComponentsInChildren< MeshFilter >();

				if( filters.Length > 1 )
				{
					combinerFar = myTransform.gameObject.AddComponent< CombineChildrenExtended >();
					combinerFar.castShadow = false;
					combinerFar.receiveShadow = false;
					combinerFar.destroyAfterOptimized = true;

					isCachedFar = false;
				}
				else if( filters.Length == 1 )
				{
					Debug.Log( "Optimized by not creating combine children on detailed " + transform.name );
				}

				//set default view
				RefreshView();
			}

			// Both the builder and the reader go through this coroutine; isCreateCache decides
			// which branch it takes.
			StartCoroutine( "ProcessCache" );
		}
	}

	/// <summary>
	/// Depth-first. A null argument falls back to this component's own object.
	/// </summary>
	void ActivateRecursively( GameObject go )
	{
		if( go == null )
			go = gameObject;

		go.SetActive( true );
		foreach( Transform t in go.transform )
		{
			ActivateRecursively( t.gameObject );
		}
	}

	/// <summary>
	/// Disabling a GameObject stops its coroutines, so an unfinished cache pass is restarted here.
	/// On the first activation this runs right after Awake, which means the coroutine Awake started
	/// is stopped and begun again.
	/// </summary>
	void OnEnable()
	{
		if( !isCacheReady )
		{
			if( cacheThis )
			{
				StopCoroutine( "ProcessCache" );
				StartCoroutine( "ProcessCache" );
			}
		}
		else
		{
			RefreshView();
		}
	}

	/// <summary>
	/// Exactly one view is left active. Any other index changes nothing.
	/// </summary>
	public void RefreshView()
	{
		if( idxToBeView == 0 )
		{
			viewDetail.SetActive( true );
			viewMid.SetActive( false );
			viewIcon.SetActive( false );
		}
		else if( idxToBeView == 1 )
		{
			viewDetail.SetActive( false );
			viewMid.SetActive( true );
			viewIcon.SetActive( false );
		}
		else if( idxToBeView == 2 )
		{
			viewDetail.SetActive( false );
			viewMid.SetActive( false );
			viewIcon.SetActive( true );
		}
	}

	/// <summary>
	/// Runs until isCacheReady is set, polling once per frame.
	/// </summary>
	IEnumerator ProcessCache()
	{
		// These three frames give the combiners added in Awake time to run before the loop checks
		// them.
		yield return null;
		yield return null;
		yield return null;

		// A reader whose entry is not ready yet does neither branch here; it only yields and
		// checks again next frame.
		while( !isCacheReady )
		{
			if( isCreateCache )//creating cache, slap the mesh filters onto scene and process the combine
			{
				//wait until the combine routine has completed
				if( !isCachedDetail && combinerDetail.processed )
				{
					// Waits one more frame after processed turns true, before the combined object
					// is copied.
					yield return null;

					//create clone of the initial result
					GameObject combinerClone = (GameObject)Instantiate( combinerDetail.gameObject );
					// Parenting the clone to the shared holder keeps it around when this
					// instance's own view is changed or destroyed.
					combinerClone.transform.parent = cacheHolder.transform;
					// Disabled so the clone does not combine a second time.
					combinerClone.GetComponent< CombineChildrenExtended >().enabled = false;

					//cache filters
					MeshFilter filter = combinerClone.GetComponent< MeshFilter >();
					
					// The result is kept either as one filter on the clone's root or as filters
					// spread over its descendants.
					if( filter == null )
					{
						cachedCombinedDetail[ cacheIdx ] = combinerClone.GetComponentsInChildren< MeshFilter >();
					}
					else
					{
						cachedCombinedDetail[ cacheIdx ] = new[]{ filter };
					}

					//disable renderer for all
					for( int i = 0; i < cachedCombinedDetail[ cacheIdx ].Length; i++ )
					{
						// The cached copies stay in the scene only as mesh sources and must not
						// draw.
						cachedCombinedDetail[ cacheIdx ][ i ].renderer.enabled = false;
					}

					isCachedDetail = true;
				}


				//wait until the combine routine has completed
				if( !isCachedMid && combinerMid.processed )
				{
					yield return null;

					//create clone of the initial result
					GameObject combinerClone = (GameObject)Instantiate( combinerMid.gameObject );
					combinerClone.transform.parent = cacheHolder.transform;
					combinerClone.GetComponent< CombineChildrenExtended >().enabled = false;

					//cache filters
					MeshFilter filter = combinerClone.GetComponent< MeshFilter >();
					
					if( filter == null )
					{
						cachedCombinedMid[ cacheIdx ] = combinerClone.GetComponentsInChildren< MeshFilter >();
					}
					else
					{
						cachedCombinedMid[ cacheIdx ] = new[]{ filter };
					}

					//disable renderer for all
					for( int i = 0; i < cachedCombinedMid[ cacheIdx ].Length; i++ )
					{
						cachedCombinedMid[ cacheIdx ][ i ].renderer.enabled = false;
					}

					isCachedMid = true;
				}

				//wait until the combine routine has completed
				if( !isCachedFar && combinerFar.processed )
				{
					yield return null;

					//create clone of the initial result
					GameObject combinerClone = (GameObject)Instantiate( combinerFar.gameObject );
					combinerClone.transform.parent = cacheHolder.transform;
					combinerClone.GetComponent< CombineChildrenExtended >().enabled = false;

					//cache filters
					MeshFilter filter = combinerClone.GetComponent< MeshFilter >();
					
					if( filter == null )
					{
						cachedCombinedFar[ cacheIdx ] = combinerClone.GetComponentsInChildren< MeshFilter >();
					}
					else
					{
						cachedCombinedFar[ cacheIdx ] = new[]{ filter };
					}

					//disable renderer for all
					for( int i = 0; i < cachedCombinedFar[ cacheIdx ].Length; i++ )
					{
						cachedCombinedFar[ cacheIdx ][ i ].renderer.enabled = false;
					}

					isCachedFar = true;
				}

				// The entry is published to other instances only once all three levels are done.
				// Levels that needed no combining count as done from the start.
				isCacheReady = isCachedDetail && isCachedMid && isCachedFar;

				if( isCacheReady )
				{
					cacheReady[ cacheIdx ] = true;
				}

				//refresh view that causes combiner to destroy
				RefreshView();
			}
			else if( cacheReady[ cacheIdx ] )//retrieving cache, use the cached mesh filters
			{
				//retrieve cache and subsequently destroy all descendant
				//add mesh filters from the cache ( direct copy )
				//subsequently disable all
				#region Detailed
				GameObject child = viewDetail.transform.GetChild( 1 ).gameObject;
				// The reader branch rebuilds each level under the view's second child, using the
				// same layout the builder cached.
				Transform myTransform = child.transform;
				MeshFilter[] filters = cachedCombinedDetail[ cacheIdx ];

				// Null means the builder found at most one filter for this level, so this instance
				// keeps its own original children.
				if( filters == null || filters.Length == 0 )
				{
				}
				else
				{
					//destroy all children
					Transform childTransform = child.transform;
					// Runs backwards over the children so that the indices still to be visited
					// stay valid while they are destroyed.
					for( int i = childTransform.childCount - 1; i >= 0; i-- )
					{
						Destroy( childTransform.GetChild( i ).gameObject );
					}


					//contains only 1, can assign as direct to the detail parent
					if( filters.Length == 1 )
					{
						// One cached mesh is placed straight on the child itself rather than on a
						// new object.
						MeshFilter filter = child.AddComponent< MeshFilter >();
						Renderer rend = child.AddComponent< MeshRenderer >();

						rend.enabled = true;

						// Only references are assigned, so every instance draws the same cached
						// mesh and material assets.
						filter.sharedMesh = filters[ 0 ].sharedMesh;
						rend.sharedMaterials = filters[ 0 ].renderer.sharedMaterials;
					}
					else if( filters.Length > 1 )
					{
						//for all cached filters
						for( int i = 0; i < filters.Length; i++ )
						{
							// Each cached filter gets its own child at zero local offset and
							// rotation, so it sits where the original content did.
							GameObject combined = new GameObject( "combined " + i + " (cached)" );
							combined.transform.parent = myTransform;
							combined.transform.localPosition = Vector3.zero;
							combined.transform.localRotation = Quaternion.identity;

							MeshFilter filter = combined.AddComponent< MeshFilter >();
							Renderer rend = combined.AddComponent< MeshRenderer >();

							rend.enabled = true;

							filter.sharedMesh = filters[ i ].sharedMesh;
							rend.sharedMaterials = filters[ i ].renderer.sharedMaterials;
						}
					}
				}
				#endregion


				#region Mid
				// Same steps as the detail level, applied to the mid view.
				child = viewMid.transform.GetChild( 1 ).gameObject;
				myTransform = child.transform;
				filters = cachedCombinedMid[ cacheIdx ];

				if( filters == null || filters.Length == 0 )
				{
				}
				else
				{
					//destroy all children
					Transform childTransform = child.transform;
					for( int i = childTransform.childCount - 1; i >= 0; i-- )
					{
						Destroy( childTransform.GetChild( i ).gameObject );
					}

					//contains only 1, can assign as direct to the detail parent
					if( filters.Length == 1 )
					{
						MeshFilter filter = child.AddComponent< MeshFilter >();
						Renderer rend = child.AddComponent< MeshRenderer >();

						rend.enabled = true;

						filter.sharedMesh = filters[ 0 ].sharedMesh;
						rend.sharedMaterials = filters[ 0 ].renderer.sharedMaterials;
					}
					else if( filters.Length > 1 )
					{
						//for all cached filters
						for( int i = 0; i < filters.Length; i++ )
						{
							GameObject combined = new GameObject( "combined " + i + " (cached)" );
							combined.transform.parent = myTransform;
							combined.transform.localPosition = Vector3.zero;
							combined.transform.localRotation = Quaternion.identity;

							MeshFilter filter = combined.AddComponent< MeshFilter >();
							Renderer rend = combined.AddComponent< MeshRenderer >();

							rend.enabled = true;

							filter.sharedMesh = filters[ i ].sharedMesh;
							rend.sharedMaterials = filters[ i ].renderer.sharedMaterials;
						}
					}
				}
				#endregion


				#region Far
				// Same steps again for the icon view.
				child = viewIcon.transform.GetChild( 1 ).gameObject;
				myTransform = child.transform;
				filters = cachedCombinedFar[ cacheIdx ];

				if( filters == null || filters.Length == 0 )
				{
				}
				else
				{
					//destroy all children
					Transform childTransform = child.transform;
					for( int i = childTransform.childCount - 1; i >= 0; i-- )
					{
						Destroy( childTransform.GetChild( i ).gameObject );
					}

					//contains only 1, can assign as direct to the detail parent
					if( filters.Length == 1 )
					{
						MeshFilter filter = child.AddComponent< MeshFilter >();
						Renderer rend = child.AddComponent< MeshRenderer >();

						rend.enabled = true;

						filter.sharedMesh = filters[ 0 ].sharedMesh;
						rend.sharedMaterials = filters[ 0 ].renderer.sharedMaterials;
					}
					else if( filters.Length > 1 )
					{
						//for all cached filters
						for( int i = 0; i < filters.Length; i++ )
						{
							GameObject combined = new GameObject( "combined " + i + " (cached)" );
							combined.transform.parent = myTransform;
							combined.transform.localPosition = Vector3.zero;
							combined.transform.localRotation = Quaternion.identity;
							
							MeshFilter filter = combined.AddComponent< MeshFilter >();
							Renderer rend = combined.AddComponent< MeshRenderer >();

							rend.enabled = true;

							filter.sharedMesh = filters[ i ].sharedMesh;
							rend.sharedMaterials = filters[ i ].renderer.sharedMaterials;
						}
					}
				}
				#endregion

				// The reader applies the cache in a single pass, so it is marked ready right away
				// and the loop ends.
				isCacheReady = true;
				RefreshView();
			}

			// Yields once per loop pass, so polling never blocks a frame.
			yield return null;
		}
	}
}
