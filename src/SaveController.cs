using UnityEngine;
using Zenject;

/// <summary>
/// Stores a run in PlayerPrefs under fixed keys: a save flag, points, pillar count, player height
/// and each pillar's x and y by index. GameController.Play reads them back through the Load
/// methods. A separate best score is kept under its own key.
/// </summary>
public class SaveController
{
    [Inject] GameController _gameController;
    private int points;
    private GameObject[] pillars;
    private GameObject player;

    public int SaveExist()
    {
        // Returns 0 when no flag has been written yet.
        return PlayerPrefs.GetInt("save", 0);
    }

    public void SaveSet(int x)
    {
        PlayerPrefs.SetInt("save", x);
    }

    public void MakeSave()
    {
        SaveSet(1);
        points = _gameController.points;
        PlayerPrefs.SetInt("points", points);

        // Only active objects are found, so inactive pooled pillars are not saved.
        pillars = GameObject.FindGameObjectsWithTag("pillar");
        // This key must match the one LoadPillarsAmount reads.
        PlayerPrefs.SetInt("pillar_amound", pillars.Length);

        player = GameObject.FindGameObjectWithTag("player");
        Vector3 position = player.transform.position;
        PlayerPrefs.SetFloat("playerY", position.y);

        for (int i = 0; i < pillars.Length; i++)
        {
            position = pillars[i].transform.position;
            // Keys take the index as a suffix, so pillar i is read back by LoadPosX(i) and
            // LoadPosY(i).
            PlayerPrefs.SetFloat("pillarY" + i, position.y);
            PlayerPrefs.SetFloat("pillarX" + i, position.x);
        }

    }

    public float LoadPosX(int id)
    {
        return PlayerPrefs.GetFloat("pillarX" + id);
    }

    public float LoadPosY(int id)
    {
        return PlayerPrefs.GetFloat("pillarY" + id);
    }

    public float LoadPlayerY()
    {
        return PlayerPrefs.GetFloat("playerY");
    }

    public int LoadPoints()
    {
        return PlayerPrefs.GetInt("points");
    }

    public int LoadPillarsAmount()
    {
        return PlayerPrefs.GetInt("pillar_amound");
    }

    public void SetScore()
    {
        // Writes the current points unconditionally; ShowDeath calls this only when the stored
        // score is beaten.
        PlayerPrefs.SetInt("score", _gameController.points);  
    }

    public int GetScore()
    {
        return PlayerPrefs.GetInt("score");
    }

}
