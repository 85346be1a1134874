/*
 * Colours and words a floating pickup label by item type; runes also get a larger font and faster
 * movement, and any other type leaves the label untouched.
 */
using UnityEngine;

public class PickUpText : TextDisplay
{
	

    public Color goldColor = Color.yellow;
    public Color foodColor = Color.green;
    public Color runeColor = Color.white;

    public void Init (ItemType type, int amount = 1)
	{    
		switch(type)
        {
            case ItemType.Food:
                text.color = foodColor;
                SetMessage("+FOOD");
                break;
            case ItemType.Gold:
                text.color = goldColor;
                // Gold shows the amount, e.g. 10 becomes "10G".
                SetMessage(amount + "G");
                break;
            case ItemType.Rune:
                text.color = runeColor;
                SetFontSize(48);
                speed += 20;
                SetMessage("+RUNE");
                break;
            default:
                break;
        }
    }


}
