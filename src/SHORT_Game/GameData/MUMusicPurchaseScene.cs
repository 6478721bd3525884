/*
 * A shop scene that lists purchasable tracks and plays a short preview of one track at a time.
 * SetupScene loads the background and menu resources as a group and forwards progress. When
 * loading finishes, it fills the list from the inspector array, adds a non-looping AudioSource and
 * calls completion. Rows call OnSelectedContent, which keeps the selected row in item and starts,
 * switches or stops the preview while fading the BGM. Update calls StopMusic once a clip ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MUMusicPurchaseScene : MUScene
{
	[SerializeField] private MUUILoadBackground _background;
	[SerializeField] private MUUIListViewController _listViewController;
	[SerializeField] private MUUIMenuRef _uiMenuRef;
    [SerializeField] private MUMusicPurchaseListItem.MUMusicPurchaseListItemViewInfo[] dummydata = new MUMusicPurchaseListItem.MUMusicPurchaseListItemViewInfo[0];
    private bool isListening = false;
    private AudioClip currentPlayMusic;

	public override void SetupScene (object data, Action<float> progress, Action completion)
	{
		List<UUResources.IRequest> requests = new List<UUResources.IRequest> ();
		_background.AddResourcesRequests (requests);
		_uiMenuRef.AddResourcesRequests (requests);

		UUResources.RequestGroup.LoadGroup (requests.ToArray (),
			result =>
			{
                _listViewController.SetItemInfos(new List<MUUIListItemView.Info>(dummydata));
                // source stays null until loading completes, so OnSelectedContent must not run
                // before then.
                source = gameObject.AddComponent<AudioSource>();
                source.loop = false;

                completion();
			},
			pv =>
			{
				progress(pv);
			});

	}

    AudioSource source;
    MUMusicPurchaseListItem item;

	/// <summary>
	/// Example: row A is playing and B is pressed, so A's label is reset, item becomes B, and with
	/// the source still playing its clip is swapped to B's. Pressing A while A is playing stops it
	/// instead.
	/// </summary>
	public void OnSelectedContent(MUMusicPurchaseListItem data)
	{
        if (item != null)
        {
            if (data != item)
            {
                item.currentStateText.text = "試聴";
            }
            else
            {
                StopMusic();
                return;
            }
        }

        item = data;

        var musicPurchaseListItemViewinfo = data.data;

        if (!isListening)
        {
            isListening = true;
            currentPlayMusic = musicPurchaseListItemViewinfo.dummyresource;
            source.clip = currentPlayMusic;
            MUGameManager.instance.audioBGM.FadeOutAndStop(0.2f);
            source.Play();
        }
        else
        {
            if (source.isPlaying)
            {
                currentPlayMusic = musicPurchaseListItemViewinfo.dummyresource;
                source.clip = currentPlayMusic;
                source.Play();
            }
        }
	}

    void Update()
    {
        if (source == null)
        {
            return;
        }
        // StopMusic clears the clip, so a finished clip triggers it only once and not every frame.
        if (source.clip != null)
        {
            if (source.isPlaying)
            {
                return;
            }
            else
            {
                StopMusic();
            }
        }
    }

    void StopMusic()
    {
        isListening = false;
        MUGameManager.instance.audioBGM.Fade(1f, 1f);
        item.currentStateText.text = "試聴";
        item = null;
        source.clip = null;
    }

	/// <summary>
	/// Leaving the scene during a preview still makes the same BGM Fade call as StopMusic.
	/// </summary>
	void OnDisable()
	{
        MUGameManager.instance.audioBGM.Fade(1f, 1f);
	}

	public void OnPressBackButton()
	{
		MUGame.ChangeScene (MUSceneID.Shop, MUSceneTransitionType.Fade);
	}

    public void OnPushListenMusicButton () {
        MUGame.ChangeScene (MUSceneID.ListenMusic, MUSceneTransitionType.Fade);
    }
}
