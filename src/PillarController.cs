/*
 * Moves a pillar left by a fixed step each physics update and deactivates it once x drops below
 * -8, which returns it to GameController's pool.
 */
using UnityEngine;
using Zenject;

public class PillarController : MonoBehaviour
{
    [Inject] private GameController _gameController;

    [Inject] private GameConfig _config;

    /// <summary>
    /// The step is per FixedUpdate, so with Unity's default 0.02 s fixed timestep this is 2 units
    /// per second.
    /// </summary>
    private float speed = 0.04f;

    private int distanceToDestroy = -8;

    void Start()
    {
        
    }

    private void OnEnable()
    {
      
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    void Disable()
    {
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        Vector3 position = transform.position;
        position.x -= speed;
        transform.position = position;
        if (position.x < distanceToDestroy)
            Disable();


    }

}
