/*
 * Holds what one costume gacha result shows: the costume, its lines of text, an optional voice
 * clip and an optional cut-in sprite. Each constructor fills a different subset, and fields it
 * leaves unset keep their declared defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MUCostumeGachaItemData {

	public MUCostumeData costumeData;
	public string[] texts = new string[] { "わたくしのハッピーは、皆さまのもの！",
											"皆さまのハッピーも、皆様のもの！！　すこぶる正当なマナーですわ！" };
	public AudioClip voice = null;
    public Sprite cutin = null;

	/// <summary>
	/// Only the first clip and first sprite are kept, and an empty list leaves voice or cutin null;
	/// all three lists must be non-null.
	/// </summary>
	public MUCostumeGachaItemData (MUCostumeData cosData, List<string> textList, List<AudioClip> voi, List<Sprite> sp) {
		costumeData = cosData;
        texts = textList.ToArray();

        if (voi.Count != 0)
        {
            voice = voi[0];
        }

        if (sp.Count != 0)
        {
            cutin = sp[0];
            Debug.Log(sp.Count);
            Debug.Log(sp[0].name);
            Debug.Log(cosData.actorid);
        }
		
	}

    /// <summary>
    /// ネット通信用
    /// </summary>
    /// <param name="cosData"></param>
    public MUCostumeGachaItemData (MUCostumeData cosData) {
		// The default two texts stay in place, and voice and cutin stay null.
		costumeData = cosData;

	}

	public MUCostumeGachaItemData () {
		
		// Needs MUGameManager.instance and its user data to be set up already.
		costumeData = MUGameManager.instance.ownUserData.costumes.At (0);
		texts = new List<string> () { // 仮
			"hoo",
			"fooo"
		}.ToArray();
		voice = null;
	}

    /// <summary>
    /// Unlike the first constructor, takes the clip itself and leaves cutin as it was.
    /// </summary>
    public void Init(MUCostumeData cosData, List<string> textList, AudioClip voi)
    {
        costumeData = cosData;
        texts = textList.ToArray();
        voice = voi; 
    }

}
