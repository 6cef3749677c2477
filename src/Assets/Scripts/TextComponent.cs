using System.Collections.Generic;
using UnityEngine;

public class TextComponent : MonoBehaviour {
  public Sprite[] numberSprites;
  public GameObject digitPrefab;
  public ALIGN align;
  // LABEL
  public float labelSize = 20f;
  // permet de modifier la couleur du textsystem
  public Color color = new Color(1, 1, 1, 1);

  private int value;
  private string stringValue = string.Empty;
  private TYPES type;
  protected List<GameObject> digits = new List<GameObject>();
  private float totalSize;

  private char[] characters = new char[] { 
    '0', 
    '1', 
    '2', 
    '3', 
    '4', 
    '5', 
    '6', 
    '7', 
    '8', 
    '9', 
    'A', 
    'B', 
    'C', 
    'D', 
    'E', 
    'F', 
    'G', 
    'H', 
    'I', 
    'J', 
    'K', 
    'L', 
    'M', 
    'N', 
    'O', 
    'P', 
    'Q', 
    'R', 
    'S', 
    'T', 
    'U', 
    'V', 
    'W', 
    'X', 
    'Y', 
    'Z', 
    '.', 
    ',', 
    '£', 
    '$', 
    '€', 
    '¥'
  };
  public Dictionary<char, InfoChar> indexes = new Dictionary<char, InfoChar>();

  public enum ALIGN {
    CENTER, 
    LEFT
  }

  public struct InfoChar {
    public int index;
    public int size;
  }

  private enum TYPES {
    MEDIUM
  }

  private void setIndexes() {
    if (indexes.Count > 0) {
      return;
    }

    for (var i = 0; i < characters.Length; i++) {
      InfoChar character = new InfoChar();
      character.index = i;
      character.size = 6; // most letter width is 5 pix. We add 1 then we have 6pix (0 should have 7 pix for example)
      // manage size and width of couple of chars
      if (characters[i] == 'L') {
        character.size = 5;
      } else if (characters[i] == '1') {
        character.size = 3;
      } else if (characters[i] == 'M' || characters[i] == 'W') {
        character.size = 8;
      } else if (characters[i] == 'I') {
        character.size = 5;
      } else if (characters[i] == '.' || characters[i] == ',') {
        character.size = 2;
      }
      indexes.Add(characters[i], character);
    }
  }

  public void setStringValue(string v) {
    setIndexes();
    stringValue = v;

    for (var i = 0; i < digits.Count; i++) {
      if (digits[i] == null) continue;
      digits[i].renderer.enabled = false;
      Destroy(digits[i]);
    }
    digits.Clear();
    
    float x = 0;
    float y = 0;
    if (align == ALIGN.LEFT) {
      x = 3; // 3pix is the default decal
    }
    
    // get total size
    totalSize = 0;
    for (var i = 0; i < v.Length; i++) {
      char tempChar = v[i];

      if (tempChar == ' ') {
        totalSize += 6; // white sapce = size of 6pix
      } else {
        if (!indexes.ContainsKey(tempChar))
          continue;
        totalSize += indexes[tempChar].size + 1; // 1pix more between characters
      }
    }

    // manage size depends of align
    if (align == ALIGN.CENTER) {
      x -= totalSize / 2f;
    }

    // display digits
    var digitsIndex = 0;
    for (var i = 0; i < v.Length; i++) {
      char tempChar = v[i];

      if (tempChar == ' ') {
        x += 6; // add white sapce
        digits.Add(null); // add blank to expand digits count because of digitsIndex loop
        digitsIndex++;
      } else {
        if (tempChar == '£' || tempChar == '$' || tempChar == '€' || tempChar == '¥') {
          y = 1; // add 1 pixel if character is a coin
        } else {
          y = 0;
        }

        if (!indexes.ContainsKey(tempChar))
          continue;
        var index = indexes[tempChar].index;

        // instantiate an object
        var tempObject = (GameObject)Instantiate(digitPrefab);
        tempObject.transform.parent = gameObject.transform;
        digits.Add(tempObject);
        // change sprite value
        var renderer = digits[digitsIndex].renderer as SpriteRenderer;
        renderer.sprite = Persistent.instance.numberSprites[index];

        // enable and set color
        renderer.enabled = true;
        renderer.color = color;
        // set pos
        digits[digitsIndex].transform.localPosition = new Vector2(x / GameController.pixelsPerUnit, y / GameController.pixelsPerUnit);

        // update position
        x += indexes[tempChar].size + 1;

        digits[digitsIndex].GetComponent<SpriteRenderer>().sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
        digits[digitsIndex].GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;

        digitsIndex++;
      }
    }
  }

