/*
 * Holds tunable gameplay values as an asset; GameController and PlayerController read them in
 * their Start methods.
 */
using UnityEngine;



[CreateAssetMenu(fileName = "GameConfig", menuName = "Create Game Config")]
public class GameConfig : ScriptableObject
{
    public float speed;
    public float jumpPower;
    public float distanceBetweenPillars;
    public int distanceToDestroy;
    public float randomRangeMax;
    public float randomRangeMin;
}
