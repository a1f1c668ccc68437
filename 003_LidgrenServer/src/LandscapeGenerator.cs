/*
 * Builds a 10 by 10 tile map of forest and mosaic land from Perlin noise. RandomizeMap only sets a
 * flag, and Update then samples the noise at an offset and turns tiles above mozaikPriority into
 * forest core. A map is rejected and regenerated on the next frame while its forest tile count or
 * cluster count is out of range. An accepted map has the forest tiles next to mosaic demoted to
 * forest edge, and FindCenter turns the core tile with the smallest summed distance to its cluster
 * into HCVA. LoadMap and LoadMapFromList fill the same tiles from stored data instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LandscapeGenerator : MonoBehaviour
{
	public const int LENGTH_X = 10;
	public const int LENGTH_Z = 10;
	public const int LENGTH_TOTAL = 100;

	public enum TypeTile
	{
		TILE_NULL = -1,
		TILE_MOZAIK,
		TILE_FOREST_EDGE,
		TILE_FOREST_CORE,
		TILE_HCVA,

		TILE_WET_LAND,
		TILE_PEAT_LAND,

		TILE_WATER_COMPANY,
		TILE_COAL_MINE,
	}

	/// <summary>
	/// One grid cell whose position holds the cell's x and z, with y reused as the height. Setting
	/// any neighbour type to MOZAIK while this tile is FOREST_CORE demotes it to FOREST_EDGE.
	/// </summary>
	public class Tile
	{
		public GameObject[] overrideTile;
		/// <summary>
		/// Forest cluster number assigned by CheckClusterForest; -1 means not yet assigned.
		/// </summary>
		public int idxCluster = -1;

		public bool isInvestable = true;
		public bool isPeatland = true;
		
		private Vector3 _position = new Vector3();
		private TypeTile _type = TypeTile.TILE_NULL;

		private TypeTile _typeAdjacentN = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentNE = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentE = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentSE = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentS = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentSW = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentW = TypeTile.TILE_NULL;
		private TypeTile _typeAdjacentNW = TypeTile.TILE_NULL;

		public Vector3 position 	{ get { return _position; } set { _position = value; } }

		public TypeTile type
		{
			get { return _type; }
			set { _type = value; }
		}


		public TypeTile typeAdjacentN
		{
			get { return _typeAdjacentN; }
			set 
			{
				_typeAdjacentN = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentNE
		{
			get { return _typeAdjacentNE; }
			set 
			{
				_typeAdjacentNE = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentE
		{
			get { return _typeAdjacentE; }
			set 
			{
				_typeAdjacentE = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentSE
		{
			get { return _typeAdjacentSE; }
			set 
			{
				_typeAdjacentSE = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentS
		{
			get { return _typeAdjacentS; }
			set 
			{
				_typeAdjacentS = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentSW
		{
			get { return _typeAdjacentSW; }
			set 
			{
				_typeAdjacentSW = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentW
		{
			get { return _typeAdjacentW; }
			set 
			{
				_typeAdjacentW = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}
		public TypeTile typeAdjacentNW
		{
			get { return _typeAdjacentNW; }
			set 
			{
				_typeAdjacentNW = value;
				if(type == TypeTile.TILE_FOREST_CORE && value == TypeTile.TILE_MOZAIK)
					type = TypeTile.TILE_FOREST_EDGE;
			}
		}

		/// <summary>
		/// isPeatland ends up false even though its field initializer is true, because the
		/// constructor runs after the initializers.
		/// </summary>
		public Tile(int x, int z)
		{
			_position.x = x;
			_position.z = z;
			isInvestable = true;
			isPeatland = false;
			this.overrideTile = new GameObject[0];
		}

		public void SetHeight(float height)
		{
			_position.y = height;
		}
	}

	private const float MAX_PRIORITY = 1f;
	private const float MIN_PRIORITY = 0f;
	private const float MAX_RANDOM = 1000f;
	private const float MIN_RANDOM = 0f;

	private const float DEF_MOZAIK_PRIORITY = .5f;
	private const float DEF_MOZAIK_PRIORITY_RANGE = .2f;
	public const int MIN_CLUSTER_FOREST = 1;
	/// <summary>
	/// With LENGTH_TOTAL at 100 and the default priority of 0.5, these give 70 and 30 forest tiles;
	/// Start narrows them using the actual mozaikPriority.
	/// </summary>
	private int maxTileForest = Mathf.RoundToInt(LENGTH_TOTAL * (1f - DEF_MOZAIK_PRIORITY) + 20f);
	private int minTileForest = Mathf.RoundToInt(LENGTH_TOTAL * (1f - DEF_MOZAIK_PRIORITY) - 20f);

	private const float DEF_SCALE = 6.5f;
	public const int CENTER_RANGE = 1;

	private float[][] distanceCount;
	private Vector3[] distanceMin;

	public float scale = DEF_SCALE;
	public int maxClusterForest = MIN_CLUSTER_FOREST;
	public float mozaikPriority = DEF_MOZAIK_PRIORITY;
	public float mozaikPriorityRange = DEF_MOZAIK_PRIORITY_RANGE;

	private Tile[][] _tiles;
	public Tile[][] tiles	{ get { return _tiles; } }

	private int _totalClusterForest;
	private int _totalTileForest;
	public float totalClusterForest	{ get { return _totalClusterForest; } }
	public float totalTileForest	{ get { return _totalTileForest; } }

	public bool refresh;
	public float random = -1f;

	void Start ()
	{
		// Clamps the allowed forest count to about plus or minus 20 around the expected share of
		// tiles above mozaikPriority, kept within 0 to 100 and within the defaults. For 0.7 the
		// centre is 30, giving a range of 30 to 50.
		minTileForest = Mathf.Max(Mathf.Max(Mathf.RoundToInt((1f - mozaikPriority) * 100f) - 20, 0), minTileForest);
		maxTileForest = Mathf.Min(Mathf.Min(Mathf.RoundToInt((1f - mozaikPriority) * 100f) + 20, 100), maxTileForest);

		// For a priority of 0.05 the centre is 95 and the clamps give 75 and 70, so this fallback
		// drops the defaults and sets the range to 75 to 100.
		if(minTileForest > maxTileForest || maxTileForest < minTileForest)
		{
			minTileForest = Mathf.Max(Mathf.RoundToInt((1f - mozaikPriority) * 100f) - 20, 0);
			maxTileForest = Mathf.Min(Mathf.RoundToInt((1f - mozaikPriority) * 100f) + 20, 100);
		}

		distanceMin = new Vector3[CENTER_RANGE];
		ResetDistanceMin();

		// Tiles are indexed [x][z]; distanceCount mirrors the grid for FindCenter.
		_tiles = new Tile[LENGTH_X][];
		distanceCount = new float[LENGTH_X][];
		for(int i=0; i < LENGTH_X; i++)
		{
			_tiles[i] = new Tile[LENGTH_Z];
			distanceCount[i] = new float[LENGTH_Z];

			for(int j=0; j < LENGTH_Z; j++)
			{
				_tiles[i][j] = new Tile(i, j);
				distanceCount[i][j] = 0f;
			}
		}
	}

	public void RandomizeMap()
	{
		RandomizeMap(-1f);
	}

	public void LoadMap(MapData mapData)
	{
		// Copies each stored tile's flags, override objects, type and height onto the matching
		// [i][j] tile; the override array is shared by reference, and x and z are unchanged.
		for(int i=0; i < mapData.data.Length; i++)
		{
			for(int j=0; j < mapData.data[i].tiles.Length; j++)
			{
				this._tiles[i][j].isInvestable	= mapData.data[i].tiles[j].isInvestable;
				this._tiles[i][j].isPeatland	= mapData.data[i].tiles[j].isPeatland;
				this._tiles[i][j].overrideTile	= mapData.data[i].tiles[j].overrideTile;
				this._tiles[i][j].type 			= mapData.data[i].tiles[j].tileType;
				Vector3 pos = this._tiles[i][j].position;
				pos.y = mapData.data[i].tiles[j].height;
				this._tiles[i][j].position = pos;
			}
		}
	}
	
	/// <summary>
	/// Records the noise offset and defers generation to the next Update; a negative value makes
	/// Update pick a random offset in [0, 1000).
	/// </summary>
	public void RandomizeMap(float randomNumber)
	{
		random = randomNumber;
		refresh = true;
	}
	
	void Update () 
	{
		if(refresh)
		{
			// Cleared before generating because GenerateTileMap sets it again to ask for a retry,
			// so each rejected attempt reruns on the following frame with a fresh offset.
			refresh = false;
			
			if(random < 0f)
				random = UnityEngine.Random.Range(MIN_RANDOM, MAX_RANDOM);
			
			GenerateTileMap();
			// Runs after every attempt, including one that GenerateTileMap has just rejected.
			FindCenter();
		}
	}

	#region Public Function
	public Tile GetTile(int x, int z)
	{
		return _tiles[x][z];
	}
	#endregion

	private void GenerateTileMap()
	{
		_totalTileForest = 0;
		for(int i=0; i < LENGTH_X; i++)
		{
			for(int j=0; j < LENGTH_Z; j++)
			{
				// The offset shifts the sample window and the scale stretches it, so neighbouring
				// tiles get similar values and forest forms patches; the noise value also becomes
				// the tile height.
				float perlin = Mathf.PerlinNoise(random + _tiles[i][j].position.x / scale, random + _tiles[i][j].position.z / scale);
				_tiles[i][j].SetHeight(perlin);
				_tiles[i][j].idxCluster = -1;

				if(perlin > mozaikPriority)
				{
					_tiles[i][j].type = TypeTile.TILE_FOREST_CORE;
					_totalTileForest ++;
				}
				else
					_tiles[i][j].type = TypeTile.TILE_MOZAIK;
			}
		}

		// Rejects a map whose forest tile count lies outside the range set in Start; 25 forest
		// tiles against a range of 30 to 70 triggers a new attempt.
		if(_totalTileForest < minTileForest || _totalTileForest > maxTileForest)
		{
			refresh = true;
			random = -1f;
		}
		else
		{
			CheckClusterForest();
			// With the default maxClusterForest of 1, only maps whose forest forms a single
			// cluster under this fill are accepted.
			if(_totalClusterForest < MIN_CLUSTER_FOREST || _totalClusterForest > maxClusterForest)
			{
				refresh = true;
				random = -1f;
			}
			else
				CheckBorder();
		}
	}

	/// <summary>
	/// Checks the eight neighbours of each mosaic tile, with bounds checks at the grid edges, and
	/// turns any forest core neighbour into forest edge; edge tiles keep their cluster number.
	/// </summary>
	private void CheckBorder()
	{
		for(int x=0; x < LENGTH_X; x++)
		{
			for(int z=0; z < LENGTH_Z; z++)
			{
				if(_tiles[x][z].type == TypeTile.TILE_MOZAIK)
				{
					if(z > 0)		CheckAdjacentTileBorder(x, z-1);
					if(z > 0 && x < (LENGTH_X-1))		CheckAdjacentTileBorder(x+1, z-1);
					if(x < (LENGTH_X-1))		CheckAdjacentTileBorder(x+1, z);
					if(z < (LENGTH_Z-1) && x < (LENGTH_X-1))		CheckAdjacentTileBorder(x+1, z+1);
					if(z < (LENGTH_Z-1))				CheckAdjacentTileBorder(x, z+1);
					if(z < (LENGTH_Z-1) && x > 0)		CheckAdjacentTileBorder(x-1, z+1);
					if(x > 0)		CheckAdjacentTileBorder(x-1, z);
					if(z > 0 && x > 0)		CheckAdjacentTileBorder(x-1, z-1);
				}
			}
		}
	}

	private void CheckAdjacentTileBorder(int x, int z)
	{
		if(_tiles[x][z].type == TypeTile.TILE_FOREST_CORE)
			_tiles[x][z].type = TypeTile.TILE_FOREST_EDGE;
	}

	/// <summary>
	/// Scans the tiles in x then z order. Each forest tile that still has no cluster starts a new
	/// cluster number and is filled from there, and the number of clusters started is what
	/// GenerateTileMap checks.
	/// </summary>
	private void CheckClusterForest()
	{
		_totalClusterForest = 0;
		for(int x=0; x < LENGTH_X; x++)
		{
			for(int z=0; z < LENGTH_Z; z++)
			{
				if((_tiles[x][z].type == TypeTile.TILE_FOREST_CORE 
				   || _tiles[x][z].type == TypeTile.TILE_FOREST_EDGE 
				   || _tiles[x][z].type == TypeTile.TILE_HCVA)
				   && _tiles[x][z].idxCluster < 0)
				{
					CheckClusterForestBorderDown(x, z);
					CheckClusterForestBorderUp(x, z);
					_totalClusterForest ++;
				}
			}
		}
	}

	/// <summary>
	/// Recursive fill toward higher z and higher x that stops only at mosaic tiles, giving
	/// unassigned forest tiles the cluster number being counted. It does not stop at tiles that are
	/// already labelled, so a tile can be reached along many paths.
	/// </summary>
	private void CheckClusterForestBorderDown(int x, int z)
	{
		if(_tiles[x][z].type == TypeTile.TILE_MOZAIK)
			return;

		if(_tiles[x][z].type == TypeTile.TILE_FOREST_CORE 
		   || _tiles[x][z].type == TypeTile.TILE_FOREST_EDGE
		   || _tiles[x][z].type == TypeTile.TILE_HCVA)
		{
			if(_tiles[x][z].idxCluster < 0)
				_tiles[x][z].idxCluster = _totalClusterForest;
		}

		if(z < (LENGTH_Z - 1))
			CheckClusterForestBorderDown(x, z+1);

		if(x < (LENGTH_X - 1))
			CheckClusterForestBorderDown(x+1, z);
	}

	/// <summary>
	/// Same fill toward lower z, handing the step to higher x to the downward fill; neither fill
	/// moves to lower x.
	/// </summary>
	private void CheckClusterForestBorderUp(int x, int z)
	{
		if(_tiles[x][z].type == TypeTile.TILE_MOZAIK)
			return;
		
		if(_tiles[x][z].type == TypeTile.TILE_FOREST_CORE 
		   || _tiles[x][z].type == TypeTile.TILE_FOREST_EDGE
		   || _tiles[x][z].type == TypeTile.TILE_HCVA)
		{
			if(_tiles[x][z].idxCluster < 0)
				_tiles[x][z].idxCluster = _totalClusterForest;
		}
		
		if(z > 0)
			CheckClusterForestBorderUp(x, z-1);
		
		if(x < (LENGTH_X - 1))
			CheckClusterForestBorderDown(x+1, z);
	}

	/// <summary>
	/// Scores each forest core tile with CountDistance and keeps the smallest positive score,
	/// storing x in distanceMin.x, z in .y and the score in .z. With CENTER_RANGE at 1, exactly one
	/// tile becomes HCVA, and if no score is above zero the reset value leaves tile (0,0) as the
	/// choice.
	/// </summary>
	private void FindCenter()
	{
		ResetDistanceMin();

		for(int x=0; x < LENGTH_X; x++)
		{
			for(int z=0; z < LENGTH_Z; z++)
				distanceCount[x][z] = 0f;
		}

		for(int x=0; x < LENGTH_X; x++)
		{
			for(int z=0; z < LENGTH_Z; z++)
			{
				if(_tiles[x][z].type == TypeTile.TILE_FOREST_CORE)
					distanceCount[x][z] = CountDistance(x, z, _tiles[x][z].idxCluster);
			}
		}
		
		for(int x=0; x < LENGTH_X; x++)
		{
			for(int z=0; z < LENGTH_Z; z++)
			{
				for(int c=0; c < CENTER_RANGE; c++)
				{
					// Zero scores are skipped, which covers non-core tiles and a core tile alone
					// in its cluster; the break stops one tile from filling more than one slot.
					if(distanceCount[x][z] < distanceMin[c].z && distanceCount[x][z] > 0)
					{
						distanceMin[c].x = x;
						distanceMin[c].y = z;
						distanceMin[c].z = distanceCount[x][z];
						break;
					}
				}
			}
		}

		for(int c=0; c < CENTER_RANGE; c++)
		{
			int centerX = (int)distanceMin[c].x;
			int centerZ = (int)distanceMin[c].y;
			_tiles[centerX][centerZ].type = TypeTile.TILE_HCVA;
		}
	}

	/// <summary>
	/// Sums straight-line distances, height included, from the root to every other tile with the
	/// same cluster number; a root with two cluster mates at level distances of 1 and 2 scores 3.
	/// </summary>
	private float CountDistance(int rootX, int rootZ, int idxCluster)
	{
		float dist = 0f;
		for(int x=0; x < LENGTH_X; x++)
		{
			for(int z=0; z < LENGTH_Z; z++)
			{
				if((rootX == x && rootZ == z) || _tiles[x][z].idxCluster != idxCluster)
					continue;
				else
					dist += Vector3.Distance(_tiles[rootX][rootZ].position, _tiles[x][z].position);
			}
		}
		return dist;
	}

	private void ResetDistanceMin()
	{
		for(int c=0; c < CENTER_RANGE; c++)
			distanceMin[c] = new Vector3(0, 0, float.MaxValue);
	}

	/// <summary>
	/// Reads tiles in row order, with entry i going to x = i / 10 and z = i % 10, so entry 37 sets
	/// tile (3, 7); only the type and height change.
	/// </summary>
	public void LoadMapFromList(List<LidgrenServer.Tuple<int, float>> list)
	{
		for(int i=0; i < list.Count; i++)
		{
			int x = i / LENGTH_X;
			int z = i % LENGTH_Z;
			_tiles[x][z].type = (TypeTile)list[i].First;
			Vector3 pos = _tiles[x][z].position;
			pos.y = list[i].Second;
			_tiles[x][z].position = pos;
		}
	}
}
