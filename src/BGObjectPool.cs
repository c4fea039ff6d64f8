/*
 * Registers a singleton instance that persists across scene loads; Init, Start and Update have
 * empty bodies, so it holds no further state.
 */
using UnityEngine;

public class BGObjectPool : MonoBehaviour {

	public static BGObjectPool Instance { get; private set; }
	
	void Awake()
	{
		if (Instance != null && Instance != this) {
			Destroy(this.gameObject);
		} else {
			Instance = this;
		}

		GameObject.DontDestroyOnLoad (this.gameObject);
	
		Init();
	}

	private void Init ()
	{

	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
				
	
}
