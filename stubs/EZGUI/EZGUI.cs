// Stand-in for the EZ GUI library: text, buttons, sliders and scroll lists as plain components.
// Setting a slider's value or selecting a list item calls the value-changed delegates; a touch on
// a list (OnInput) calls its input delegates.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IUIListObject : IUIObject { }

public struct POINTER_INFO
{
	public Vector3 devicePos;
}

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class SpriteText : MonoBehaviour
{
	public string Text = "";
}

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }
	public CONTROL_STATE controlState { get; private set; }
	public Vector3 TopLeft, BottomRight;
	public void SetControlState(CONTROL_STATE state) { controlState = state; }
}

public class UISlider : MonoBehaviour, IUIObject
{
	float sliderValue;
	EZValueChangedDelegate changed;

	public float Value
	{
		get { return sliderValue; }
		set
		{
			sliderValue = Mathf.Clamp01(value);
			if (changed != null) changed(this);
		}
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changed += del; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject { }

public class UIScrollList : MonoBehaviour, IUIObject
{
	readonly List<IUIListObject> items = new List<IUIListObject>();
	IUIListObject selected;
	float scrollPosition;
	EZValueChangedDelegate changed;
	EZInputDelegate input;
	public float itemSpacing = 0.5f;

	public int Count { get { return items.Count; } }
	public IUIListObject SelectedItem { get { return selected; } }
	public float ScrollPosition { get { return scrollPosition; } }

	public IUIListObject CreateItem(GameObject prefab) { return CreateItem(prefab, null); }

	/// <summary>Adds a copy of the prefab at the end of the list; the text goes on its first SpriteText.</summary>
	public IUIListObject CreateItem(GameObject prefab, string text)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, -itemSpacing * items.Count, 0);
		IUIListObject item = go.GetComponent<IUIListObject>() ?? go.AddComponent<UIListItemContainer>();
		SpriteText label = go.GetComponentsInChildren<SpriteText>().FirstOrDefault();
		if (text != null && label != null) label.Text = text;
		items.Add(item);
		return item;
	}

	public IUIListObject GetItem(int index) { return items[index]; }

	public void SetSelectedItem(int index)
	{
		selected = items[index];
		if (changed != null) changed(this);
	}

	public void ScrollListTo(float position) { scrollPosition = Mathf.Clamp01(position); }

	/// <summary>
	/// scrollTime is ignored in this stub: the list jumps at once to the item's index divided by
	/// the last index, so the third of five items gives 2/4 = 0.5. EZ GUI instead scrolls there
	/// over that time.
	/// </summary>
	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
		ScrollListTo(items.Count > 1 ? items.IndexOf(item) / (float)(items.Count - 1) : 0);
	}

	public void ClearList(bool destroy)
	{
		if (destroy) foreach (IUIListObject item in items) Destroy(item.gameObject);
		items.Clear();
		selected = null;
	}

	public void OnInput(POINTER_INFO ptr) { if (input != null) input(ref ptr); }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changed += del; }
	public void AddInputDelegate(EZInputDelegate del) { input += del; }
}
