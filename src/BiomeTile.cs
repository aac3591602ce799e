/*
 * Turns one cell into a biome by switching its particle effect and material. It returns a random
 * subset of its six neighbors to convert next. SetIndexes writes through the renderer cached in
 * Awake, which Instantiate runs at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BiomeTile : MonoBehaviour {
    private int col;
    private int row;
    private int maxCols;
    private int maxRows;
    private bool offset;

    public ParticleSystem snow;
    public ParticleSystem dust;
    public ParticleSystem rain;

    public List<Material> materials;

    public BiomeType type = BiomeType.Forest;

    private MeshRenderer mRenderer;

    public List<Vector2> contaminate(BiomeType type, int chainIndex) {
        this.type = type;
        dust.gameObject.SetActive(false);
        snow.gameObject.SetActive(false);
        rain.gameObject.SetActive(false);
        switch (type) {
            case BiomeType.Desert: dust.gameObject.SetActive(true); break;
            case BiomeType.Ice: snow.gameObject.SetActive(true); break;
            case BiomeType.Ocean: rain.gameObject.SetActive(true); break;
            default: break;
        }

        // Materials follow enum order: Forest 0, Desert 1, Ice 2, Ocean 3.
        mRenderer.material = materials[(int)type];

        List<Vector2> tiles = new List<Vector2>();
        // The integer range yields only 0 or 1 up to depth 2, so spreading is certain there; at
        // depth n above 2 the chance is 2 in n.
        if (Random.Range(0, chainIndex) < 2) {
            // Limits spread to 3-5 neighbors at depth 0, 3-4 at depth 1 and 1-3 at depth 2.
            int max = Mathf.Clamp(Random.Range(chainIndex < 2 ? 3 : 1, 6 - chainIndex), 0, 6);
            // With the parity skips below, an unshifted tile at row 4, col 2 yields (3,1), (3,2),
            // (5,1), (5,2), (2,2) and (6,2).
            for (int r = Mathf.Clamp(row - 2, 0, maxRows - 1); r <= Mathf.Clamp(row + 2, 0, maxRows - 1); r++) {
                for (int c = Mathf.Clamp(offset ? col : col - 1, 0, maxCols - 1); c <= Mathf.Clamp(offset ? col + 1 : col, 0, maxCols - 1); c++) {
                    if (offset && c == col + 1 && row % 2 == r % 2) { continue; }
                    if (!offset && c == col - 1 && row % 2 == r % 2) { continue; }
                    if (r == row && c == col) { continue; }
                    tiles.Add(new Vector2(r, c));
                }
            }
            // A comparer returning a random sign puts the list in random order before it is cut to
            // max.
            tiles.Sort((a, b) => 1 - 2 * Random.Range(0, 2));
            if (tiles.Count > max) {
                tiles.RemoveRange(max, tiles.Count - max);
            }
        }

        return tiles;
    }

    public void SetIndexes(int c, int r, int mC, int mR, bool o) {
        col = c;
        row = r;

        maxCols = mC;
        maxRows = mR;

        offset = o;

        // Later cells draw lower: row 2, col 3 with 10 columns gives -23.
        mRenderer.sortingOrder = -((r * mC) + c);
    }

    void Awake() {
        mRenderer = GetComponent<MeshRenderer>();
    }
	
	void Start () {
        mRenderer.sortingLayerName = "Ground";
    }
	
	void Update () {

    }

    public enum BiomeType {
        Forest,
        Desert,
        Ice,
        Ocean
    }
}
