// Stand-in for the FingerGestures library: recognises a swipe from the Input touches (a finger
// that goes down and comes up at least MinDistance pixels away) and raises OnFingerSwipe.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { Right, Left, Up, Down }
	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);
	public static event SwipeEventHandler OnFingerSwipe;

	public float MinDistance = 50;
	readonly Dictionary<int, Vector2> startPositions = new Dictionary<int, Vector2>();
	readonly Dictionary<int, float> startTimes = new Dictionary<int, float>();

	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				startPositions[touch.fingerId] = touch.position;
				startTimes[touch.fingerId] = Time.time;
			}
			else if (touch.phase == TouchPhase.Ended && startPositions.ContainsKey(touch.fingerId))
			{
				Vector2 start = startPositions[touch.fingerId];
				Vector2 move = touch.position - start;
				float seconds = Mathf.Max(Time.time - startTimes[touch.fingerId], Time.deltaTime);
				startPositions.Remove(touch.fingerId);
				if (move.magnitude < MinDistance || OnFingerSwipe == null) continue;
				SwipeDirection direction = Mathf.Abs(move.x) > Mathf.Abs(move.y)
					? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
					: (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
				OnFingerSwipe(touch.fingerId, start, direction, move.magnitude / seconds);
			}
		}
	}
}
