using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each frame turns the touches, or the mouse as finger MOUSE_POINTER_FINGER_ID, into tk2dUITouch
/// records. A began touch goes to the delegates in priority order, lowest first, and is claimed by
/// each one that answers true, unless a claimer swallows it; moved, ended and canceled touches go to
/// the delegates that claimed that finger.
/// </summary>
public class TouchDispatcher : MonoBehaviour {
	private class Handler {
		public TouchTargetedDelegate target;
		public int priority;
		public bool swallowsTouches;
		public List<int> fingers = new List<int>();
	}

	private List<Handler> handlers = new List<Handler>();
	private Vector2 lastMousePosition;

	public void addTargetedDelegate(TouchTargetedDelegate target, int priority, bool swallowsTouches){
		// A delegate added again keeps its one entry.
		if(handlers.Exists(h => h.target == target)){
			return;
		}

		Handler handler = new Handler();
		handler.target = target;
		handler.priority = priority;
		handler.swallowsTouches = swallowsTouches;

		int index = handlers.FindIndex(h => h.priority > priority);
		handlers.Insert(index < 0 ? handlers.Count : index, handler);
	}

	void Update(){
		if(Input.touchCount > 0){
			for(int i = 0; i < Input.touchCount; i++){
				Dispatch(new tk2dUITouch(Input.GetTouch(i)));
			}
		} else if(Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)){
			Vector2 pos = Input.mousePosition;
			TouchPhase phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began
				: Input.GetMouseButtonUp(0) ? TouchPhase.Ended
				: pos != lastMousePosition ? TouchPhase.Moved : TouchPhase.Stationary;

			Dispatch(new tk2dUITouch(phase, tk2dUITouch.MOUSE_POINTER_FINGER_ID, pos, pos - lastMousePosition, Time.deltaTime));
			lastMousePosition = pos;
		}
	}

	private void Dispatch(tk2dUITouch touch){
		foreach(Handler handler in handlers.ToArray()){
			switch(touch.phase){
			case TouchPhase.Began:
				if(handler.target.TouchBegan(touch.position, touch.fingerId)){
					handler.fingers.Add(touch.fingerId);
					if(handler.swallowsTouches){
						return;
					}
				}
				break;
			case TouchPhase.Moved:
				if(handler.fingers.Contains(touch.fingerId)){
					handler.target.TouchMoved(touch.position, touch.fingerId);
				}
				break;
			case TouchPhase.Ended:
				if(handler.fingers.Remove(touch.fingerId)){
					handler.target.TouchEnded(touch.position, touch.fingerId);
				}
				break;
			case TouchPhase.Canceled:
				if(handler.fingers.Remove(touch.fingerId)){
					handler.target.TouchCanceled(touch.position, touch.fingerId);
				}
				break;
			}
		}
	}
}
