/*
 * Serializable holder whose one field carries an array of leaderboard rows.
 */
using UnityEngine;

[System.Serializable]
public class LeaderboardRows
{
    public LeaderboardRow[] leaderboard;
}
