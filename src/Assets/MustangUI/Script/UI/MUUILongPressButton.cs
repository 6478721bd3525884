using UnityEngine;

// 長押しで働くボタン (自動回収ボタン). シーンからは表示の切り替えだけ.
public class MUUILongPressButton : MonoBehaviour {
}
