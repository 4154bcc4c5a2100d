// Plain stand-in for the engine's UI text label.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text = "";
}
