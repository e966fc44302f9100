using UnityEngine;

/// <summary>
/// A receiver of single touches from TouchDispatcher. Only a receiver whose TouchBegan answers true
/// gets that finger's later calls.
/// </summary>
public interface TouchTargetedDelegate {
	bool TouchBegan(Vector2 position, int fingerId);
	void TouchMoved(Vector2 position, int fingerId);
	void TouchEnded(Vector2 position, int fingerId);
	void TouchCanceled(Vector2 position, int fingerId);
}
