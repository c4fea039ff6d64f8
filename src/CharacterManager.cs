/*
 * Loads the level list from an XML text asset in Resources when the singleton wakes, then serves
 * it by level index. Init walks the document with BGXmlReader. Each opening level tag starts a new
 * Character, whose fields come from the child tags read until the inner Read call for "level"
 * returns false, and the character is appended in file order. Level numbers therefore mean
 * position in the file, not the id tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character
{
    public int id;
    public string name;
    public string prefab;
    public string preview;
    public int score;
    public int adBoost;
}

public class CharacterManager : MonoBehaviour {

    #region Singleton
    public static CharacterManager Instance { get; private set; }

	void Awake()
	{
		if (Instance != null && Instance != this) {
			Destroy(this.gameObject);
		} else {
			Instance = this;
		}
		
		GameObject.DontDestroyOnLoad(this.gameObject);

        Init();
	}
    #endregion

    private List<Character> characterList = new List<Character>();

    private const string xmlPath = "XMLs/";

    private const string levelXml = "Levels";

    private void Init () 
    {
        // Resources.Load returns null if XMLs/Levels is absent, and reading .text then throws.
        TextAsset levelsXmlAsset = Resources.Load<TextAsset>(xmlPath + levelXml);

        string levelsXmlString = levelsXmlAsset.text;

        BGXmlReader levelsXmlReader = new BGXmlReader(levelsXmlString);

        while(levelsXmlReader.Read()) {
            if(levelsXmlReader.tagName == "level" && levelsXmlReader.isOpeningTag) {
                Character character = new Character();

                while(levelsXmlReader.Read("level")) {
                    if(levelsXmlReader.tagName == "id" && levelsXmlReader.isOpeningTag) {
                        // int.Parse throws on non-numeric content; a missing tag leaves the field
                        // at its default, 0 or null.
                        character.id = int.Parse(levelsXmlReader.content);
                    }
                    if(levelsXmlReader.tagName == "name" && levelsXmlReader.isOpeningTag) {
                        character.name = levelsXmlReader.content;
                    }
                    if(levelsXmlReader.tagName == "prefab" && levelsXmlReader.isOpeningTag) {
                        character.prefab = levelsXmlReader.content;
                    }
                    if(levelsXmlReader.tagName == "preview" && levelsXmlReader.isOpeningTag) {
                        character.preview = levelsXmlReader.content;
                    }
                    if(levelsXmlReader.tagName == "score" && levelsXmlReader.isOpeningTag) {
                        character.score = int.Parse(levelsXmlReader.content);
                    }
                    if(levelsXmlReader.tagName == "boost" && levelsXmlReader.isOpeningTag) {
                        character.adBoost = int.Parse(levelsXmlReader.content);
                    }
                }

                characterList.Add(character);
            }
        }
    }

    public Character GetCharacter (int level)
    {
        // Out-of-range levels, such as -1 or a level equal to the count, give null rather than
        // throwing.
        if (characterList != null && level >= 0 && characterList.Count > level) 
        {
            return characterList [level];
        }

        return null;
    }

    public int GetLevelsCount ()
    {
        if (characterList != null) 
        {
            // The count is a fixed 10, not characterList.Count; the list is created at declaration
            // and never set to null here.
            return 10;
        }

        return 0;
    }

}
