using UnityEngine;
using Zenject;

/// <summary>
/// Controls the player: it jumps on right-click or a new touch, scores through pillar triggers and
/// ends the run on solid pillar collisions.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Rigidbody2D rb;
    private float jumpPower;

    [Inject] private GameController _gameController;
    [Inject] private SoundController _soundController;
    [Inject] private GameConfig _config;

    void Start()
    {
        jumpPower = _config.jumpPower;
        rb = GetComponent<Rigidbody2D>(); 
    }

    private void Jump()
    {
        // Zeroing velocity first gives each jump the same upward push, whatever the fall speed.
        rb.velocity = Vector2.zero;
        rb.AddForce(new Vector2(0, jumpPower));
        _soundController.JumpSoundPlay();
    }

    public void SwitchActive(bool active)
    {
        // Turning an inactive player on or off resets y to 0; turning an active player off keeps
        // its position.
        if(gameObject.activeInHierarchy)
        {
            gameObject.SetActive(active);
        }
        else
        {
            gameObject.SetActive(active);
            Vector3 position = transform.position;
            position.y = 0;
            transform.position = position;
        }
     
    }

    void Update()
    {
        // Button 1 is the right mouse button; presses are read every frame, as a down event lasts
        // one frame, and not while paused.
        if (Time.timeScale == 0)
            return;
        if (Input.GetMouseButtonDown(1))
        {    
            Jump();
        }

        // Only a new touch jumps, not one that is held.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Jump();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Trigger contacts with pillar-tagged colliders award a point, while solid collisions
        // below end the game.
        if(col.gameObject.tag == "pillar")
        { 
            _gameController.PointsIncrement();
        }


    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "pillar")
        {
            // The player is inactive before GameOver, so the SwitchActive(false) in ClearStage
            // takes the inactive branch and resets y to 0.
            SwitchActive(false);
            _gameController.GameOver();
        }
    }

}
