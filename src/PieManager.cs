/*
 * Animates the composition pie chart each frame. The player's offense, defense and movement
 * fractions and the progress to the next phase are scaled to indices 0-359 into sprites loaded
 * from Resources, and each index is eased toward its target. Three icons are then placed at the
 * middle of their slices.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieManager : MonoBehaviour
{
    public Image aImage;
    public Image dImage;
    public Image mImage;
    public Image pImage;

    public Image feImage;
    public Image swImage;
    public Image shImage;

    public Text phaseLabel;

    int curA;
    int curD;
    int curM;
    int curP;

    Sprite[] sprites;

    // Use this for initialization
    void Start()
    {
        // Indexing reaches 359, so the folder must hold at least 360 sprites.
        sprites = Resources.LoadAll<Sprite>("Sprites/Pie");
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 c = Player.instance.Composition;

        int a = (int)Mathf.Floor(c.x * 359);
        int d = (int)Mathf.Floor(c.y * 359);
        int p = (int)Mathf.Floor(GameCamera.Instance.PercToNextPhase * 359);
        int m = (int)Mathf.Floor(c.z * 359);

        // Each step closes 10% of the gap, truncated: from 0 toward 359 the first step is 35, but
        // a gap under 10 never closes, so 350 stays short of 359.
        curA += (int)((a- curA) * 0.1f);
        curD += (int)((d - curD) * 0.1f);
        curM += (int)((m - curM) * 0.1f);
        curP += (int)((p - curP) * 0.1f);

        aImage.sprite = sprites[curA];
        dImage.sprite = sprites[curD];
        dImage.transform.rotation = Quaternion.AngleAxis(-curA, Vector3.forward);
        pImage.sprite = sprites[curP];
        feImage.canvasRenderer.SetAlpha(m > 30 ? 1 : 0);
        feImage.transform.position = aImage.transform.position + Quaternion.AngleAxis(((float)curM) / 2, Vector3.forward) * Vector3.up * 30;
        swImage.canvasRenderer.SetAlpha(a > 30 ? 1 : 0);
        swImage.transform.position = aImage.transform.position + Quaternion.AngleAxis(((float)curA) / -2, Vector3.forward) * Vector3.up * 30;
        shImage.canvasRenderer.SetAlpha(d > 30 ? 1 : 0);
        shImage.transform.position = aImage.transform.position + Quaternion.AngleAxis(-curA + ((float)curD) / -2, Vector3.forward) * Vector3.up * 30;
        phaseLabel.text = (GameCamera.Instance.phase + 1).ToString();
    }
}
