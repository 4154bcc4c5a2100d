using UnityEngine;
using Zenject;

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
        // Zeroing velocity first gives every jump the same height whatever the fall speed was.
        rb.velocity = Vector2.zero;
        rb.AddForce(new Vector2(0, jumpPower));
        _soundController.JumpSoundPlay();
    }

    public void SwitchActive(bool temp)
    {
        // Only reactivation moves the player back to y = 0; deactivation keeps the position.
        if(gameObject.activeInHierarchy)
        {
            gameObject.SetActive(temp);
        }
        else
        {
            gameObject.SetActive(temp);
            Vector3 position = transform.position;
            position.y = 0;
            transform.position = position;
        }
     
    }

    void FixedUpdate()
    {
        // Button 1 is the right mouse button; down events can be missed when polled in
        // FixedUpdate.
        if (Input.GetMouseButtonDown(1))
        {    
            Jump();
        }

        // Jump fires on every physics step while a touch is held, not once per tap.
        if (Input.touchCount > 0)
        {
            Jump();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The trigger scores a point; the solid collider in OnCollisionEnter2D ends the run.
        if(col.gameObject.tag == "pillar")
        { 
            _gameController.PointsIncrement();
        }


    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "pillar")
        {
            SwitchActive(false);
            _gameController.GameOver();
        }
    }

}
