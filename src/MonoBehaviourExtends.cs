/*
 * Base behaviour holding enabled and pause flags. Pause follows onPauseChanged messages between
 * Awake and OnDestroy. Every trigger entry is passed, with this object, to onTriggerEngerDelegate
 * when one is set.
 */
using UnityEngine;

public class MonoBehaviourExtends : MonoBehaviour, IPause {
	
	public delegate void onTriggerEnterDeletage( GameObject target, Collider collider );
	
	protected bool _isEnabled;
	protected bool _pause;
	
	public onTriggerEnterDeletage onTriggerEngerDelegate;
	
	public virtual bool isEnabled {
		get {
			return _isEnabled;
		}
		set {
			_isEnabled = value;
		}
	}
	
	protected virtual bool pause {
		get {
			return _pause;
		}
		set {
			_pause = value;
		}
	}
	
	protected virtual void Awake() {
		_isEnabled = true;
		_pause = false;
		
		MessageDispatcher.AddListener<PauseMessage>("onPauseChanged", onPause);
	}
	
	protected virtual void OnDestroy() {
		MessageDispatcher.RemoveListener<PauseMessage>("onPauseChanged", onPause);
	}

    public virtual void onPause(PauseMessage pauseMessanger) {
		_pause = pauseMessanger.paused;
	}

    protected virtual void OnTriggerEnter(Collider collider) {
        if (onTriggerEngerDelegate != null) {
            onTriggerEngerDelegate(gameObject, collider);
        }
    }
}
