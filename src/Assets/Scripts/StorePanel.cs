/*
 * Shows the coin store for three fixed product ids. Start builds the coin quantities, fills the
 * price texts from the shared static tierPrices table and shrinks any price text that is too wide.
 * If the first product has no price, Start greys out and disables all three tier buttons. Update
 * handles the back button, moves a price text down while its tier button is held, and starts an
 * in-app purchase for any tier button that reports a press. Because prices are read only once in
 * Start, they must be in tierPrices before the panel starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorePanel : MonoBehaviour {
  public GameObject backButton;
  private SimpleButton backButtonScript;
  public GameObject tier1Button;
  private SimpleButton tier1ButtonScript;
  public GameObject tier2Button;
  private SimpleButton tier2ButtonScript;
  public GameObject tier3Button;
  private SimpleButton tier3ButtonScript;
  public GameObject greyButton1;
  public GameObject greyButton2;
  public GameObject greyButton3;
  public TextComponent textPrice1;
  public TextComponent textPrice2;
  public TextComponent textPrice3;
  public TextComponent textQuantity1;
  public TextComponent textQuantity2;
  public TextComponent textQuantity3;
  /// <summary>
  /// Resting local positions of the price texts, captured in Start so Update can restore them every
  /// frame before applying the held offset.
  /// </summary>
  private Vector3 tier1TextPos;
  private Vector3 tier2TextPos;
  private Vector3 tier3TextPos;

  /// <summary>
  /// Coin count per product id; static and so shared by every panel instance, and rebuilt in each
  /// Start.
  /// </summary>
  public static Dictionary<string, int> tierQuantities = new Dictionary<string, int>();
  /// <summary>
  /// Price text per product id; this class only reads it, and a missing key means the price is not
  /// known.
  /// </summary>
  public static Dictionary<string, string> tierPrices = new Dictionary<string, string>();

  private void Start() {
    GameController.instance.darkBackground.gameObject.SetActive(true);
    backButtonScript = backButton.GetComponent<SimpleButton>();
    tier1ButtonScript = tier1Button.GetComponent<SimpleButton>();
    tier2ButtonScript = tier2Button.GetComponent<SimpleButton>();
    tier3ButtonScript = tier3Button.GetComponent<SimpleButton>();
    tier1TextPos = textPrice1.transform.localPosition;
    tier2TextPos = textPrice2.transform.localPosition;
    tier3TextPos = textPrice3.transform.localPosition;
    
    // Always clear to get the latest state of the dictionary
    tierQuantities.Clear();
    // The Clear above is needed because Add throws on a key that is already present, which would
    // happen the second time a panel starts.
    tierQuantities.Add("com.ralnozo.platformpanic.buycoins1", 250);
    tierQuantities.Add("com.ralnozo.platformpanic.buycoins2", 1000);
    tierQuantities.Add("com.ralnozo.platformpanic.buycoins3", 5000);

    // Only the first product's price decides whether the store can be used: without it all three
    // tiers are greyed and made unclickable, even when the other two prices exist.
    if (tierPrices.ContainsKey("com.ralnozo.platformpanic.buycoins1")) {
      textPrice1.setStringValue(tierPrices["com.ralnozo.platformpanic.buycoins1"]);
    } else {
      greyButton1.SetActive(true);
      greyButton2.SetActive(true);
      greyButton3.SetActive(true);
      tier1ButtonScript.setClickable(false);
      tier2ButtonScript.setClickable(false);
      tier3ButtonScript.setClickable(false);
    }
    if (tierPrices.ContainsKey("com.ralnozo.platformpanic.buycoins2")) {
      textPrice2.setStringValue(tierPrices["com.ralnozo.platformpanic.buycoins2"]);
    }
    if (tierPrices.ContainsKey("com.ralnozo.platformpanic.buycoins3")) {
      textPrice3.setStringValue(tierPrices["com.ralnozo.platformpanic.buycoins3"]);
    }
    // A price text wider than 0.8 world units, measured in pixels, is scaled down to that width;
    // e.g. with pixelsPerUnit 100 a text of total size 120 gets scale 80 / 120 ≈ 0.67.
    if (textPrice1.getTotalSize() > 0.8f * GameController.pixelsPerUnit) {
      textPrice1.setScale2(0.8f * GameController.pixelsPerUnit / textPrice1.getTotalSize());
    }
    if (textPrice2.getTotalSize() > 0.8f * GameController.pixelsPerUnit) {
      textPrice2.setScale2(0.8f * GameController.pixelsPerUnit / textPrice2.getTotalSize());
    }
    if (textPrice3.getTotalSize() > 0.8f * GameController.pixelsPerUnit) {
      textPrice3.setScale2(0.8f * GameController.pixelsPerUnit / textPrice3.getTotalSize());
    }

    // These keys were added just above, so the lookups cannot fail.
    textQuantity1.setStringValue(tierQuantities["com.ralnozo.platformpanic.buycoins1"].ToString());
    textQuantity2.setStringValue(tierQuantities["com.ralnozo.platformpanic.buycoins2"].ToString());
    textQuantity3.setStringValue(tierQuantities["com.ralnozo.platformpanic.buycoins3"].ToString());

    GameServices.TrackScreenView("Shop");
  }

  private void Update() {
    if (backButtonScript.isPressed()) {
      GameController.instance.popup.switchPanel(GameController.instance.popup.getBackButtonPanelId());
    }
    // Reset to the resting position each frame, then shift down 4 pixels while held, so the text
    // returns as soon as the button is no longer down.
    textPrice1.transform.localPosition = tier1TextPos;
    if (tier1ButtonScript.isDown()) {
      textPrice1.transform.localPosition = tier1TextPos + new Vector3(0, -4f / GameController.pixelsPerUnit, 0);
    }
    textPrice2.transform.localPosition = tier2TextPos;
    if (tier2ButtonScript.isDown()) {
      textPrice2.transform.localPosition = tier2TextPos + new Vector3(0, -4f / GameController.pixelsPerUnit, 0);
    }
    textPrice3.transform.localPosition = tier3TextPos;
    if (tier3ButtonScript.isDown()) {
      textPrice3.transform.localPosition = tier3TextPos + new Vector3(0, -4f / GameController.pixelsPerUnit, 0);
    }
    // Each tier starts a purchase for its own product id; no coins are added here.
    if (tier1ButtonScript.isPressed()) {
		GameServices.PurchaseInApp("com.ralnozo.platformpanic.buycoins1");
    }
    if (tier2ButtonScript.isPressed()) {
		GameServices.PurchaseInApp("com.ralnozo.platformpanic.buycoins2");
    }
    if (tier3ButtonScript.isPressed()) {
		GameServices.PurchaseInApp("com.ralnozo.platformpanic.buycoins3");
    }
  }
}
