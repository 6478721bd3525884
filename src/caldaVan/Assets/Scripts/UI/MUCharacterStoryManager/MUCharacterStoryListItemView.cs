/*
 * Shows one character story entry in a list. It takes its data from the server story info wrapped
 * in CSInfo. UpdateStatus first resets the title label, the new label and the unlock text, and
 * then sets whether the button can be pressed, the icons and the texts from the story's status.
 * Special unlocks with a nonzero sub value take their own branch.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCharacterStoryListItemView :MUUIListItemView {

    /// <summary>
    /// Wraps a server story info so it can be stored in the list view's item info list.
    /// </summary>
    public class CSInfo : Info {

        MUCharacterStoryManager.CharacterStoryData.Info _info;

        public CSInfo(MUCharacterStoryManager.CharacterStoryData.Info info) :base() {
            this._info = info;
        }
        
        public MUCharacterStoryManager.CharacterStoryData.Info info {get {return _info;}set {_info = value;}}
    }
    
    [SerializeField] private Image _newLabel;
    [SerializeField] private Text _unLockText;
    [SerializeField] private Image _favicon;
    [SerializeField] private Text _lineText;
    [SerializeField] private Image _lockicon;
    
	public override void UpdateStatus () {
        base.UpdateStatus();

        CSInfo csInfo = this.info as CSInfo;
        // The item index is zero-padded to three digits, so index 7 gives the ID
        // "characterStoryListItemView_007".
        _button.buttonId = string.Format("characterStoryListItemView_{0:000}", index);

        _label.text = csInfo.info.title;
        // These defaults are reset each time, so a recycled view does not keep labels from an
        // earlier status.
        UUExt.SetActive(_label, true);
        UUExt.SetActive(_newLabel, false);
        UUExt.SetActive(_unLockText, false);

        switch (csInfo.info.status) {

        case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.YET :

            // A story whose unlock type is "special" with a nonzero sub value also hides the
            // favicon and makes the title label visible.
            if(csInfo.info.unlockType == "special"&& csInfo.info.unlockSubValue != 0){
                _lineText.text = "......................................";
                _favicon.enabled = false;
                _button.interactable = true;
                UUExt.SetActive(_label, true);
                UUExt.SetActive(_unLockText, false);
                _lockicon.enabled = false;
                UUExt.SetActive(_newLabel, true);
            }else{
                _button.interactable = true;
                UUExt.SetActive(_newLabel, true);
                _lineText.text = "......................................";
                _lockicon.enabled = false;
            }

            break;
                
        case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.PLAYING :
            
            _button.interactable = true;
            _lineText.text = "......................................";
            _lockicon.enabled = false;
            break;
                
        case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.FINISHED :
            
            _button.interactable = true;
            _lineText.text = "......................................";
            _lockicon.enabled = false;
            break;
                
        // This state is parsed from the server status "locked"; the button cannot be pressed, and
        // the unlock text replaces the title.
        case MUCharacterStoryManager.CharacterStoryData.Info.BUTTON_STATE.UNLOCK :

            if(csInfo.info.unlockType == "special"&& csInfo.info.unlockSubValue != 0){
                _favicon.enabled = false;
                _button.interactable = false;
                UUExt.SetActive(_label, false);
                UUExt.SetActive(_unLockText, true);
                // Special unlocks show the server-supplied unlock text, clear the line text, and
                // show the lock icon.
                _unLockText.text = csInfo.info.unlocktext;
                _lineText.text = string.Empty;
                _lockicon.enabled = true;
            }else{
                _button.interactable = false;
                UUExt.SetActive(_label, false);
                UUExt.SetActive(_unLockText, true);
                // Other locked stories build their message from unlockValue, the popularity
                // threshold.
                _unLockText.text = "人気度"+csInfo.info.unlockValue+ "以上でストーリー解放";
                _lineText.text = "......................................";
                _lockicon.enabled = false;
            }

            break;
        }

    }
}
