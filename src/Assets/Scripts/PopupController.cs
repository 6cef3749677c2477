using UnityEngine;

// The cross-promotion popup of the title screen (TitleScreen.crossPromotionPopup)
public class PopupController : MonoBehaviour {
}
