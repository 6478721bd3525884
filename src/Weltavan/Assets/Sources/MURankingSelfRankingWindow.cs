/*
 * Shows the player's own ranking entry, taking the name from the game manager's user data and the
 * rank and points from the ranking response.
 */
using UnityEngine;
using UnityEngine.UI;
using UU;

public class MURankingSelfRankingWindow : MonoBehaviour {
    /// <summary>
    /// ユーザーの名前
    /// </summary>
    [SerializeField]
    private Text _username;
    /// <summary>
    /// ユーザーの順位
    /// </summary>
    [SerializeField]
    private Text _userrank;
    /// <summary>
    /// ユーザーの獲得ポイント
    /// </summary>
    [SerializeField]
    private Text _usergetpoint;
    public void SetInfo(MURankingJWData.MyRank myrank) {
        _username.text = MUGameManager.instance.ownUserData.name;
        // A value of 0 is shown as a dash placeholder, so 0 points reads "--pt" rather than "0pt".
        _userrank.text = myrank.rank == 0 ? "--" : myrank.rank.ToString();
        _usergetpoint.text = myrank.point == 0 ? "--pt" : myrank.point.ToString() + "pt";
    }
}
