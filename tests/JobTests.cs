/*
 * Drives the game only through Play's typed commands and checks the screen text, the live objects
 * and PlayerPrefs after them. Each test gets a freshly built Play, and Fly, Pillars and
 * PlayerPosition read the scene between commands. The tests cover launch and injection, jumping
 * and pillar recycling, scoring, game over and the best score, pause, saving and resuming across a
 * new Play, the best-score panel, muting and a full pool.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zenject;

// One class: the jobs share static state, so these run one at a time, each from empty PlayerPrefs.
public class JobTests
{
    Play play;

    public JobTests()
    {
        // File.Delete does nothing when the file is absent, so the first test needs no setup.
        File.Delete("playerprefs.txt");
        play = new Play();
    }

    /// <summary>
    /// Only active scene objects count, so pooled inactive pillars and the prefab are left out.
    /// </summary>
    GameObject[] Pillars => GameObject.FindGameObjectsWithTag("pillar");
    Vector3 PlayerPosition => play.player.transform.position;

    // Jumps whenever the player sinks below -0.8, which keeps it inside a gap centred at 0.
    void Fly(int steps)
    {
        for (int i = 0; i < steps; i++)
            play.Do(PlayerPosition.y < -0.8f ? "click" : "step 1");
    }

    [Fact]
    public void LaunchFillsInjectionShowsMainAndPoolsThreePillars()
    {
        Assert.Equal("Main_Panel", play.Screen());
        Assert.Equal(3, GameController.pool.Length);
        Assert.All(GameController.pool, p => Assert.False(p.activeInHierarchy));
        var behaviours = GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        // The save controller is not a MonoBehaviour, so it is added by hand; any [Inject] field
        // left null fails.
        foreach (var o in behaviours.Append<object>(play.game._saveController))
            foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (f.IsDefined(typeof(InjectAttribute)))
                    Assert.NotNull(f.GetValue(o));
    }

    [Fact]
    public void NewRunJumpScrollAndRecycle()
    {
        Assert.StartsWith("Game_Panel", play.Do("start"));
        Assert.Equal(0f, PlayerPosition.y);
        Assert.Equal(new Vector3(6, 0, 0), Pillars.Single().transform.position);
        Assert.EndsWith("sound: jump", play.Do("click"));
        play.Do("step 1");
        // One fixed step of gravity, 9.81 × 0.02 = 0.196, taken off a velocity of 6 gives 5.804.
        Assert.Equal(6 - 9.81f * 0.02f, play.player.rb.velocity.y, 3);
        Assert.Equal(5.92f, Pillars.Single().transform.position.x, 3);
        // A held touch jumps once, at the frame it begins.
        Assert.EndsWith("sound: jump", play.Do("touch 3"));
        // The Began frame jumps again, then two held frames of gravity give 6 − 0.392 = 5.608.
        Assert.Equal(6 - 2 * 9.81f * 0.02f, play.player.rb.velocity.y, 3);

        // Moving 0.04 per frame, this pillar is at −7.99 after one step and still counted, then
        // passes distanceToDestroy −8 on the next.
        GameController.GetAvailable(new Vector3(-7.95f, 0, 0));
        play.Do("step 1");
        Assert.Equal(2, Pillars.Length);
        play.Do("step 1");
        Assert.Single(Pillars);
    }

    [Fact]
    public void ScoreAddsPointAndPlacesNextPillar()
    {
        play.Do("start");
        // 140 frames move the first pillar 140 × 0.04 = 5.6, from x 6 to 0.4, so the player has
        // reached its trigger.
        Fly(140);
        Assert.Equal(1, play.game.points);
        Assert.Contains("points=1", play.Screen());
        var next = Pillars.Single(p => p.transform.position.x > 4).transform.position;
        Assert.InRange(next.y, -1.5f, 1.5f);
    }

    [Fact]
    public void GameOverStoresBestScoreOnlyWhenBeaten()
    {
        play.Do("start");
        Fly(140);
        var screen = play.Do("step 300");
        Assert.StartsWith("Death_Panel got_points=1 max_points=1", screen);
        Assert.EndsWith("sound: death", screen);
        Assert.False(play.player.gameObject.activeSelf);
        Assert.Empty(Pillars);
        Assert.Equal(1, PlayerPrefs.GetInt("score"));
        // The default of 1 would come back if no save key existed, so 0 shows it was written.
        Assert.Equal(0, PlayerPrefs.GetInt("save", 1));

        play.Do("back");
        play.Do("start");
        Assert.StartsWith("Death_Panel got_points=0 max_points=1", play.Do("step 300"));
        Assert.Equal(1, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void PauseStopsPillarsInputAndLabelUntilContinue()
    {
        play.Do("start");
        play.Do("step 5");
        Assert.StartsWith("Menu_Panel", play.Do("pause"));
        var paused = play.Screen();
        // While paused, neither a click nor ten frames change the screen: no jump sound and no
        // motion.
        Assert.Equal(paused, play.Do("click"));
        Assert.Equal(paused, play.Do("step 10"));
        Assert.StartsWith("Game_Panel", play.Do("continue"));
        Assert.EndsWith("sound: jump", play.Do("click"));
        // Five frames before the pause and the click frame after it move the pillar 6 × 0.04 =
        // 0.24, to 5.76.
        Assert.Equal(6 - 0.04f * 6, Pillars.Single().transform.position.x, 3);
    }

    [Fact]
    public void SaveAndLeaveThenResumeAfterRestart()
    {
        play.Do("start");
        Fly(150);
        play.Do("pause");
        var saved = Pillars.Select(p => p.transform.position).OrderBy(p => p.x).ToArray();
        float y = PlayerPosition.y;
        Assert.Equal("Main_Panel", play.Do("menu"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Pillars);

        play = new Play();
        play.Do("start");
        Assert.Equal(saved, Pillars.Select(p => p.transform.position).OrderBy(p => p.x));
        Assert.Equal(y, PlayerPosition.y);
        Assert.Equal(1, play.game.points);
    }

    [Fact]
    public void BestScoreScreenAndBack()
    {
        PlayerPrefs.SetInt("score", 7);
        Assert.Equal("Points_Panel max_score=7", play.Do("points"));
        Assert.Equal("pause: its button is not on the screen", play.Do("pause"));
        Assert.Equal("Main_Panel", play.Do("back"));
    }

    [Fact]
    public void SoundOffPlaysNoClip()
    {
        Assert.Equal("Settings_Panel", play.Do("settings"));
        play.Do("sound");
        play.Do("back");
        play.Do("start");
        Assert.DoesNotContain("sound", play.Do("click"));
        Assert.Same(play.sound.jumpSound, play.sound.Sound.clip);
    }

    [Fact]
    public void FullPoolPlacesNoPillar()
    {
        for (int i = 0; i < 3; i++)
            play.game.PointsIncrement();
        Assert.Null(GameController.GetAvailable(new Vector3()));
        Assert.Equal(3, play.game.points);
    }
}
