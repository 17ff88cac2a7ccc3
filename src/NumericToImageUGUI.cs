using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Shows a number as digit images, right-aligned in its slots; slots left over are hidden.
/// </summary>
public class NumericToImageUGUI : MonoBehaviour
{
    /// <summary>
    /// Slots from left to right.
    /// </summary>
    [SerializeField]
    private Image[] digitImages = null;

    /// <summary>
    /// Sprites of the digits 0 to 9.
    /// </summary>
    [SerializeField]
    private Sprite[] numberSprites = null;

    [SerializeField]
    private Sprite pointSprite = null;

    public void SetNumber(int num)
    {
        this.setText(num.ToString(CultureInfo.InvariantCulture));
    }

    public void SetNumber(float num, int decimals)
    {
        this.setText(num.ToString("F" + decimals, CultureInfo.InvariantCulture));
    }

    private void setText(string text)
    {
        for (int i = 0; i < this.digitImages.Length; i++)
        {
            Image image = this.digitImages[this.digitImages.Length - 1 - i];
            int index = text.Length - 1 - i;
            image.gameObject.SetActive(index >= 0);
            if (index >= 0)
            {
                char c = text[index];
                image.sprite = c == '.' ? this.pointSprite : this.numberSprites[c - '0'];
            }
        }
    }
}
