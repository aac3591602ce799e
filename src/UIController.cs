/*
 * Drives the leaderboard and end-of-game panels, with F1, F2 and F3 toggling the leaderboard view,
 * the score entry panel and the thanks panel. Start subscribes four handlers to the shared
 * Leaderboard instance, and OnDestroy removes them. Fetches and submissions go through that
 * instance, and their results come back through LeaderboardDidLoad, LeaderboardDidSubmit or the
 * two error handlers. Loaded rows are built from a prefab and kept in a list so that the next load
 * can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public GameObject UILeaderboardViewContainer;
    public GameObject UILeaderboardRowsContainer;
    public GameObject UILeaderboardRowPrefab;
    public GameObject UILeaderboardAddContainer;
    public GameObject UILeaderboardnameInput;
    public GameObject UIThanksForPlayingContainer;

    public Image FadeBG;

    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static UIController Instance;

    private Leaderboard leaderboard;
    /// <summary>
    /// Holds the row objects made by the last load.
    /// </summary>
    private List<GameObject> cachedLeaderboardRows;

    // Start is called before the first frame update
    void Start()
    {
        leaderboard = Leaderboard.GetInstance();
        cachedLeaderboardRows = new List<GameObject>();

        Instance = this;
        // These four subscriptions must match the removals in OnDestroy, or the shared instance
        // keeps references to this destroyed controller's handlers.
        leaderboard.leaderboardDelegate += LeaderboardDidLoad;
        leaderboard.leaderboardErrorDelegate += LeaderboardDidError;
        leaderboard.leaderboardSubmittedDelegate += LeaderboardDidSubmit;
        leaderboard.leaderboardSubmittedErrorDelegate += LeaderboardSubmitDidError;

        // The overlay is shown at alpha 0, so the later CrossFadeAlpha calls fade it in and out
        // from transparent.
        FadeBG.gameObject.SetActive(true);
        FadeBG.canvasRenderer.SetAlpha(0);
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            // The rows are destroyed before either branch runs, but the list is cleared only in
            // LeaderboardDidLoad.
            foreach (GameObject row in cachedLeaderboardRows)
            {
                Destroy(row);
            }
            if (UILeaderboardViewContainer.activeInHierarchy)
            {
                UILeaderboardViewContainer.SetActive(false);
            }
            else
            {
                // The view is not shown here; it becomes active when LeaderboardDidLoad is called
                // back.
                leaderboard.Get();
            }
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            if (UILeaderboardAddContainer.activeInHierarchy)
            {
                HideAddleaderboard();
            }
            else
            {
                ShowAddLeaderboard();
            }
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            if (UIThanksForPlayingContainer.activeInHierarchy)
            {
                UIThanksForPlayingContainer.SetActive(false);
            }
            else
            {
                UIThanksForPlayingContainer.SetActive(true);
            }
        }
    }

    public void Restart()
    {
        SceneManager.LoadScene("main");
    }

    void OnDestroy()
    {
        leaderboard.leaderboardDelegate -= LeaderboardDidLoad;
        leaderboard.leaderboardErrorDelegate -= LeaderboardDidError;
        leaderboard.leaderboardSubmittedDelegate -= LeaderboardDidSubmit;
        leaderboard.leaderboardSubmittedErrorDelegate -= LeaderboardSubmitDidError;
    }

    public void ShowAddLeaderboard() {
        // Fades to opaque over 0.4 seconds, and the false argument means the fade follows
        // Time.timeScale.
        FadeBG.CrossFadeAlpha(1, 0.4f, false);
        int numEnemies = Player.instance.EnemyCount;
        // Needs a child named "You absorbed" with a Text component, and reads EnemyCount rather
        // than NumberOfEnemiesAbsorbed.
        UILeaderboardAddContainer.transform.Find("You absorbed").gameObject.GetComponent<Text>().text = "You absorbed " + numEnemies + " enemies!";
        UILeaderboardAddContainer.SetActive(true);
    }
    public void HideAddleaderboard() {
        FadeBG.CrossFadeAlpha(0f, 0.4f, false);
        UILeaderboardAddContainer.SetActive(false);
    }

    public void SubmitToLeaderboard()
    {
        string name = UILeaderboardnameInput.GetComponent<Text>().text;
        int enemiesAbsorbed = Player.instance.NumberOfEnemiesAbsorbed();
        int phase = Camera.main.GetComponent<GameCamera>().phase;
        float size = Player.instance.Radius();
        // The x, y and z of Composition are sent as offense, defense and movement.
        float offense = Player.instance.Composition.x;
        float defense = Player.instance.Composition.y;
        float movement = Player.instance.Composition.z;

        LeaderboardRow row = new LeaderboardRow(name, enemiesAbsorbed, phase, size, offense, defense, movement);
        // The outcome arrives later through LeaderboardDidSubmit or LeaderboardSubmitDidError.
        leaderboard.Add(row);
    }
    public void LeaderboardDidLoad(LeaderboardRows rows)
    {
        UILeaderboardViewContainer.SetActive(true);
        foreach (GameObject old in cachedLeaderboardRows)
        {
            Destroy(old);
        }
        cachedLeaderboardRows.Clear();

        // Positions count from 1 in array order, so the third row shows "3.".
        int i = 1;
        foreach (var row in rows.leaderboard)
        {
            GameObject rowObj = Instantiate<GameObject>(UILeaderboardRowPrefab);
            cachedLeaderboardRows.Add(rowObj);
            // With its default argument, SetParent keeps the instance's world position.
            rowObj.transform.SetParent(UILeaderboardRowsContainer.transform);

            GameObject position = rowObj.transform.Find("Position").gameObject;
            GameObject name = rowObj.transform.Find("Name").gameObject;
            GameObject absorbs = rowObj.transform.Find("Absorbs").gameObject;
            position.GetComponent<Text>().text = i + ".";
            name.GetComponent<Text>().text = row.name;
            absorbs.GetComponent<Text>().text = row.enemies_absorbed.ToString();

            i++;
        }
    }

    /// <summary>
    /// Errors are only logged, and the panels stay as they were.
    /// </summary>
    public void LeaderboardDidError(string error)
    {
        Debug.Log(error);
    }
    public void LeaderboardDidSubmit(LeaderboardRow r)
    {
        // Fetching again refreshes the view through LeaderboardDidLoad. HideAddleaderboard is not
        // called here, so the overlay stays faded in.
        leaderboard.Get();
        UILeaderboardAddContainer.SetActive(false);
        UIThanksForPlayingContainer.SetActive(true);
    }

    public void LeaderboardSubmitDidError(string e)
    {
        Debug.Log(e);
    }
}
