/*
 * Talks to a remote leaderboard over HTTP. A lazily created singleton starts UnityWebRequest
 * coroutines that fetch rows, optionally filtered by phase, or post a signed row, and it reports
 * each outcome through one of its public delegates rather than a return value. Callers subscribe
 * to the delegate they need and then call Get, Get(phase) or Add. LeaderboardRow is the serialized
 * record, and Add signs it before sending.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class Leaderboard : MonoBehaviour
{

    public delegate void LeaderboardDelegate(LeaderboardRows l);
    public LeaderboardDelegate leaderboardDelegate;

    public delegate void LeaderboardErrorDelegate(string e);
    public LeaderboardErrorDelegate leaderboardErrorDelegate;

    public delegate void LeaderboardSubmittedDelegate(LeaderboardRow r);
    public LeaderboardSubmittedDelegate leaderboardSubmittedDelegate;

    public delegate void LeaderboardSubmittedErrorDelegate(string e);
    public LeaderboardSubmittedErrorDelegate leaderboardSubmittedErrorDelegate;

    public delegate void LeaderboardPhaseDelegate(LeaderboardRows l);
    public LeaderboardPhaseDelegate leaderboardPhaseDelegate;

    private static  Leaderboard Instance;

    private static readonly string LEADERBOARD_SERVICE = "Leaderboard Service";
    /// <summary>
    /// Read from the environment on every access, falling back to a fixed address when the variable
    /// is unset.
    /// </summary>
    private static string LEADERBOARD_URL { get { return System.Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "https://scores.example/leaderboard"; } }

    // Use this for initialization
    public void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// On first use, creates a named GameObject to host the component. Start also sets Instance, so
    /// a Leaderboard already in the scene is picked up once it has started.
    /// </summary>
    public static Leaderboard GetInstance()
    {
        if (Instance == null)
        {
            GameObject g = new GameObject();
            g.name = LEADERBOARD_SERVICE;
            Instance = g.AddComponent<Leaderboard>();
        }
        return Instance;
    }

    public void Get()
    {
        StartCoroutine(getLeaderboard());
    }

    public void Get(int phase)
    {
        StartCoroutine(getLeaderboard(phase));
    }

    public void Add(LeaderboardRow r)
    {
        r.Sign();
        StartCoroutine(postLeaderboard(r));
    }

    private IEnumerator getLeaderboard(int phase=0)
    {
        // Phase 0 means the whole board. Any other value appends a phase path, e.g. 3 gives the
        // base address plus /phase/3.
        string url = phase == 0 ? LEADERBOARD_URL : LEADERBOARD_URL + "/phase/"+phase;
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            // Invoke throws when the delegate has no subscribers, so a handler must be attached to
            // whichever delegate this request reaches.
            leaderboardErrorDelegate.Invoke(www.error);
        }
        else
        {
            // JsonUtility cannot read a top-level array, so the body must be an object whose
            // fields match LeaderboardRows.
            LeaderboardRows rows = JsonUtility.FromJson<LeaderboardRows>(www.downloadHandler.text);
            if(phase == 0)
            {
                leaderboardDelegate.Invoke(rows);
            } else
            {
                leaderboardPhaseDelegate.Invoke(rows);
            }
        }
    }

    private IEnumerator postLeaderboard(LeaderboardRow r)
    {

        Debug.Log(JsonUtility.ToJson(r));

        UnityWebRequest request = new UnityWebRequest(LEADERBOARD_URL, "POST");
        byte[] bodyRaw = new UTF8Encoding().GetBytes(JsonUtility.ToJson(r));
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.Send();

        if (request.isNetworkError || request.isHttpError)
        {
            leaderboardSubmittedErrorDelegate.Invoke(request.error);
        }
        else
        {
            // Reports the row as sent, token included; the response body is not read.
            leaderboardSubmittedDelegate.Invoke(r);
        }
    }
}

[System.Serializable]
public class LeaderboardRow
{
    private static readonly string key = "YOUR_SIGNING_KEY";
    public string name;
    public int enemies_absorbed;
    public int phase;
    public float radius;
    public float composition_offense;
    public float composition_defense;
    public float composition_movement;
    public string token;

    public LeaderboardRow(string name, int enemiesAbsorbed, int phase, float radius, float composition_offense = 0, float composition_defense = 0, float composition_movement = 0)
    {
        this.name = name;
        this.enemies_absorbed = enemiesAbsorbed;
        this.phase = phase;
        this.radius = radius;
        this.composition_offense = composition_offense;
        this.composition_defense = composition_defense;
        this.composition_movement = composition_movement;
    }

    public void Sign()
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // The token covers only name and enemies_absorbed followed by the key, so the other fields
        // can change without altering it. ASCII encoding turns non-ASCII characters in the name
        // into '?'.
        md5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(name + enemies_absorbed.ToString() + key));
        byte[] result = md5.Hash;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            // x2 writes each byte as two lowercase hex digits, giving a 32-character token from
            // MD5's 16 bytes.
            sb.Append(result[i].ToString("x2"));
        }
        this.token = sb.ToString();
    }
}
