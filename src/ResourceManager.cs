/*
 * Loads sprites and prefabs by name from Resources, under the Sprites/ and Prefabs/ folders, so
 * GetSprite("a") loads "Sprites/a"; Resources.Load gives null when nothing is there. Awake sets
 * the Instance singleton.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour {

    #region Singleton
	public static ResourceManager Instance { get; private set; }
	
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

    private const string spritePath = "Sprites/";
    private const string prefabPath = "Prefabs/";

    public Sprite GetSprite (string name)
    {
        return Resources.Load<Sprite>(spritePath + name);
    }

    public GameObject GetPrefab (string name)
    {
        return Resources.Load<GameObject>(prefabPath + name);
    }
}
