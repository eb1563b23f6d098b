// Stand-in for the NGUI widgets src/ uses (no NGUI can be had here): they hold their state; nothing is drawn.
// The player's `show`, `set` and `click` commands read and drive them.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour, IEngineWidget
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
	public void Invalidate(bool includeChildren) { }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIInput : MonoBehaviour, IEngineWidget
{
	public enum InputType { Standard, AutoCorrect, Password }
	public string value = "";
	public InputType inputType = InputType.Standard;
	public bool isSelected;
	public void UpdateLabel() { }
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip, ConstrainButDontClip }
}

public class UIPanel : MonoBehaviour, IEngineWidget
{
	public float alpha = 1;
	public UIDrawCall.Clipping clipping;
}

// Lays its children out in a row; here only their order and local positions matter.
public class UIGrid : MonoBehaviour, IEngineWidget
{
	public float cellHeight = 50;
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public class UIProgressBar : MonoBehaviour, IEngineWidget
{
	public float value;
}

public class UISlider : UIProgressBar { }

public class UIEventTrigger : MonoBehaviour, IEngineWidget { }

public class UIFollowTarget : MonoBehaviour, IEngineWidget
{
	public Transform target;
	public Camera gameCamera, uiCamera;
}

// Tweens play when enabled; with nothing drawn they only keep their flags. A tween that has played for delay+duration
// stops (enabled = false) and calls its onFinished callbacks, as wired in the prefab.
public class UITweener : MonoBehaviour, IEngineWidget
{
	public float duration = 1, delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float played;
	public void ResetToBeginning() { played = 0; }
	void Update()
	{
		played += Time.deltaTime;
		if (played < delay + duration) return;
		enabled = false;
		foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
	}
}

// A callback set in the inspector: a method of a component, called by name.
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	public void Execute() { if (target != null) Player.Call(target, methodName); }
}

public class TweenColor : UITweener { public Color from, to; }
public class TweenAlpha : UITweener { public float from, to; }
public class TweenPosition : UITweener { public Vector3 from, to; }
public class TweenScale : UITweener { public Vector3 from, to; }

public static class NGUIText
{
	public static void Update() { }
}
