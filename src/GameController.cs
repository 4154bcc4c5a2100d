/*
 * Runs a game session: it keeps the score, owns a static pool of pillar objects and starts,
 * pauses, clears and ends a run. Start copies spacing and height limits from the config and fills
 * the pool. Play activates the player and either restores pillars, points and player height from
 * SaveController or spawns a first pillar. PlayerController calls PointsIncrement on each scoring
 * trigger, which adds a point and spawns the next pillar. GameOver clears the save flag and resets
 * the stage through ClearStage.
 */
using UnityEngine;
using Zenject;

public class GameController : MonoBehaviour
{
    [Inject] private TimeController _timeController;
    [Inject] private UIcontroller _uiController;
    [Inject] private SoundController _soundController;
    [Inject] private PlayerController _playerController;
    [Inject] public GameObject _pillarPrefab;
    [Inject] public SaveController _saveController;
    [Inject] public GameConfig _config;

    public int points = 0;
    public int poolCount = 3;
    private GameObject player;
    public static GameController instance;
    /// <summary>
    /// Static and shared, so GetAvailable can be called without an instance; it stays null until
    /// Start runs.
    /// </summary>
    public static GameObject[] pool;

    private float distanceBetweenPillars;
    private float randomRangeMax;
    private float randomRangeMin;

    public void Start()
    {
        randomRangeMin = _config.randomRangeMin;
        randomRangeMax = _config.randomRangeMax;
        distanceBetweenPillars = _config.distanceBetweenPillars;
        if (instance == null)
            instance = this;
        else
            Destroy(this);

        pool = new GameObject[poolCount];
        GeneratePool();
    }

    public void GeneratePool()
    {
        if (poolCount == 0)
            return;

        for (int i = 0; i < poolCount; i++)
        {
            // Pillars are parented under this object and start inactive, so GetAvailable can hand
            // them out.
            pool[i] = Instantiate(_pillarPrefab, transform);
            pool[i].SetActive(false);
        }
           
    }

    /// <summary>
    /// Hands out the first inactive pillar, moved and activated, or null when all are active. With
    /// poolCount 3 and three pillars in play, a fourth request returns null, and the callers here
    /// then spawn nothing.
    /// </summary>
    public static GameObject GetAvailable(Vector3 position)
    {
        for (int i = 0; i < pool.Length; i++)
        {
            if (!pool[i].activeInHierarchy)
            {
                pool[i].transform.position = position;
                pool[i].SetActive(true);
                return pool[i];
            }
        }
        return null;
    }

    public void PointsIncrement()
    {
        ++points;
        // Random.Range on floats includes both ends, so with min -2 and max 2 the pillar spawns at
        // x = distanceBetweenPillars with y anywhere from -2 to 2.
        GetAvailable(new Vector3(distanceBetweenPillars, Random.Range(randomRangeMin, randomRangeMax), 0));
    }

    public void Play()
    {
        _playerController.SwitchActive(true);
        // MakeSave sets this flag to 1 and GameOver sets it back to 0.
        if (_saveController.SaveExist() == 1)
        {
            int pillars_amount;
            Vector3 position = new Vector3(0,0, 0);
            pillars_amount = _saveController.LoadPillarsAmount();

            // Saved pillars past the pool size are dropped.
            for (int i = 0; i < pillars_amount; i++)
            {
                position.x = _saveController.LoadPosX(i);
                position.y = _saveController.LoadPosY(i);
                GetAvailable(position);
            }

            points = _saveController.LoadPoints();
            // The tag lookup only finds active objects, so SwitchActive(true) must come first; it
            // also reset y to 0, which the saved height then replaces.
            player = GameObject.FindGameObjectWithTag("player");
            Vector3 newPosition = player.transform.position;
            newPosition.y = _saveController.LoadPlayerY();
            player.transform.position = newPosition;
            return;
        }

        // A new run starts with one pillar at height 0.
        GetAvailable(new Vector3(distanceBetweenPillars, 0, 0));
        points = 0;
    }

    public void Continue()
    {
        _timeController.SetPauseOff();
    }

    public void Pause()
    {
         _timeController.SetPauseOn();
    }




    public void ClearStage()
    {
        // Also resumes time, so a stage left from the pause menu is not frozen on the next Play.
        _playerController.SwitchActive(false);
        _timeController.SetPauseOff();
        for (int i = 0; i < poolCount; i++)
            pool[i].SetActive(false);
    }

    public void GameOver()
    {
        // Clearing the flag makes the next Play start fresh instead of resuming.
        _saveController.SaveSet(0);
        _soundController.DeathSoundPlay();
        ClearStage();
        _uiController.ShowDeath();
    }

}
