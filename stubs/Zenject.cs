// Small working replacement for Zenject: field injection, AsSingle and BindInstance bindings,
// and the two installer bases the game's scripts use.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject;

[AttributeUsage(AttributeTargets.Field)]
public class InjectAttribute : Attribute { }

public class DiContainer
{
    readonly Dictionary<Type, Func<object>> bindings = new();

    /// <summary>
    /// Without AsSingle this binds nothing; in Zenject a plain Bind resolves as transient.
    /// </summary>
    public Binder Bind<T>() => new Binder(() =>
    {
        object single = null;
        bindings[typeof(T)] = () =>
        {
            if (single == null)
                Inject(single = Activator.CreateInstance(typeof(T)));
            return single;
        };
    });

    public void BindInstance<T>(T instance) => bindings[typeof(T)] = () => instance;

    public object Resolve(Type type) => bindings.TryGetValue(type, out var get) ? get()
        : throw new InvalidOperationException("Unable to resolve " + type.Name);

    /// <summary>
    /// Fills fields only; Zenject also injects marked properties and methods.
    /// </summary>
    public void Inject(object o)
    {
        foreach (var f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (f.IsDefined(typeof(InjectAttribute)))
                f.SetValue(o, Resolve(f.FieldType));
    }

    public class Binder
    {
        readonly Action asSingle;

        internal Binder(Action asSingle) => this.asSingle = asSingle;

        public void AsSingle() => asSingle();
    }
}

public abstract class MonoInstaller : MonoBehaviour
{
    public DiContainer Container;
    public abstract void InstallBindings();
}

public abstract class ScriptableObjectInstaller : ScriptableObject
{
    public DiContainer Container;
    public abstract void InstallBindings();
}
