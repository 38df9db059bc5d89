// Stand-in for the Facebook SDK's example menu base (Facebook.Unity.Example.MenuBase): GetGui runs on each OnGUI, its
// controls are the engine's GUILayout ones, and HandleResult logs a result.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        protected void OnGUI() => GetGui();

        protected bool Button(string label) => GUILayout.Button(label);

        protected void LabelAndTextField(string label, ref string text) => GUILayout.Label(label + text);

        protected void HandleResult(IResult result) =>
            Debug.Log("FB example: " + (result == null ? "no result" : result.Error ?? (result.Cancelled ? "cancelled" : "success")));
    }
}
