using UnityEngine;
using Zenject;

/// <summary>
/// Binds the inspector-set config asset and pillar prefab, so any injected GameConfig or GameObject
/// field, such as GameController's prefab, gets them.
/// </summary>
[CreateAssetMenu(fileName = "SoInstaller", menuName = "Create So Installer")]
public class SoInstaller : ScriptableObjectInstaller
{
    [SerializeField] private GameConfig _config;
    [SerializeField] private GameObject _pillarPrefab;

    public override void InstallBindings()
    {
        Container.BindInstance<GameConfig>(_config);
        Container.BindInstance<GameObject>(_pillarPrefab);
    }
}