  public void setScale2(float f) { // used for the store panel
    var temp = transform.localScale;
    temp.x = f;
    temp.y = f;
    transform.localScale = temp;
  }

  public float getTotalSize() {
    return totalSize;
  }

  public int getLength() {
    return stringValue.Length;
  }

  public void setValue(int v) {
    value = v;
    var digitsNb = 0;
        
    // first clear
    for (var i = 0; i < digits.Count; i++) {
      if (digits[i] == null) continue;
      digits[i].renderer.enabled = false;
      Destroy(digits[i]);
    }
    digits.Clear();

    // manage zero case (exception..)
    if (v == 0) {
      var digit = v % 10;
      if (digitsNb >= digits.Count) { // if digitsNb is superior to digits.Count, it means that digitNb refers a digit has not been created yet
        var tempObject = (GameObject)Instantiate(digitPrefab);
        tempObject.transform.parent = gameObject.transform;
        digits.Add(tempObject);
      }
      var renderer = digits[digitsNb].renderer as SpriteRenderer;
      renderer.sprite = numberSprites[digit];
      renderer.enabled = true;
      renderer.color = color;
    } else { // manage all others cases
      while (v > 0) {
        var digit = v % 10;
        if (digitsNb >= digits.Count) { // if digitsNb is superior to digits.Count, it means that digitNb refers a digit has not been created yet
          var tempObject = (GameObject)Instantiate(digitPrefab);
          tempObject.transform.parent = gameObject.transform;
          digits.Add(tempObject);
        }
        var renderer = digits[digitsNb].renderer as SpriteRenderer;
        renderer.sprite = numberSprites[digit];
        renderer.enabled = true;
        renderer.color = color;
        v /= 10;
        digitsNb++;
      }
    }

    // set position
    for (var i = 0; i < digits.Count; i++) {
      if (align == ALIGN.CENTER) {
        digits[i].transform.localPosition = new Vector2(-i * labelSize / GameController.pixelsPerUnit, 0) + 
          new Vector2((digits.Count - 1) * labelSize / 2f / GameController.pixelsPerUnit, 0);
      } else {
        digits[i].transform.localPosition = new Vector2(-i * labelSize / GameController.pixelsPerUnit, 0) + 
          new Vector2((digits.Count - 1) * labelSize / GameController.pixelsPerUnit, 0);
      }

      // change sorting layer of digit to take the same value as the number holder
      digits[i].GetComponent<SpriteRenderer>().sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;
      digits[i].GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
    }
  }

  public int getValue() {
    return value;
  }

  public string getStringValue() {
    return stringValue;
  }

  public void setVisible(bool v) {
    for (var i = 0; i < digits.Count; i++) {
      if (digits[i] == null) continue;
      digits[i].gameObject.SetActive(v);
    }
  }

  public void setScale(float s) {
    for (var i = 0; i < digits.Count; i++) {
      if (digits[i] == null) continue;
      var localScale = digits[i].transform.localScale;
      localScale.x = s;
      localScale.y = s;
      digits[i].transform.localScale = localScale;
    }
  }
}
