/*
 * Passes events between scripts by integer id. Listeners register under an id with Subscribe, and
 * TriggerEvent wraps the sender, id and data in one BGEvent and hands it to each listener of that
 * id, in the order they subscribed. Triggering an id that has no listeners does nothing. Scripts
 * reach the handler through Instance, which Awake sets; a second copy destroys its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IBGEventListener
{
    void OnEvent(BGEvent e);
}

public class BGEvent
{
    public object sender;
    public int id;
    public object data;

    public BGEvent(object sender, int id, object data)
    {
        this.sender = sender;
        this.id = id;
        this.data = data;
    }
}

public class BGEventHandler : MonoBehaviour {

    #region Singleton
	public static BGEventHandler Instance { get; private set; }
	
	void Awake()
	{
		if (Instance != null && Instance != this) {
			Destroy(this.gameObject);
		} else {
			Instance = this;
		}

		GameObject.DontDestroyOnLoad(this.gameObject);
	}
    #endregion

    private Dictionary<int, List<IBGEventListener>> listeners = new Dictionary<int, List<IBGEventListener>>();

    public void Subscribe (IBGEventListener listener, int id)
    {
        if (!listeners.ContainsKey(id)) 
        {
            listeners[id] = new List<IBGEventListener>();
        }

        // There is no duplicate check, so a listener that subscribes twice to one id is called
        // twice for each event.
        listeners[id].Add(listener);
    }

    /// <summary>
    /// Hands one event to every listener of the id, the sender too when it listens.
    /// </summary>
    public void TriggerEvent (object sender, int id, object data)
    {
        if (listeners.ContainsKey(id)) 
        {
            BGEvent e = new BGEvent(sender, id, data);

            // The list is copied before the loop, so a listener that subscribes during OnEvent
            // does not disturb the iteration; it is first called on the next trigger.
            foreach (IBGEventListener listener in listeners[id].ToArray()) 
            {
                listener.OnEvent(e);
            }
        }
    }
}
