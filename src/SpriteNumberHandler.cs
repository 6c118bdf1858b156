/*
 * Shows an integer as a row of digit Images. The digit sprites "Text_0" to "Text_9" are loaded in
 * Awake. Show first destroys the old digit children, then adds one Image per digit at 35-unit
 * steps, in reading order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteNumberHandler : MonoBehaviour {

    private const string NUMBER_SPRITE_PATH = "RawRes/UI/Common/";
    private Sprite[] m_numberSprites = new Sprite[10];
    private const int NUMBER_DISTANCE = 35;
    public int m_value2Show = 0;

    void Awake()
    {
        for (int i = 0; i < m_numberSprites.Length; i++)
        {
            m_numberSprites[i] = Resources.Load<Sprite>(NUMBER_SPRITE_PATH + "Text_" + i);
        }
    }

    public void Show(int value)
    {
        Clear();

        char[] numberAsChars = value.ToString().ToCharArray();
        for (int i = 0; i < numberAsChars.Length; i++)
        {
            // Example: 407 gives three images at x 0, 35 and 70, using the sprites for 4, 0 and 7.
            int intVersion = int.Parse(numberAsChars[i].ToString());

            Image numberImage = new GameObject().AddComponent<Image>();
            numberImage.rectTransform.SetParent(transform);
            numberImage.rectTransform.localScale = Vector2.one;
            numberImage.rectTransform.localPosition = Vector2.right * NUMBER_DISTANCE * i;
            numberImage.name = "SpriteNumber" + intVersion;

            numberImage.sprite = m_numberSprites[intVersion];
            numberImage.SetNativeSize();
        }
    }

    public void Clear()
    {
        RectTransform[] rectTransforms = transform.GetComponentsInChildren<RectTransform>();
        // GetComponentsInChildren includes this object's own RectTransform at index 0, so the loop
        // starts at 1 to keep the parent.
        for (int i = 1; i < rectTransforms.Length; i++)
        {
            Destroy(rectTransforms[i].gameObject);
        }
    }
}
