using UnityEngine;
using Zenject;

public class GameInstaller : MonoInstaller
{
    /// <summary>
    /// Binds TimeController and SaveController as single shared instances for injection.
    /// </summary>
    public override void InstallBindings()
    {
        Container.Bind<TimeController>().AsSingle();
        Container.Bind<SaveController>().AsSingle();
    }
}
