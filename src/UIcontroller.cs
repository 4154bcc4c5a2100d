/*
 * Switches between the main, game, pause menu, settings, points and death panels in response to
 * button clicks. It forwards play, pause, continue and save actions to GameController and
 * SaveController. It shows the live score and updates the stored best score when a run ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UIcontroller : MonoBehaviour
{
    [SerializeField] private GameObject _menuPanel;
    [SerializeField] private GameObject _gamePanel;
    [SerializeField] private GameObject _mainPanel;
    [SerializeField] private GameObject _pointsPanel;
    [SerializeField] private GameObject _settingsPanel;
    [SerializeField] private GameObject _deathPanel;

    [Inject] private GameController _gameController;
    [Inject] private SoundController _soundController;
    [Inject] private SaveController _saveController;

    public Text points;
    public Text got_points;
    public Text max_points;
    public Text max_score;

    private GameObject shownPanel;

    /// <summary>
    /// Starts with every panel hidden except the main one.
    /// </summary>
    private void Start()
    {

        HidePanel(_settingsPanel);
        HidePanel(_gamePanel);
        HidePanel(_menuPanel);
        HidePanel(_pointsPanel);
        HidePanel(_deathPanel);

        ShowPanel(_mainPanel);
    }

    private void OnValidate()
    {
        // Runs in the editor; each named panel must be a direct child of this object, or Find
        // returns null and the .gameObject access throws.
        _mainPanel = transform.Find("Main_Panel").gameObject;
        _menuPanel = transform.Find("Menu_Panel").gameObject;
        _gamePanel = transform.Find("Game_Panel").gameObject;
        _settingsPanel = transform.Find("Settings_Panel").gameObject;
        _pointsPanel = transform.Find("Points_Panel").gameObject;
        _deathPanel = transform.Find("Death_Panel").gameObject;
    }

    public void ShowPanel(GameObject panel)
    {
        panel.SetActive(true);
    }

    public void HidePanel(GameObject panel)
    {
        panel.SetActive(false);
    }

    public void OnStartButtonClick()
    {
        HidePanel(_mainPanel);
        ShowPanel(_gamePanel);
        _gameController.Play();
    }

    public void OnPointsButtonClick()
    {
        ShowPanel(_pointsPanel);
        // Shows the best score stored in PlayerPrefs.
        max_score.text = _saveController.GetScore().ToString();
        HidePanel(_mainPanel);
    }

    public void OnSettingsButtonClick()
    {
        ShowPanel(_settingsPanel);
        HidePanel(_mainPanel);
    }

    public void OnBackToMainFromGameButtonClick()
    {
        // Saving must come before ClearStage, because MakeSave finds only active pillars and the
        // player, which ClearStage deactivates.
        _saveController.MakeSave();
        _gameController.ClearStage();
        HidePanel(_menuPanel);
        ShowPanel(_mainPanel);
    }

    public void OnBackToMainButtonClick()
    {
        // The panel to close is found by tag among active objects, so the open panel must carry
        // the "panel" tag; with none active the lookup returns null.
        shownPanel = GameObject.FindGameObjectWithTag("panel");
        HidePanel(shownPanel);
        ShowPanel(_mainPanel);
    }

    public void OnPauseButtonClick()
    {
        ShowPanel(_menuPanel);
        HidePanel(_gamePanel);
        _gameController.Pause();
    }

    public void OnSoundButtonClick()
    {
        _soundController.SoundOn = !_soundController.SoundOn;
    }

    public void OnContinueButtonClick()
    {
        ShowPanel(_gamePanel);
        HidePanel(_menuPanel);
        _gameController.Continue();
    }

    /// <summary>
    /// FixedUpdate stops while time scale is 0, so the score text freezes during a pause.
    /// </summary>
    public void FixedUpdate()
    {
        points.text = _gameController.points.ToString();
    }

    public void ShowDeath()
    {
        HidePanel(_gamePanel);
        ShowPanel(_deathPanel);
        got_points.text = _gameController.points.ToString();
        // With a stored best of 5 and 7 points, 7 is shown and saved; with 3 points, 5 is shown
        // and nothing is written; a tie writes nothing.
        int got_max_points = _saveController.GetScore();
        if (got_max_points < _gameController.points)
        {
            got_max_points = _gameController.points;
            _saveController.SetScore();
        }
        max_points.text = got_max_points.ToString();

    }
}
