// Stand-in for Unity's UI and its events: plain values and listener lists; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

public class UnityEvent
{
    readonly List<UnityAction> calls = new List<UnityAction>();
    public void AddListener(UnityAction call) => calls.Add(call);
    public void Invoke() { foreach (var call in calls) call(); }
}

public class UnityEvent<T0>
{
    readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
    public void AddListener(UnityAction<T0> call) => calls.Add(call);
    public void Invoke(T0 arg0) { foreach (var call in calls) call(arg0); }
}

public class Text : Component { public string text = ""; }

/// <summary>
/// fillAmount is a plain field here, so values outside 0 to 1 stay; Unity clamps them.
/// </summary>
public class Image : Component { public float fillAmount; }

public class Button : Component
{
    public UnityEvent onClick = new UnityEvent();
    public bool interactable = true;
}

public class InputField : Component
{
    public string text = "";
    public UnityEvent<string> onEndEdit = new UnityEvent<string>();
}
