/*
 * Builds a grid of interlocking tile rows under this object and then grows four biomes outward
 * from fixed seed cells. Start places each tile and gives it its grid coordinates. Contaminate
 * then converts a cell and recurses into the (row, col) pairs that the tile hands back.
 */
using System.Collections.Generic;
using UnityEngine;

public class BiomeCreator : MonoBehaviour {
    public GameObject TilePrefab;

    /// <summary>
    /// Indexed as tiles[row][col], matching the (row, col) pairs that tiles return.
    /// </summary>
    private List<List<BiomeTile>> tiles = new List<List<BiomeTile>>();

    void Start () {
        float offsetX = 65;
        float offsetY = 54.1f;
        bool offset = false;

        int cols = 10;
        int rows = 21;

        // Centers the grid: 10 columns spaced 97.5 apart and 21 rows start at about x -487.5, y
        // -284.
        Vector3 currentPos = new Vector3(-(offsetX * (cols * 1.5f) / 2), -(offsetY * (rows / 4f)), 0.1f);
        for (int r = 0; r < rows; r++) {
            tiles.Add(new List<BiomeTile>());
            for (int c = 0; c < cols; c++) {
                GameObject newTile = Instantiate(TilePrefab, currentPos, Quaternion.Euler(90, 0, 0));
                newTile.transform.parent = transform;
                BiomeTile tile = newTile.GetComponent<BiomeTile>();
                tiles[r].Add(tile);
                tile.SetIndexes(c, r, cols, rows, offset);

                currentPos.x += offsetX * 1.5f;
            }
            offset = !offset;
            // Rows rise by half a tile height, so every other row shifts right by 0.75 of a tile
            // width to interlock.
            currentPos.x = -(offsetX * (cols * 1.5f) / 2) + (offset ? (offsetX * 0.75f) : 0);
            currentPos.y += offsetY / 2;
        }

        List<Vector2> desert = new List<Vector2>();
        desert.Add(new Vector2(4, 2));
        List<Vector2> ice = new List<Vector2>();
        ice.Add(new Vector2(17, 7));
        List<Vector2> ocean = new List<Vector2>();
        ocean.Add(new Vector2(17, 2));
        ocean.Add(new Vector2(4, 9));

        List<Vector2> forest = new List<Vector2>();
        forest.Add(new Vector2(10, 5));

        // Later seeds overwrite cells already claimed by earlier ones. Forest starts at depth 2,
        // so it spreads less.
        Contaminate(desert, BiomeTile.BiomeType.Desert, 0);
        Contaminate(ice, BiomeTile.BiomeType.Ice, 0);
        Contaminate(ocean, BiomeTile.BiomeType.Ocean, 0);
        Contaminate(forest, BiomeTile.BiomeType.Forest, 2);
    }

    private void Contaminate(List<Vector2> victims, BiomeTile.BiomeType type, int chainIndex) {
        victims.ForEach(index => {
            BiomeTile tile = tiles[(int)index.x][(int)index.y];
            List<Vector2> next = tile.contaminate(type, chainIndex);
            Contaminate(next, type, chainIndex + 1);
        });
    }

    void Update () {
		
	}
}
