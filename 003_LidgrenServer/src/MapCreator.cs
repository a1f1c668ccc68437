/*
 * Defines map data as a serialisable asset that holds a grid of tiles, stored as columns of tile
 * arrays and addressed as data[x].tiles[y]. Init builds a fresh 10 by 10 grid. The reset methods
 * sweep every tile to set its height to zero, its type to mosaic or its investable flag to true,
 * or to clear its override tiles. MapCreator only holds a map reference with height points and
 * height limits; its Start and Update do nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class MapData : ScriptableObject
{
    public enum MapType
    {
        DEFAULT,
        JAVA,
        CONGO,
        BORNEO,
        AMAZON
    }

    [System.Serializable]
    public class Tile
    {
        public LandscapeGenerator.TypeTile tileType;
        public float height;
        public bool isPeatland;

        /// <summary>
        /// Tiles are investable unless this is turned off.
        /// </summary>
        public bool isInvestable = true;

        public GameObject[] overrideTile;

        [SerializeField]
        private int _overrideTileSize = 0;

        public int overrideTileSize
        {
            get
            {
                return _overrideTileSize;
            }
            set
            {
                // Negative values are ignored and keep the previous size.
                if (_overrideTileSize != value && value >= 0)
                {
                    _overrideTileSize = value;
                }
            }
        }
    }

    [System.Serializable]
    public class TileColumn
    {
        public Tile[] tiles;
    }

    public string mapName;
    [HideInInspector]
    public string mapDescription;
    public MapType type;
    public TileColumn[] data;

    public void Init()
    {
        // Only the column count is checked, so an existing grid with 10 columns is kept as it is.
        if (data == null || data.Length != 10)
        {
            data = new TileColumn[10];
            for (int i = 0; i < data.Length; ++i)
            {
                data[i] = new TileColumn();
                data[i].tiles = new Tile[10];
                for (int j = 0; j < data[i].tiles.Length; ++j)
                {
                    data[i].tiles[j] = new Tile();
                }
            }
        }
    }

    public void ResetHeight()
    {
        for (int i = 0; i < data.Length; ++i)
        {
            for (int j = 0; j < data[i].tiles.Length; ++j)
            {
                data[i].tiles[j].height = 0;
            }
        }
    }

    public void ResetTile()
    {
        for (int i = 0; i < data.Length; ++i)
        {
            for (int j = 0; j < data[i].tiles.Length; ++j)
            {
                data[i].tiles[j].tileType = LandscapeGenerator.TypeTile.TILE_MOZAIK;
            }
        }
    }

    public void ResetInvestable()
    {
        for (int i = 0; i < data.Length; ++i)
        {
            for (int j = 0; j < data[i].tiles.Length; ++j)
            {
                data[i].tiles[j].isInvestable = true;
            }
        }
    }

    public void RemoveAllOverridenTile() {
        for (int i = 0; i < data.Length; ++i)
        {
            for (int j = 0; j < data[i].tiles.Length; ++j)
            {
                data[i].tiles[j].overrideTile = null;
            }
        }
    }

    /// <summary>
    /// x selects the column and y the tile within it; an index outside the grid throws.
    /// </summary>
    public void ChangeTileTipe(int x, int y, LandscapeGenerator.TypeTile type)
    {
        data[x].tiles[y].tileType = type;
    }

    public void ChangeTileHeight(int x, int y, float height)
    {
        data[x].tiles[y].height = height;
    }
}

public class MapCreator : MonoBehaviour
{
    public MapData map;
    public List<Vector2> heightPoints;
    public float maxHeight = 10;
    public float minHeight = 2;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
