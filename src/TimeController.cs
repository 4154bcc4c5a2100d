using UnityEngine;

public class TimeController
{
    public void SetPauseOn()
    {
        // Scale 0 stops FixedUpdate, which halts pillar movement; PlayerController skips input.
        Time.timeScale = 0.0f;
    }

    public void SetPauseOff()
    {
        Time.timeScale = 1.0f;
    }

}
